// Stand-in for Unity's UnityEngine.SceneManagement (engine not available here): scenes are build actions registered by the host, loaded at the end of the frame.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;
		public static void LoadScene(string sceneName) => Engine.pending = Engine.scenes.FindIndex(s => s.name == sceneName);
		public static Scene GetActiveScene() => new Scene { buildIndex = Engine.current };
	}
}
