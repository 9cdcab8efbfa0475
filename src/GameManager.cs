/*
 * Central game-flow singleton. Awake spawns any missing manager singletons from prefabs, and Start
 * resets first-run data, builds the world and opens either the how-to-play screen or the main
 * menu. Play defers to Play_Coroutine, which resets the camera, the player and the per-round
 * counters. OnDeath chooses between the continue popup, the first-death revive and game over.
 * DoGameOver then records statistics, achievements, highscore and bingo before the game-over
 * screen. Boost flags, the saved time scale and the ad-muting flags are state shared across these
 * calls.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

public class GameManager : MonoBehaviour
{
	public static int TRIAL_BUNNY_POPUP_FREQUENCY = 3;

	[Header("References")]
	public CameraController camera;
	public PhysicsMaterial2D slopeMaterial;
	public PhysicsMaterial2D platformMaterial;
	public PlayerController player;
	public Vector3 playerStartPosition;
	
	[Header("Managers")]
	public GameObject musicManagerPrefab;
	public GameObject sfxManagerPrefab;
	public GameObject monetizationManagerPrefab;
	public GameObject playerDataManagerPrefab;
	public GameObject analyticsManagerPrefab;
	public GameObject pushNotificationManagerPrefab;
	public GameObject unitySocialManagerPrefab;
	public GameObject unityAutoTuneManagerPrefab;
	public GameObject localizationDictionaryPrefab;
	public GameObject languageManagerPrefab;
	public GameObject localizationManagerPrefab;
	public GameObject publisherManagerPrefab;
	public GameObject googlePlayGamesManagerPrefab;
	public GameObject appleGameCenterManagerPrefab;
	public GameObject replayKitManagerPrefab;
	public GameObject devToolsPrefab;

	/// <summary>
	/// Overwritten in Play_Coroutine; DoGameOver measures the round length in minutes from it.
	/// </summary>
	System.DateTime roundStartTime = System.DateTime.Now;

	[HideInInspector]
	public bool isPaused = false;
	[HideInInspector]
	public int carrotsAtRoundStart = 0;
	[HideInInspector]
	public int carrotsCollected = 0;
	[HideInInspector]
	public int carrotsPurchased = 0;
	[HideInInspector]
	public int carrotsGainedFromVideoAds = 0;
	/// <summary>
	/// Incremented in OnDeath each time the continue popup is shown, and zeroed in Play_Coroutine.
	/// </summary>
	int continuePopupsShowed = 0;
	[HideInInspector]
	public int lastContinuedAtScore = 0;
	[HideInInspector]
	public bool usedContinue = false;
	[HideInInspector]
	public int continuePrice;
	[HideInInspector]
	public int carrotsSpentOnContinues;
	[HideInInspector]
	public bool watchedAdToContinue = false;
	[HideInInspector]
	public bool isNewHighscore = false;
	[HideInInspector]
	public bool wasCarrotHoarderActiveForRound = false;
	bool isHeadStartActivated = false;
	bool isTrajectoryActivated = false;
	bool isMultiplayerActive = false;
	bool isTutorialActive = false;
	bool wasMusicMuted = false;
	bool wasSfxMuted = false;
	/// <summary>
	/// Holds the scale saved by Pause(true) so that Pause(false) can restore it.
	/// </summary>
	float timeScaleBeforePausing;
	
	public readonly int HEADSTART_PRICE = 100;
	public readonly int TRAJECTORY_PRICE = 100;

	public UIManager UIManager => UIManager.Instance;
	public MusicManager MusicManager => MusicManager.Instance;
	public SfxManager SfxManager => SfxManager.Instance;
	public MonetizationManager MonetizationManager => MonetizationManager.Instance;
	public PlayerDataManager PlayerDataManager => PlayerDataManager.Instance;
	public AnalyticsManager AnalyticsManager => AnalyticsManager.Instance;
	public PushNotificationManager PushNotificationManager => PushNotificationManager.Instance;
	public LocalizationDictionary LocalizationDictionary => LocalizationDictionary.Instance;
	public LanguageManager LanguageManager => LanguageManager.Instance;
	public LocalizationManager LocalizationManager => LocalizationManager.Instance;
	public PublisherManager PublisherManager => PublisherManager.Instance;
	public DevTools DevTools => DevTools.Instance;
	public GooglePlayGamesManager GooglePlayGamesManager => GooglePlayGamesManager.Instance;
	public int Highscore => PlayerDataManager.Highscore;
	public bool IsHeadStartActivated => isHeadStartActivated;
	public bool IsTrajectoryActivated => isTrajectoryActivated;
	public bool IsMultiplayerActive => isMultiplayerActive;
	public bool IsTutorialActive => isTutorialActive;
	private static GameManager _instance;

	/// <summary>
	/// When nothing is cached, looks up a scene object named exactly "GameManager" and caches its
	/// component; returns null if no such object exists.
	/// </summary>
	public static GameManager Instance
	{
		get
		{
			if (_instance == null)
			{
				var instanceInScene = GameObject.Find(typeof(GameManager).Name);
				if (instanceInScene != null)
				{
					_instance = instanceInScene.GetComponent<GameManager>();
				}
			}
 
			return _instance;
		}

		private set
		{
			_instance = value;
		}
	}

	void Awake()
	{
		// Registers itself only if the getter's name lookup found nothing, so an existing object
		// named GameManager takes precedence.
		if (Instance == null)
		{
			Instance = this;
		}

		// Seeds Unity's Random from the hash of the current time so that draws differ between
		// launches.
		Random.InitState(System.DateTime.Now.GetHashCode());

		// Each manager property reads that manager's static Instance, so a prefab is spawned only
		// when no instance is found, which avoids creating a second copy.
		if (MusicManager == null)
		{
			Instantiate(musicManagerPrefab);
		}

		if (SfxManager == null)
		{
			Instantiate(sfxManagerPrefab);
		}

		if (MonetizationManager == null)
		{
			Instantiate(monetizationManagerPrefab);
		}

		if (PlayerDataManager == null)
		{
			Instantiate(playerDataManagerPrefab);
		}

		if (AnalyticsManager == null)
		{
			Instantiate(analyticsManagerPrefab);
		}

		if (PushNotificationManager == null)
		{
			Instantiate(pushNotificationManagerPrefab);
		}

		if (LanguageManager == null)
		{
			Instantiate(languageManagerPrefab);
		}

		if (LocalizationDictionary == null)
		{
			Instantiate(localizationDictionaryPrefab);
		}

		if (LocalizationManager == null)
		{
			Instantiate(localizationManagerPrefab);
		}

		if (PublisherManager == null)
		{
			Instantiate(publisherManagerPrefab);
		}

		if (DevTools == null)
		{
			Instantiate(devToolsPrefab);
		}

		if (GooglePlayGamesManager == null)
		{
			Instantiate(googlePlayGamesManagerPrefab);
		}
	}

	void Start()
	{
		// A first launch wipes saved data, logs the first-run event and seeds the interstitial
		// counter, which DoGameOver then increments on each game over.
		if (PlayerDataManager.IsFirstRun)
		{
			PlayerDataManager.ResetData();
			AnalyticsManager.FirstRun();
			PlayerDataManager.InterstitialAdCounter = 3;
		}

		UIManager.HideAllUI();

		ThemeManager.Instance.OnNewBunnySelected();
		TerrainIllustrator.Instance.InitializeIllustration();

		InitializeWorld();

		// A player who has not finished the tutorial lands on the how-to-play screen instead of
		// the main menu; InitializeWorld has already built the tutorial world.
		if (!PlayerDataManager.TutorialCompleted)
		{
			UIManager.ShowHowToPlayUI();
		}
		else
		{
			UIManager.ShowMainMenuUI();
		}

		MusicManager.StopMusic(MusicManager.MusicAudioId.AMBIENCE);
		MusicManager.StopMusic(MusicManager.MusicAudioId.GAMEMUSIC);
		MusicManager.PlayMusic(MusicManager.MusicAudioId.MENUMUSIC);

		// Debug switches run after normal setup: infinite carrots overwrites the balance with one
		// million, and unlock-all marks every bunny as owned.
		if (DebugOptions.InfiniteCarrots)
		{
			PlayerDataManager.Carrots = 1000000;
		}

		if (DebugOptions.UnlockAllBunnies)
		{
			foreach (var bunny in BunniesManager.Instance.bunnies)
			{
				PlayerDataManager.SetBunnyOwnership(bunny.bunnyId, true);
			}
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		MonetizationManager.ReportPauseEvent(pauseStatus);
	}

	public void TogglePause()
	{
		// A time scale at zero counts as paused, so this call resumes; any other scale pauses.
		Pause(!Mathf.Approximately(Time.timeScale, 0.0f));
	}

	public void Pause(bool pause)
	{
		if (pause)
		{
			// The pre-pause scale is saved only when pausing, so a slowed or custom scale comes
			// back on resume.
			timeScaleBeforePausing = Time.timeScale;
		}
		Time.timeScale = pause ? 0.0f : timeScaleBeforePausing;
		isPaused = pause;
	}

	public void InitializeWorld()
	{
		WorldManager.Instance.Reset();

		// Tutorial rounds force the trajectory aid on and build the tutorial world; normal rounds
		// clear both boosts and generate a normal world.
		if (PlayerDataManager.TutorialCompleted == false)
		{
			isTutorialActive = true;
			isHeadStartActivated = false;
			isTrajectoryActivated = true;
			WorldManager.Instance.GenerateTutorialWorld();
			PlayerController.instance.SetTrajectoryLineOfSight(true);

			// Opens the Tutorial progression in GameAnalytics; OnTutorialEnded marks it complete.
			GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Tutorial");
		}
		else
		{
			isTutorialActive = false;
			isHeadStartActivated = false;
			isTrajectoryActivated = false;
			PlayerController.instance.SetTrajectoryLineOfSight(false);
			WorldManager.Instance.GenerateNormalWorld();
		}
	}

	public void Play(bool initializeWorld)
	{
		AnalyticsManager.RoundStarted();
		// Playing with a bunny that is not owned while a trial is active starts the trial-removal
		// step on the timer UI.
		if (!PlayerDataManager.GetBunnyOwnership(BunniesManager.Instance.ActiveBunnyId))
		{
			if (PlayerDataManager.IsBunnyTrialActive)
			{
				TimerUIController.Instance.TrialBunnyRemoval();
			}
		}

		StartCoroutine(Play_Coroutine(initializeWorld));
	}

	IEnumerator Play_Coroutine(bool initializeWorld)
	{
		// Waits one frame before resetting the round, so the reset runs after the current frame's
		// updates.
		yield return null;

		carrotsCollected = 0;

		if (initializeWorld)
		{
			InitializeWorld();
		}

		camera.ResetCamera();
		player.ResetPlayer();

		UIManager.HideAllUI(false);
		if (!PlayerDataManager.TutorialCompleted)
		{
			player.DoInitialJump();
			// Control returns 0.75 s after the initial jump in the tutorial and 0.3 s after it in
			// a normal round.
			EnablePlayerControl(0.75f);
			UIManager.ShowTutorialUI();
		}
		else
		{
			player.DoInitialJump();
			EnablePlayerControl(0.3f);
			UIManager.ShowInGameUI(false);
		}

		roundStartTime = System.DateTime.Now;
		// The carrot balance is snapshotted here so that DoGameOver can compute carrots earned as
		// the difference.
		carrotsAtRoundStart = PlayerDataManager.Carrots;

		// Continue and purchase counters for the round all start from zero here.
		continuePopupsShowed = 0;
		lastContinuedAtScore = 0;
		usedContinue = false;
		watchedAdToContinue = false;
		carrotsPurchased = 0;
		carrotsGainedFromVideoAds = 0;
		carrotsSpentOnContinues = 0;

		PlayerDataManager.RoundsPlayed += 1;

		MusicManager.StopMusic(MusicManager.MusicAudioId.MENUMUSIC);
		MusicManager.PlayMusic(MusicManager.MusicAudioId.GAMEMUSIC);
		MusicManager.PlayMusic(MusicManager.MusicAudioId.AMBIENCE);
	}

	public void EnablePlayerControl(float delay = 0.0f)
	{
		// Zero or negative delays enable control at once. Positive delays go through the
		// coroutine, whose WaitForSeconds uses scaled time and so stalls while the game is paused.
		if (Mathf.Approximately(delay, 0.0f) || delay < 0.0f)
		{
			player.isControllable = true;
		}
		else
		{
			StartCoroutine(EnablePlayerControl_Coroutine(delay));
		}
	}

	IEnumerator EnablePlayerControl_Coroutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		player.isControllable = true;
	}

	/// <summary>
	/// Only mute audios if it's not already muted
	/// </summary>
	public void MuteAudioForAds()
	{
		if (!MusicManager.Instance.IsMuted)
		{
			MusicManager.Instance.MuteMusic();
			// wasMusicMuted records that this method did the muting, so UnMuteAudioForAds leaves a
			// player's own mute setting alone.
			wasMusicMuted = true;
		}

		if (!SfxManager.Instance.IsMuted)
		{
			SfxManager.Instance.MuteSfx();
			wasSfxMuted = true;
		}
	}

	/// <summary>
	/// Only unmute audios if it was not muted before
	/// </summary>
	public void UnMuteAudioForAds()
	{
		if (wasMusicMuted)
		{
			MusicManager.Instance.UnMuteMusic();
			wasMusicMuted = false;
		}

		if (wasSfxMuted)
		{
			SfxManager.Instance.UnMuteSfx();
			wasSfxMuted = false;
		}
	}

	public void SetContinuePrice()
	{
		// Doubles with each revive: 0 revives cost 100, 1 costs 200 and 3 cost 800.
		continuePrice = 100 * (int)Mathf.Pow(2, player.timesRevived);
	}

	public void OnTutorialEnded()
	{
		isTutorialActive = false;
		isTrajectoryActivated = false;
		PlayerDataManager.TutorialCompleted = true;

		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Tutorial");
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Mountain 1");
		AnalyticsManager.LogCompletedTutorialEvent("Tutorial Completion", true);

		UIManager.tutorialUI.Hide(false);
		UIManager.ShowInGameUI(false);
	}

	public void Continue(bool watchedAd = false)
	{
		player.Revive(false);

		// usedContinue and watchedAdToContinue only move from false to true within a round;
		// Play_Coroutine clears them.
		if (usedContinue == false)
		{
			usedContinue = true;
		}

		if (watchedAdToContinue == false)
		{
			watchedAdToContinue = watchedAd;
		}

		lastContinuedAtScore = player.Score;
		// Adds the price set by SetContinuePrice, so that call must come before Continue for the
		// tally to match.
		carrotsSpentOnContinues += continuePrice;
	}

	public void OnDeath()
	{
		PlayerDataManager.DeathsCounter += 1;
		HapticFeedbackController.Instance.Vibrate(HapticFeedbackController.VibrationStrength.HARD);

		player.isControllable = false;

		// With a trial bunny and a trial timer at exactly zero seconds, the round ends outright
		// with no continue offered.
		if (PlayerDataManager.IsBunnyTrialActive && TimerUIController.Instance.timeRemaining.TotalSeconds == 0)
		{
			OnGameOver();
		}
		else if (WorldManager.Instance.CurrentMountainInPlay.Index > 0)
		{
			continuePopupsShowed += 1;
			UIManager.inGameUI.ShowContinuePopup(watchedAdToContinue);
		}
		else if (!PlayerDataManager.ShowedFirstDeathPopup && player.State != PlayerController.BunnyState.DROWNING && player.State != PlayerController.BunnyState.REVIVING)
		{
			// On the first mountain, a player who has not yet seen the first-death popup and did
			// not die while drowning or reviving gets it, with an automatic revive after 1.25 s.
			UIManager.inGameUI.ShowFirstDeathPopup();
			player.ReviveAfterDelay(1.25f);
		}
		else
		{
			OnGameOver();
		}
	}

	public void OnGameOver()
	{
		// When an interstitial is due, audio is muted and game over waits for the ad callback;
		// DoGameOver unmutes whatever was muted.
		if (PlayerDataManager.InterstitialAdDue)
		{
			MuteAudioForAds();

			MonetizationManager.ShowInterstitialAd((MonetizationManager.AdResult result) =>
			{
				DoGameOver(result);
			});
		}
		else
		{
			DoGameOver();
		}
	}

	/// <summary>
	/// The result defaults to Failed when no ad was shown.
	/// </summary>
	void DoGameOver(MonetizationManager.AdResult result = MonetizationManager.AdResult.Failed)
	{
		UnMuteAudioForAds();

		// The counter goes up on every game over, with or without an ad.
		PlayerDataManager.InterstitialAdCounter += 1;
		isNewHighscore = false;

		// Round length is measured in minutes since Play_Coroutine set roundStartTime. Carrots
		// earned is the net change in balance, so purchases and spending count too, unlike
		// carrotsCollected.
		float timePassed = (float)(System.DateTime.Now - roundStartTime).TotalMinutes;
		int carrotsEarned = PlayerDataManager.Carrots - carrotsAtRoundStart;
		AnalyticsManager.RoundPlayed(
			player.Score,
			carrotsCollected,
			carrotsEarned,
			timePassed,
			usedContinue,
			isHeadStartActivated,
			isTrajectoryActivated,
			player.SelectedBunny.BunnyName,
			player.NumHops,
			player.NumSuperHops
		);

		// Lifetime totals are updated before the thresholds are checked, so a round that crosses
		// 100 hops triggers Hops_100 at once. Each threshold also triggers again on every later
		// game over.
		PlayerDataManager.TotalNumHops += player.NumHops;
		PlayerDataManager.TotalNumCarrotsCollected += carrotsCollected;

		if (isHeadStartActivated == true)
		{
			GooglePlayGamesManager.TriggerAchievement(GooglePlayGamesManager.FatBunnyAchievements.UseHeadtstart);
		}

		if (isTrajectoryActivated == true)
		{
			GooglePlayGamesManager.TriggerAchievement(GooglePlayGamesManager.FatBunnyAchievements.UseTrajectory);
		}

		if (PlayerDataManager.TotalNumHops >= 100)
		{
			GooglePlayGamesManager.TriggerAchievement(GooglePlayGamesManager.FatBunnyAchievements.Hops_100);
		}

		if (PlayerDataManager.TotalNumHops >= 1000)
		{
			GooglePlayGamesManager.TriggerAchievement(GooglePlayGamesManager.FatBunnyAchievements.Hops_1000);
		}
		
		if (PlayerDataManager.TotalNumHops >= 10000)
		{
			GooglePlayGamesManager.TriggerAchievement(GooglePlayGamesManager.FatBunnyAchievements.Hops_10000);
		}
		
		if (PlayerDataManager.TotalNumCarrotsCollected >= 500)
		{
			GooglePlayGamesManager.TriggerAchievement(GooglePlayGamesManager.FatBunnyAchievements.Carrots_500);
		}
		
		if (PlayerDataManager.TotalNumCarrotsCollected >= 5000)
		{
			GooglePlayGamesManager.TriggerAchievement(GooglePlayGamesManager.FatBunnyAchievements.Carrots_5000);
		}
		
		if (PlayerDataManager.TotalNumCarrotsCollected >= 50000)
		{
			GooglePlayGamesManager.TriggerAchievement(GooglePlayGamesManager.FatBunnyAchievements.Carrots_50000);
		}

		// Highscores are recorded only outside multiplayer, and the analytics event is sent before
		// Highscore is overwritten.
		if (player.Score > PlayerDataManager.Highscore && !isMultiplayerActive)
		{
			AnalyticsManager.NewHighscore(
				player.Score,
				timePassed,
				usedContinue,
				player.timesRevived,
				isHeadStartActivated,
				isTrajectoryActivated
			);
			PlayerDataManager.Highscore = player.Score;
			isNewHighscore = true;

			GooglePlayGamesManager.PostToLeaderboard(player.Score, "YOUR_LEADERBOARD_ID");
		}

		// Rating becomes due once a round ends with any bunny other than FATBUNNY and rating is
		// not yet done.
		if (!PlayerDataManager.RatingDone && player.SelectedBunny.bunnyId != BunniesManager.BunnyId.FATBUNNY)
		{
			PlayerDataManager.RatingDue = true;
		}

		// Data is saved before boosts reset and bingo is checked, so the stats persist even when
		// bingo takes over from the game-over screen.
		PlayerDataManager.SaveData();

		ResetGameParameters();

		var aBingoCardWasCompleted = false;
		// Bingo matching is skipped in multiplayer, when a debug option disables it, or when it is
		// unavailable; a completed card stops the game-over screen from showing here.
		if (!DebugOptions.DisableBingo && !IsMultiplayerActive && BingoSystemController.instance.IsBingoAvailable)
		{
			aBingoCardWasCompleted = BingoSystemController.instance.CheckForNewMatches(player.SelectedBunny.bunnyId, player.Score, WorldManager.Instance.CurrentMountainInPlay.Index, carrotsCollected, player.NumHops, player.NumSuperHops);
		}

		if (!aBingoCardWasCompleted)
		{
			UIManager.ShowGameOverUI(isNewHighscore);
		}
	}

	void ResetGameParameters()
	{
		isTrajectoryActivated = false;
		isHeadStartActivated = false;
	}

	public void LoadScene(string scene)
	{
		SceneManager.LoadScene(scene);
	}

	public void ResetHighscore()
	{
		PlayerPrefs.SetInt("Highscore", 0);
	}

	public void ReloadLevel()
	{
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	public void OnHeadStartBoostPurchased()
	{
		// Repeat purchases in the same round are ignored, so the head start is applied to the
		// world once; ResetGameParameters clears the flag at game over.
		if (isHeadStartActivated) return;
		
		isHeadStartActivated = true;
		WorldManager.Instance.ActivateHeadStart();
	}

	public void OnTrajectoryBoostPurchased()
	{
		if (isTrajectoryActivated) return;
		
		isTrajectoryActivated = true;
	}

	public void FullfillPurchase(Product product)
	{
		MonetizationManager.FullfillPurchase(product);
	}

	public void HandleFailedPurchase(Product product, PurchaseFailureReason reason)
	{
		MonetizationManager.HandleFailedPurchase(product, reason);
	}

	public void OnRestorePurchases()
	{
		MonetizationManager.OnRestorePurchases();
	}

	public void OnResetPlayerData()
	{
		// Reverts to FATBUNNY and clears bingo state, then reloads the active scene.
		BunniesManager.Instance.ActivateBunny(BunniesManager.BunnyId.FATBUNNY);
		BingoSystemController.instance.OnResetPlayerData();
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
		PlayerDataManager.InterstitialAdCounter = 3;
	}

	public void QuitGame()
	{
		Application.Quit();
	}
}
