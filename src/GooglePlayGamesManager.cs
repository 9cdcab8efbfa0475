/*
 * Wraps Google Play Games sign-in, leaderboards and achievements in a singleton that survives
 * scene loads. Awake keeps the first instance, destroys any duplicate GameObject, then configures
 * and activates the platform; Start attempts a silent sign-in. Leaderboard and achievement calls
 * do nothing unless a player is authenticated. FatBunnyAchievements pairs each local achievement
 * id with the string id sent to Google Play, and TriggerAchievement logs the unlock to analytics
 * before reporting it.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class GooglePlayGamesManager : MonoBehaviour
{
	public class FatBunnyAchievements
	{
		/// <summary>
		/// Pairs a local enum id, used by the switch in TriggerAchievement and for analytics names,
		/// with the id string passed to ReportProgress.
		/// </summary>
		public class Achievement
		{
			public AchievementId ID;
			public string GPGS_ID;
		}

		public enum AchievementId
		{
			FIRST_MOUNTAIN_BUNNY,
			USE_TRAJECTORY,
			USE_HEADSTART,
			HOPS_100,
			HOPS_1000,
			HOPS_10000,
			BINGO,
			GACHAPON,
			CARROTS_500,
			CARROTS_5000,
			CARROTS_50000,
			All_THE_BUNNIES,
		}

		/// <summary>
		/// One static entry for each of the twelve enum values; callers pass these to
		/// TriggerAchievement.
		/// </summary>
		public static readonly Achievement FirstMountainBunny = new Achievement() { ID = AchievementId.FIRST_MOUNTAIN_BUNNY, GPGS_ID = "GPGS_ACHIEVEMENT_ID_FIRST_MOUNTAIN_BUNNY" };
		public static readonly Achievement UseTrajectory      = new Achievement() { ID = AchievementId.USE_TRAJECTORY,      GPGS_ID = "GPGS_ACHIEVEMENT_ID_USE_TRAJECTORY" };
		public static readonly Achievement UseHeadtstart      = new Achievement() { ID = AchievementId.USE_HEADSTART,       GPGS_ID = "GPGS_ACHIEVEMENT_ID_USE_HEADSTART" };
		public static readonly Achievement Hops_100           = new Achievement() { ID = AchievementId.HOPS_100,            GPGS_ID = "GPGS_ACHIEVEMENT_ID_HOPS_100" };
		public static readonly Achievement Hops_1000          = new Achievement() { ID = AchievementId.HOPS_1000,           GPGS_ID = "GPGS_ACHIEVEMENT_ID_HOPS_1000" };
		public static readonly Achievement Hops_10000         = new Achievement() { ID = AchievementId.HOPS_10000,          GPGS_ID = "GPGS_ACHIEVEMENT_ID_HOPS_10000" };
		public static readonly Achievement Bingo              = new Achievement() { ID = AchievementId.BINGO,               GPGS_ID = "GPGS_ACHIEVEMENT_ID_BINGO" };
		public static readonly Achievement Gachapon           = new Achievement() { ID = AchievementId.GACHAPON,            GPGS_ID = "GPGS_ACHIEVEMENT_ID_GACHAPON" };
		public static readonly Achievement Carrots_500        = new Achievement() { ID = AchievementId.CARROTS_500,         GPGS_ID = "GPGS_ACHIEVEMENT_ID_CARROTS_500" };
		public static readonly Achievement Carrots_5000       = new Achievement() { ID = AchievementId.CARROTS_5000,        GPGS_ID = "GPGS_ACHIEVEMENT_ID_CARROTS_5000" };
		public static readonly Achievement Carrots_50000      = new Achievement() { ID = AchievementId.CARROTS_50000,       GPGS_ID = "GPGS_ACHIEVEMENT_ID_CARROTS_50000" };
		public static readonly Achievement AllTheBunnies      = new Achievement() { ID = AchievementId.All_THE_BUNNIES,     GPGS_ID = "GPGS_ACHIEVEMENT_ID_ALL_THE_BUNNIES" };
	}



	// Singleton setup
	private static GooglePlayGamesManager _instance;

	/// <summary>
	/// Asks the platform each time rather than caching, so it reflects sign-ins and sign-outs made
	/// elsewhere.
	/// </summary>
	public bool IsSignedIn
	{
		get { return PlayGamesPlatform.Instance.IsAuthenticated(); }
	}

	public static GooglePlayGamesManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = GameObject.Find(typeof(GooglePlayGamesManager).Name);

				if (obj != null)
					_instance = obj.GetComponent<GooglePlayGamesManager>();
			}

			return _instance;
		}

		private set { _instance = value; }
	}



	private void Awake ()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else if (Instance != this)
		{
			// The duplicate is destroyed and Awake returns so the platform is not initialized a
			// second time.
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(this);

		Initialize();
	}

	private void Start ()
	{
		if (!Instance.IsSignedIn)
		{
			// Silent attempt with no callback, so the empty SignInCallback receives the result.
			Instance.SignIn(null, true);
		}
	}



	public void Initialize ()
	{
		// Default configuration; the platform must be initialized and then activated before
		// Authenticate or any other call goes through PlayGamesPlatform.Instance.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();
	}



	public void SignIn (System.Action<bool> callback = null, bool isSilent = false)
	{
		if (callback == null)
			callback = SignInCallback;

		PlayGamesPlatform.Instance.Authenticate(callback, isSilent);
	}

	public void SignOut (System.Action<bool> callback = null)
	{
		PlayGamesPlatform.Instance.SignOut();

		// The callback is always told false after signing out.
		if (callback != null)
			callback(false);
	}

	public void SignInCallback (bool success)
	{
	}



	public void ShowLeaderboards ()
	{
		if (IsSignedIn)
			PlayGamesPlatform.Instance.ShowLeaderboardUI();
	}

	public void PostToLeaderboard (int myScore, string leaderboardId)
	{
		if (IsSignedIn)
			PlayGamesPlatform.Instance.ReportScore(myScore, leaderboardId, (bool success) =>
			{
			});
	}

	public void ShowAchievements ()
	{
		if (IsSignedIn)
			PlayGamesPlatform.Instance.ShowAchievementsUI();
	}

	public void TriggerAchievement (FatBunnyAchievements.Achievement achievement)
	{
		if (!IsSignedIn) return;

		// Each listed id is logged to analytics by its enum name; an id not listed hits default
		// and returns before anything is reported.
		switch (achievement.ID)
		{
			case FatBunnyAchievements.AchievementId.FIRST_MOUNTAIN_BUNNY:
				// Analytics
				AnalyticsManager.Instance.AchievementUnlocked(FatBunnyAchievements.AchievementId.FIRST_MOUNTAIN_BUNNY.ToString());
				break;

			case FatBunnyAchievements.AchievementId.USE_TRAJECTORY:
				// Analytics
				AnalyticsManager.Instance.AchievementUnlocked(FatBunnyAchievements.AchievementId.USE_TRAJECTORY.ToString());
				break;

			case FatBunnyAchievements.AchievementId.USE_HEADSTART:
				// Analytics
				AnalyticsManager.Instance.AchievementUnlocked(FatBunnyAchievements.AchievementId.USE_HEADSTART.ToString());
				break;

			case FatBunnyAchievements.AchievementId.HOPS_100:
				// Analytics
				AnalyticsManager.Instance.AchievementUnlocked(FatBunnyAchievements.AchievementId.HOPS_100.ToString());
				break;

			case FatBunnyAchievements.AchievementId.HOPS_1000:
				// Analytics
				AnalyticsManager.Instance.AchievementUnlocked(FatBunnyAchievements.AchievementId.HOPS_1000.ToString());
				break;

			case FatBunnyAchievements.AchievementId.HOPS_10000:
				// Analytics
				AnalyticsManager.Instance.AchievementUnlocked(FatBunnyAchievements.AchievementId.HOPS_10000.ToString());
				break;

			case FatBunnyAchievements.AchievementId.BINGO:
				// Analytics
				AnalyticsManager.Instance.AchievementUnlocked(FatBunnyAchievements.AchievementId.BINGO.ToString());
				break;

			case FatBunnyAchievements.AchievementId.GACHAPON:
				// Analytics
				AnalyticsManager.Instance.AchievementUnlocked(FatBunnyAchievements.AchievementId.GACHAPON.ToString());
				break;

			case FatBunnyAchievements.AchievementId.CARROTS_500:
				// Analytics
				AnalyticsManager.Instance.AchievementUnlocked(FatBunnyAchievements.AchievementId.CARROTS_500.ToString());
				break;

			case FatBunnyAchievements.AchievementId.CARROTS_5000:
				// Analytics
				AnalyticsManager.Instance.AchievementUnlocked(FatBunnyAchievements.AchievementId.CARROTS_5000.ToString());
				break;

			case FatBunnyAchievements.AchievementId.CARROTS_50000:
				// Analytics
				AnalyticsManager.Instance.AchievementUnlocked(FatBunnyAchievements.AchievementId.CARROTS_50000.ToString());
				break;

			case FatBunnyAchievements.AchievementId.All_THE_BUNNIES:
				// Analytics
				AnalyticsManager.Instance.AchievementUnlocked(FatBunnyAchievements.AchievementId.All_THE_BUNNIES.ToString());
				break;

			default:
				return;
		}



		// Progress of 100 marks the achievement as fully unlocked; the result is not checked.
		PlayGamesPlatform.Instance.ReportProgress(achievement.GPGS_ID, 100.0f, (bool success) =>
		{
		});
	}
}
