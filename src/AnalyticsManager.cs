/*
 * Passes the game's events on to GameAnalytics: design events for play and progress, resource
 * events for carrots earned and spent, business events for in-app purchases.
 */
using GameAnalyticsSDK;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour {
	private static AnalyticsManager _instance;

	/// <summary>
	/// Finds a GameObject named "AnalyticsManager" on first use and caches its component; if no
	/// such object exists yet, it returns null and searches again on the next access.
	/// </summary>
	public static AnalyticsManager Instance {
		get {
			if (_instance == null) {
				GameObject obj = GameObject.Find(typeof(AnalyticsManager).Name);

				if (obj != null) {
					_instance = obj.GetComponent<AnalyticsManager>();
				}
			}

			return _instance;
		}
		private set { _instance = value; }
	}

	/// <summary>
	/// The first instance becomes the singleton. A duplicate destroys its own GameObject and
	/// returns before DontDestroyOnLoad and Initialize, so GameAnalytics is initialized only by the
	/// instance that survives.
	/// </summary>
	private void Awake() {
		if (Instance == null) {
			Instance = this;
		} else if (Instance != this) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(this);

		GameAnalytics.Initialize();
	}

	public void FirstRun() {
		GameAnalytics.NewDesignEvent("FirstRun");
	}

	public void RoundStarted() {
		GameAnalytics.NewDesignEvent("Round:Started");
	}

	/// <summary>
	/// Each figure goes out as its own design event. The bunny goes into the event id rather than
	/// the value, so a bunny named X gives "Round:Bunny:X".
	/// </summary>
	public void RoundPlayed(int score, int carrotsCollected, int carrotsEarned, float minutesPlayed, bool usedContinue, bool usedHeadStart, bool usedTrajectory, string bunnyName, int numHops, int numSuperHops) {
		GameAnalytics.NewDesignEvent("Round:Score", score);
		GameAnalytics.NewDesignEvent("Round:CarrotsCollected", carrotsCollected);
		GameAnalytics.NewDesignEvent("Round:CarrotsEarned", carrotsEarned);
		GameAnalytics.NewDesignEvent("Round:Minutes", minutesPlayed);
		GameAnalytics.NewDesignEvent("Round:Hops", numHops);
		GameAnalytics.NewDesignEvent("Round:SuperHops", numSuperHops);
		GameAnalytics.NewDesignEvent("Round:Bunny:" + bunnyName);
		LogUsed("Round", usedContinue, usedHeadStart, usedTrajectory);
	}

	public void NewHighscore(int score, float minutesPlayed, bool usedContinue, int timesRevived, bool usedHeadStart, bool usedTrajectory) {
		GameAnalytics.NewDesignEvent("Highscore:Score", score);
		GameAnalytics.NewDesignEvent("Highscore:Minutes", minutesPlayed);
		GameAnalytics.NewDesignEvent("Highscore:TimesRevived", timesRevived);
		LogUsed("Highscore", usedContinue, usedHeadStart, usedTrajectory);
	}

	public void LogCompletedTutorialEvent(string eventName, bool completed) {
		// The bool is sent as the event value, 1 for completed and 0 otherwise, under "Tutorial:"
		// plus eventName.
		GameAnalytics.NewDesignEvent("Tutorial:" + eventName, completed ? 1f : 0f);
	}

	public void MountainReached(int mountain) {
		GameAnalytics.NewDesignEvent("Mountain:Reached", mountain);
	}

	public void AchievementUnlocked(string achievementId) {
		GameAnalytics.NewDesignEvent("Achievement:" + achievementId);
	}

	public void CarrotsSpent(int amount, string item) {
		// Sink marks carrots leaving the player. The amount goes with currency "carrots", item
		// type "spent" and the given item as item id.
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "carrots", amount, "spent", item);
	}

	public void CarrotsEarned(int amount, string source) {
		// Mirror of CarrotsSpent: Source marks carrots coming in, with item type "earned" and the
		// source as item id.
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "carrots", amount, "earned", source);
	}

	public void BunnyPurchased(string bunnyName) {
		GameAnalytics.NewDesignEvent("Bunny:Purchased:" + bunnyName);
	}

	public void TrialBunnyPurchased(string bunnyName) {
		GameAnalytics.NewDesignEvent("Bunny:TrialPurchased:" + bunnyName);
	}

	public void TrialBunnyTried(string bunnyName, bool fromGachapon) {
		// For example, fromGachapon true and bunny X give "Bunny:Tried:Gachapon:X", while false
		// gives "Bunny:Tried:Trial:X".
		GameAnalytics.NewDesignEvent("Bunny:Tried:" + (fromGachapon ? "Gachapon:" : "Trial:") + bunnyName);
	}

	public void UsedGachapon() {
		GameAnalytics.NewDesignEvent("Gachapon:Used");
	}

	public void VideoAdWatched(string placement) {
		GameAnalytics.NewDesignEvent("VideoAd:Watched:" + placement);
	}

	/// <summary>
	/// Shared by RoundPlayed and NewHighscore. Each flag becomes a 1 or 0 value under the category
	/// prefix, such as "Highscore:UsedHeadStart".
	/// </summary>
	private void LogUsed(string category, bool usedContinue, bool usedHeadStart, bool usedTrajectory) {
		GameAnalytics.NewDesignEvent(category + ":UsedContinue", usedContinue ? 1f : 0f);
		GameAnalytics.NewDesignEvent(category + ":UsedHeadStart", usedHeadStart ? 1f : 0f);
		GameAnalytics.NewDesignEvent(category + ":UsedTrajectory", usedTrajectory ? 1f : 0f);
	}

	// price is in US cents.
	public void InAppPurchase(string productId, bool isCarrotPack, int price) {
		// The cents pass straight through as the amount with currency "USD", so 99 means 0.99
		// dollars. The item type is "carrots" or "bunny", and the cart is "shop".
		GameAnalytics.NewBusinessEvent("USD", price, isCarrotPack ? "carrots" : "bunny", productId, "shop");
	}
}
