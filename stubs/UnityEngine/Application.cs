// Stand-in for Unity's UnityEngine.Application (engine not available here): data folder, network answer, quit.
namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string persistentDataPath => Engine.DataPath;
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void Quit() { PlayerPrefs.Save(); Engine.QuitRequested = true; }
	}
}
