// Stand-in for Unity's UnityEngine.Debug (engine not available here): the log goes to standard error; a Debug build of it is a development build, a Release build is not.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild =>
#if DEBUG
			true;
#else
			false;
#endif
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
	}
}
