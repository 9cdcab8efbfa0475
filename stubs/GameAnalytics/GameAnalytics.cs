// Stand-in for the GameAnalytics SDK (not available here): each event goes to the log.
using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus { Start, Complete }

	public enum GAResourceFlowType { Source, Sink }

	public static class GameAnalytics
	{
		/// <summary>
		/// Reads no game keys and starts no session, unlike the SDK's Initialize.
		/// </summary>
		public static void Initialize() { Debug.Log("[GameAnalytics] initialized"); }

		public static void NewDesignEvent(string eventName) { Debug.Log("[GameAnalytics] design " + eventName); }

		public static void NewDesignEvent(string eventName, float eventValue) { Debug.Log("[GameAnalytics] design " + eventName + " = " + eventValue); }

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
		{
			Debug.Log("[GameAnalytics] progression " + progressionStatus + ": " + progression01);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Debug.Log("[GameAnalytics] resource " + flowType + " " + amount + " " + currency + " " + itemType + " " + itemId);
		}

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			Debug.Log("[GameAnalytics] business " + amount + " " + currency + " " + itemType + " " + itemId + " " + cartType);
		}
	}
}
