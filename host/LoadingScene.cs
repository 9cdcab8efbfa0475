// Stand-in for the Unity player (host/): the loading scene: the publisher settings and the branding title, then the main scene.
using UnityEngine;
using UnityEngine.UI;

public static class LoadingScene
{
	public static void Build()
	{
		new GameObject(nameof(PublisherManager)).AddComponent<PublisherManager>();
		// The log viewer keeps itself across scene loads, so it is made once, in the scene that is loaded once.
		var ls = new GameObject(nameof(UnityLogsViewerManager)).AddComponent<UnityLogsViewerManager>();
		ls.reporter = new GameObject("Reporter");
		ls.reporter.transform.SetParent(ls.transform, false);
		ls.reporter.AddComponent<Reporter>();
		ls.reporter.SetActive(false); // the manager starts it in a debug build
		var canvas = new GameObject("Canvas", typeof(RectTransform));
		var go = new GameObject(nameof(LoadingScreenManager), typeof(RectTransform));
		go.transform.SetParent(canvas.transform, false);
		var l = go.AddComponent<LoadingScreenManager>();
		l.screenTime = 3;
		l.nextScreen = "Main";
		l.Title_FatBunny = Title(go, nameof(l.Title_FatBunny));
		l.Title_KawaiiBunny = Title(go, nameof(l.Title_KawaiiBunny));
	}

	static GameObject Title(GameObject parent, string name)
	{
		var t = new GameObject(name, typeof(RectTransform));
		t.transform.SetParent(parent.transform, false);
		t.AddComponent<Image>(); // the title's art is missing here: a blank image
		return t;
	}
}
