// Stand-in for Unity Ads (not available here): initializes, and every ad reports Finished on the next frame without showing anything.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId)
		{
			isInitialized = true;
			Debug.Log("[Ads] initialized " + gameId);
		}

		public static bool IsReady(string placementId) { return isInitialized; }

		public static void Show(string placementId, ShowOptions options)
		{
			Debug.Log("[Ads] show " + placementId + " (no ad here): Finished");
			Engine.OnNextFrame(() => { if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished); });
		}
	}
}
