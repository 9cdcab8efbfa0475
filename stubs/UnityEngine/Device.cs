// Stand-in for Unity's device services (off Android): vibration, screen capture, Android Java bridge.
using System;
using System.IO;
namespace UnityEngine
{
	public static class ScreenCapture
	{
		public static void CaptureScreenshot(string filename)
		{
			string p = Path.GetFullPath(Path.Combine(Application.persistentDataPath, filename));
			Directory.CreateDirectory(Path.GetDirectoryName(p));
			// Writes fixed bytes on each call, not a capture of the screen as Unity does.
			File.WriteAllBytes(p, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="));
		}
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { throw new Exception("AndroidJavaObject: Java is only available on Android (" + className + ")"); }
		public T Call<T>(string methodName, params object[] args) => default;
		public void Dispose() { }
	}
}
