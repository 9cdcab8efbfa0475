/*
 * Plays each job of the game end to end through the G helpers: every test starts with G.NewGame in
 * a fresh temporary data folder, drives the game with host commands such as click, wait, hold, key
 * and quit, and asserts on the screen text that G.Do returns, where a section opens with "[Name]"
 * and its lines are indented by two spaces. Tests also set PlayerDataManager values directly and
 * call G.Reboot to check what was saved. Random.InitState comes before InitializeWorld or
 * StartRound so the world, and with it where each hop lands, repeats from run to run. Job15 puts
 * back the static DebugOptions it changes, since all tests share them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Id = BunniesManager.BunnyId;

// One test a job of the game (see the jobs list), played through the host's commands.
public class Jobs
{
	[Fact]
	public void Job01_Start_BrandingThenHowToPlayFirstThenMenuWithSavedCarrots()
	{
		// Stops 30 frames in with the tutorial not done, so the screen still opens with the
		// loading screen.
		G.NewGame(false, 30);
		Assert.StartsWith("[LoadingScreenManager]\n", G.Do());
		var loading = GameObject.Find(nameof(LoadingScreenManager)).GetComponent<LoadingScreenManager>();
		// Exactly one of the two titles is shown, whichever it is.
		Assert.NotEqual(loading.Title_FatBunny.activeSelf, loading.Title_KawaiiBunny.activeSelf);
		// A first run goes from the loading screen to how-to-play, not to the menu.
		var s = G.Wait(3.5f);
		Assert.True(G.Has(s, "HowToPlayUI"), s);
		Assert.All(new Object[] { MusicManager.Instance, SfxManager.Instance, MonetizationManager.Instance, G.Data, AnalyticsManager.Instance,
			LocalizationManager.Instance, GooglePlayGamesManager.Instance, PublisherManager.Instance }, Assert.NotNull);
		Assert.NotEmpty(G.World.Landforms);
		Assert.Contains(MusicManager.Instance.musicList, m => m.id == MusicManager.MusicAudioId.MENUMUSIC && m.audioSource.isPlaying);
		// With the tutorial done and 321 carrots saved, a reboot opens the menu with the saved
		// count as its first line.
		G.Data.TutorialCompleted = true;
		G.Data.Carrots = 321;
		G.Data.SaveData();
		G.Reboot();
		Assert.StartsWith("[MainMenuUI]\n  321\n", G.Do());
	}

	[Fact]
	public void Job02_HowToPlayAndTutorial_EndsOnTheMountainAndIsSaved()
	{
		G.NewGame(false);
		Assert.Contains("Next", G.Do());
		Assert.Contains("  OK", G.Do("click NextButton", "wait 1"));
		// Previous goes back to the first page's text.
		Assert.Contains("Hold and release to hop", G.Do("click PreviousButton", "wait 1"));
		// Seed 2 fixes the world before the tutorial starts; the landform order Cliff, Hill,
		// Mountain is checked on that world.
		Random.InitState(2);
		GameManager.Instance.InitializeWorld();
		var s = G.Do("click NextButton", "wait 1", "click OKButton", "wait 2");
		Assert.True(G.Has(s, "TutorialUI") && !G.Has(s, "HowToPlayUI"), s);
		Assert.True(GameManager.Instance.IsTutorialActive);
		Assert.Equal(new[] { "Cliff", "Hill", "Mountain" }, G.World.Landforms.Select(l => l.GetType().Name));
		// Hops up to 12 times, stopping once the tutorial is marked done; the next assertion fails
		// if it never is.
		for (int i = 0; i < 12 && !G.Data.TutorialCompleted; i++) G.Hop();
		Assert.True(G.Data.TutorialCompleted);
		s = G.Do();
		Assert.True(G.Has(s, "InGameUI") && !G.Has(s, "TutorialUI"), s);
		// Quit and reboot: the saved flag sends the game straight to the menu.
		G.Do("quit");
		G.Reboot();
		Assert.True(G.Has(G.Do(), "MainMenuUI"));
	}

	[Fact]
	public void Job03_PlayARound_LandingsCreditScoreMultiplierMeterAndWorld()
	{
		G.NewGame();
		G.StartRound();
		// Screen lines: score 0, then multiplier x 1.
		Assert.StartsWith("[InGameUI]\n  0\n  x 1\n", G.Do());
		float cam = Camera.main.transform.position.x;
		int landforms = G.World.Landforms.Count;
		// World positions of the meter's rects before the hop; one hop must change at least one of
		// them.
		var meter = MeterController.Instance.GetComponentsInChildren<RectTransform>().Select(r => r.position).ToArray();
		G.Hop();
		Assert.StartsWith("[InGameUI]\n  1\n  x 1\n", G.Do());
		Assert.NotEqual(meter, MeterController.Instance.GetComponentsInChildren<RectTransform>().Select(r => r.position).ToArray());
		// Five landings in all on this seed-3 world give score 6 and multiplier x 2.
		G.Hops(4);
		Assert.StartsWith("[InGameUI]\n  6\n  x 2\n", G.Do());
		// New landforms were added ahead and the camera has moved more than 30 units right.
		Assert.True(G.World.Landforms.Count > landforms);
		Assert.True(Camera.main.transform.position.x > cam + 30);
	}

	[Fact]
	public void Job04_Carrots_CollectedOnTheWayCountOnScreenAndInData()
	{
		G.NewGame();
		G.StartRound();
		// Four hops on seed 3 must pick up at least 5 carrots; the saved count must equal the
		// round's own count, and the screen shows it after score 4 and x 1.
		G.Hops(4);
		int c = G.Data.Carrots;
		Assert.True(c >= 5, "carrots " + c);
		Assert.Equal(c, GameManager.Instance.carrotsCollected);
		Assert.StartsWith("[InGameUI]\n  4\n  x 1\n  " + c + "\n", G.Do());
	}

	[Fact]
	public void Job05_DeathAndContinue_PayOrWatchAdAndGoOnFromTheLastPlatform()
	{
		G.NewGame();
		// 150 carrots cover the 100-carrot continue checked below.
		G.Data.Carrots = 150;
		G.Data.RoundsPlayed = 2;
		G.StartRound();
		G.Hops(5);
		var s = G.Die();
		int c = G.Data.Carrots;
		Assert.Contains("Continue\n  100\n", s);
		var last = G.Player.LastCreditedPlatform;
		// Paying continues the round: the offer is gone, 100 carrots are taken, and the bunny
		// stands idle on the last credited platform, its height matching to two decimal places.
		s = G.Do("click ContinueButton", "wait 3");
		Assert.DoesNotContain("Continue", s);
		Assert.Equal(c - 100, G.Data.Carrots);
		Assert.Equal(PlayerController.BunnyState.IDLE, G.Player.State);
		Assert.Equal(last.transform.position.y + PlayerController.Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS, G.Player.transform.position.y, 2);
		G.Hop();
		// One more landing after continuing gives score 8, so the round's score was kept.
		Assert.Equal("8", G.Score);
		G.Die();
		c = G.Data.Carrots;
		// The ad continue costs no carrots.
		s = G.Do("click VideoAdButton", "wait 3");
		Assert.DoesNotContain("Continue", s);
		Assert.Equal(PlayerController.BunnyState.IDLE, G.Player.State);
		Assert.Equal(c, G.Data.Carrots);
		// a round started from the game over (the trial's Try) counts only what it collects, not the earlier round's continues
		G.Die();
		// Give up, go back, and take the trial from the game over; c is read once that round has
		// started.
		G.Do("click GiveUpButton", "wait 3", "click BackButton", "wait 2", "click TryButton", "wait 2");
		c = G.Data.Carrots;
		G.Hops(5);
		G.Die();
		G.Do("click VideoAdButton", "wait 3");
		G.Die();
		// The gain shown on the game over must equal only what this round added since c, even
		// after an ad continue.
		Assert.Contains("  +" + (G.Data.Carrots - c) + "\n", G.Do("click GiveUpButton", "wait 3"));
	}

	[Fact]
	public void Job06_GameOver_ScoreCarrotsHighscoreDoubleBingoAndBack()
	{
		G.NewGame();
		G.StartRound();
		G.Hops(4);
		int c = G.Data.Carrots;
		// Die after 4 hops; the game over lists score 4 and a gain equal to the whole saved count
		// c.
		var s = G.Die();
		Assert.Contains("[GameOverUI]\n  Game Over\n  Score\n  4\n  +" + c + "\n", s);
		Assert.Contains("High Score\n  4\n", s);
		Assert.Equal(4, G.Data.Highscore);
		// Watching the ad doubles the gain, on screen and in the data.
		s = G.Do("click VideoAdButton", "wait 0.5");
		Assert.Contains("+" + 2 * c + "\n", s);
		Assert.Equal(2 * c, G.Data.Carrots);
		Assert.True(G.Has(G.Do("click BingoButton", "wait 2"), "BingoUI"));
		// Escape from bingo returns to the game over, which again shows +c.
		s = G.Do("key escape", "wait 2");
		Assert.True(G.Has(s, "GameOverUI") && s.Contains("+" + c + "\n"), s);
		s = G.Do("click HomeButton", "wait 2");
		// Home shows the doubled count on the menu.
		Assert.StartsWith("[MainMenuUI]\n  " + 2 * c + "\n", s);
	}

	[Fact]
	public void Job07_Boosts_BuyOrWatchTooFewAlreadyActiveAndHeadStartFlight()
	{
		G.NewGame();
		// The world is made without starting a round, so the menu stays up for buying boosts.
		Random.InitState(3);
		GameManager.Instance.InitializeWorld();
		Assert.Contains("Preview your jump\n  100", G.Do("click TrajectoryBoost", "wait 1"));
		// With no carrots the 100-carrot boost is refused.
		Assert.Contains("Not enough carrots!", G.Do("click BuyButton", "wait 1"));
		G.Data.Carrots = 150;
		// 150 carrots less the 100 price leaves 50 on the menu.
		var s = G.Do("click CloseButton", "click TrajectoryBoost", "click BuyButton", "wait 1");
		Assert.StartsWith("[MainMenuUI]\n  50\n", s);
		Assert.True(GameManager.Instance.IsTrajectoryActivated);
		Assert.Contains("Power-up already activated!", G.Do("click TrajectoryBoost", "wait 1"));
		// The head start is taken for an ad, so carrots stay at 50.
		G.Do("click CloseButton", "click HeadstartBoost", "click VideoAdButton", "wait 1");
		Assert.True(GameManager.Instance.IsHeadStartActivated);
		Assert.Equal(50, G.Data.Carrots);
		// The x where the first landform ends; five seconds after Play the head-start flight must
		// have set the bunny down idle past it.
		float end = G.World.Landforms[0].RightAnchor.x;
		G.Do("click PlayButton", "wait 5");
		Assert.Equal(PlayerController.BunnyState.IDLE, G.Player.State);
		Assert.True(G.Player.transform.position.x > end, G.Player.transform.position + " " + end);
	}

	[Fact]
	public void Job08_Bunnies_TabsPopupsBuyWithCarrotsOrGoToTheShop()
	{
		G.NewGame();
		// Locked bunnies on tabs 2 and 3 show their unlock rule; a priced one on tab 0 is refused
		// with no carrots and offers the carrot shop.
		Assert.Contains("Shop Bunnies", G.Do("click BunniesButton", "wait 1"));
		Assert.Contains("Unlock at mountain 2", G.Do("click Tab2", "click MANIACBUNNY", "wait 1"));
		Assert.Contains("Unlock by bingo", G.Do("click CloseButton", "wait 1", "click Tab3", "click ZOMBIEBUNNY", "wait 1"));
		Assert.Contains("Not enough carrots!", G.Do("click CloseButton", "wait 1", "click Tab0", "click FROSTYBUNNY", "wait 1"));
		Assert.True(G.Has(G.Do("click GetCarrotsButton", "wait 1"), "CarrotShopUI"));
		// 1600 carrots less the 100 left means the bunny cost 1500; buying also makes it active
		// and switches the theme to Frosty.
		G.Data.Carrots = 1600;
		Assert.Contains("Buy", G.Do("key escape", "wait 1", "click BunniesButton", "wait 1", "click FROSTYBUNNY", "wait 1"));
		G.Do("click BuyButton", "wait 2");
		Assert.True(G.Data.GetBunnyOwnership(Id.FROSTYBUNNY));
		Assert.Equal(100, G.Data.Carrots);
		Assert.Equal(Id.FROSTYBUNNY, BunniesManager.Instance.ActiveBunnyId);
		Assert.Equal(ThemeId.Frosty, ThemeManager.Instance.CurrentTheme.Id);
	}

	[Fact]
	public void Job09_Gachapon_SpinForANewBunnyAndTryIt()
	{
		G.NewGame();
		// 1999 is one short; 2000 is spent in full, leaving 0.
		G.Data.Carrots = 1999;
		Assert.Contains("Not enough carrots!", G.Do("click GachaponButton", "click PlayButton", "wait 1"));
		G.Data.Carrots = 2000;
		// Ten seconds let the spin finish; the prize is a bunny other than the default, now owned
		// and active.
		G.Do("click CloseButton", "click Tab1", "click PlayButton", "wait 10");
		var won = BunniesManager.Instance.ActiveBunnyId;
		Assert.NotEqual(Id.FATBUNNY, won);
		Assert.True(G.Data.GetBunnyOwnership(won));
		Assert.Equal(0, G.Data.Carrots);
		// Try starts a round with the prize bunny.
		var s = G.Do("click TryButton", "wait 2");
		Assert.True(G.Has(s, "InGameUI"), s);
		Assert.Equal(won, G.Player.SelectedBunny.bunnyId);
	}

	[Fact]
	public void Job10_TrialBunny_TryItTimeRunsInRoundsThenTheOwnedBunnyReturns()
	{
		G.NewGame();
		G.Data.RoundsPlayed = 2;
		G.StartRound();
		// G.GameOver falls a second time when the first fall is forgiven, so the round is over
		// either way.
		var s = G.GameOver();
		Assert.True(G.Has(s, "GameOverUI"), s);
		// The game over offers a bunny the player does not own.
		var trial = G.UI.gameOverUI.bunnyId;
		Assert.False(G.Data.GetBunnyOwnership(trial));
		// After 11 s of the trial round the timer reads 02:4 and a last digit.
		s = G.Do("click TryButton", "wait 11");
		Assert.Equal(trial, G.Player.SelectedBunny.bunnyId);
		Assert.Contains("[TimerUI]\n  <TimerUI>\n  02:4", s);
		s = G.Die();
		Assert.True(G.Has(s, "GameOverUI") && s.Contains("Buy this bunny?") && s.Contains("02:4"), s);
		string left = G.UI.timerUI.timerText.text;
		// Twenty seconds on the game over leave the timer text unchanged: trial time runs only
		// during rounds.
		G.Wait(20);
		Assert.Equal(left, G.UI.timerUI.timerText.text);
		// A 175 s round runs the timer down to 00:00 while the trial bunny is still in use.
		G.Do("click HomeButton", "wait 2", "click PlayButton", "wait 175");
		Assert.Equal(trial, G.Player.SelectedBunny.bunnyId);
		Assert.Contains("[TimerUI]\n  <TimerUI>\n  00:00", G.Do());
		G.Die();
		// The next round starts with the trial over and the default bunny back.
		G.Do("click HomeButton", "wait 2", "click PlayButton", "wait 1");
		Assert.False(G.Data.IsBunnyTrialActive);
		Assert.Equal(Id.FATBUNNY, G.Player.SelectedBunny.bunnyId);
	}

	[Fact]
	public void Job11_CarrotShop_FreeCarrotsForAnAdAndOfflineStore()
	{
		G.NewGame();
		// Offline, the store says there is no connection.
		var s = G.Do("click CarrotShopButton", "wait 1");
		Assert.Contains("No internet connection", s);
		// Each pack click logs one "carrotpack" line but adds no carrots; Split gives one more
		// part than the count of matches.
		var log = G.Log("click CarrotPack1", "click CarrotPack2", "click CarrotPack3", "wait 1");
		Assert.Equal(3, log.Split("carrotpack").Length - 1);
		Assert.Equal(0, G.Data.Carrots);
		// The ad-based free carrots give 100, and they survive a reboot.
		s = G.Do("click FreeCarrotsButton", "wait 1");
		Assert.StartsWith("[CarrotShopUI]\n  Carrot Store\n  100\n", s);
		G.Reboot();
		Assert.Equal(100, G.Data.Carrots);
	}

	[Theory]
	[InlineData(false, 100)]
	[InlineData(true, 200)]
	public void Job12_Gift_GivesCarrotsThenCountsDownThreeHours(bool ad, int carrots)
	{
		// The gift is 100 carrots, or 200 when the ad is watched first.
		G.NewGame();
		Assert.Contains("100 Carrots!", G.Do("click GiftButton", "wait 1"));
		if (ad) G.Do("click VideoAdButton", "wait 1");
		var s = G.Do("click BuyButton", "wait 1");
		Assert.StartsWith("[MainMenuUI]\n  " + carrots + "\n", s);
		// After claiming, the countdown shows 02:59 and the gift button is disabled.
		Assert.Contains("Come back in\n  02:59", s);
		Assert.False(GiftManager.Instance.giftButton.interactable);
	}

	[Fact]
	public void Job13_Bingo_CardKeptRoundStampsTilesTilePopupAndBack()
	{
		G.NewGame();
		// A fresh game already writes the card to bingo.txt in the data folder.
		var file = Path.Combine(G.Dir, "bingo.txt");
		Assert.True(File.Exists(file));
		// Reseeds with 1, 2, 3 and so on, resetting the card each time, until it has a mountain-2
		// tile whose bunny is neither SPOOKYBUNNY nor POOBUNNY; the same seeds give the same card
		// on each run.
		for (int seed = 1; !Tiles().Any(t => t.Condition == BingoCondition.Mountain && t.Value == 2 && t.Bunny != Id.SPOOKYBUNNY && t.Bunny != Id.POOBUNNY); seed++)
		{
			Random.InitState(seed);
			BingoSystemController.instance.OnResetPlayerData();
		}
		// The card's conditions, values and bunnies are the same after a reboot.
		var card = Tiles().Select(t => (t.Condition, t.Value, t.Bunny)).ToArray();
		G.Reboot();
		Assert.Equal(card, Tiles().Select(t => (t.Condition, t.Value, t.Bunny)).ToArray());
		// Tapping a tile opens its popup over bingo; OK and escape lead back to the menu.
		var s = G.Do("click BingoButton", "wait 1", "click Tile0", "wait 1");
		Assert.True(G.Has(s, "BingoUI"), s);
		Assert.True(G.Has(G.Do("click OKButton", "wait 1", "key escape", "wait 2"), "MainMenuUI"));
		// Five hops on seed 3 reach mountain 2, so giving up shows bingo with that tile stamped X,
		// and escape leads on to the game over.
		G.StartRound();
		G.Hops(5);
		G.Die();
		s = G.Do("click GiveUpButton", "wait 5");
		Assert.True(G.Has(s, "BingoUI"), s);
		Assert.Contains(Tiles(), t => t.Condition == BingoCondition.Mountain && t.Value == 2 && t.IsCompleted);
		Assert.Contains("  X\n", s);
		Assert.True(G.Has(G.Do("key escape", "wait 2"), "GameOverUI"));
	}

	/// <summary>
	/// The tiles of the card currently in use.
	/// </summary>
	static BingoTile[] Tiles() => BingoSystemController.instance.CurrentCard.Tiles;

	[Fact]
	public void Job14_PeakBunny_UnlockedAtThePeakSharedAndTheRoundGoesOn()
	{
		G.NewGame();
		// Seed 5; hops up to 16 times until the peak unlocks the Maniac bunny.
		G.StartRound(5);
		for (int i = 0; i < 16 && !G.Data.GetBunnyOwnership(Id.MANIACBUNNY); i++) G.Hop();
		Assert.True(G.Data.GetBunnyOwnership(Id.MANIACBUNNY));
		// Half a second later the peak reward shows the unlocked bunny.
		var s = G.Wait(0.5f);
		Assert.Contains("[PeakRewardUI]\n  Unlocked!\n  Maniac Bunny", s);
		// Share is tried up to 8 times until a PNG appears in the data folder.
		for (int i = 0; i < 8 && Directory.GetFiles(G.Dir, "*.png").Length == 0; i++) G.Do("click ShareButton", "wait 0.5");
		Assert.NotEmpty(Directory.GetFiles(G.Dir, "*.png"));
		// The game is paused while the reward is open; closing it and waiting 6 s returns to play,
		// and the next hop changes the score.
		Assert.Equal(0, Time.timeScale);
		Assert.True(G.Has(G.Do("click CloseButton", "wait 6"), "InGameUI"));
		string score = G.Score;
		G.Hop();
		Assert.NotEqual(score, G.Score);
		// Quit and reboot: the unlock was saved.
		G.Do("quit");
		G.Reboot();
		Assert.True(G.Data.GetBunnyOwnership(Id.MANIACBUNNY));
	}

	[Fact]
	public void Job15_Localization_EnglishHereForcedLanguageShowsChinese()
	{
		G.NewGame();
		// English by default shows Trajectory on the menu.
		Assert.Contains("  Trajectory\n", G.Do());
		// Forcing Chinese takes effect at reboot: the English word is gone and some character lies
		// in U+4E00 to U+9FFF, the CJK Unified Ideographs block.
		DebugOptions.ForceLanguage = true;
		DebugOptions.Language = Language.ChineseSimplified;
		// The finally block puts the static options back so later tests run in English.
		try
		{
			G.Reboot();
			var s = G.Do();
			Assert.DoesNotContain("  Trajectory\n", s);
			Assert.Contains(s, ch => ch >= '\u4e00' && ch <= '\u9fff');
		}
		finally { DebugOptions.ForceLanguage = false; DebugOptions.Language = Language.English; }
	}

	[Fact]
	public void Job16_Settings_AudioKeptCreditsRestoreAndPlayGames()
	{
		G.NewGame();
		G.Do("click CarrotShopButton", "wait 1", "click FreeCarrotsButton", "wait 1", "key escape", "wait 1");
		// Music and sound are turned off in settings.
		G.Do("click SettingsButton", "click MusicButton", "click SoundButton", "key escape", "wait 1");
		G.StartRound();
		// Mute survives a round and a reboot, and settings mark both buttons with X.
		G.GameOver();
		Assert.True(MusicManager.Instance.IsMuted && SfxManager.Instance.IsMuted);
		G.Reboot();
		Assert.True(MusicManager.Instance.IsMuted && SfxManager.Instance.IsMuted);
		var s = G.Do("click SettingsButton");
		Assert.Contains("<MusicButton>\n  X\n  <SoundButton>\n  X\n", s);
		// Credits opens from settings; escape returns, and restoring purchases reports success.
		Assert.True(G.Has(G.Do("click CreditsButton", "wait 1"), "CreditsUI"));
		s = G.Do("key escape", "wait 1", "click RestorePurchasesButton", "wait 1");
		Assert.Contains("Purchases restored!", s);
		// Sign in to Play Games; achievements and leaderboards only write to the log, and signing
		// out returns to settings.
		s = G.Do("click OKButton", "click GooglePlayGamesButton", "wait 3");
		Assert.True(G.Has(s, "GooglePlayGamesUI") && GooglePlayGamesManager.Instance.IsSignedIn, s);
		Assert.Contains("[PlayGames] achievements", G.Log("click AchievementsButton"));
		Assert.Contains("[PlayGames] best scores", G.Log("click LeaderboardsButton"));
		s = G.Do("click SignOutButton", "wait 1");
		Assert.False(GooglePlayGamesManager.Instance.IsSignedIn);
		Assert.True(G.Has(s, "SettingsUI"), s);
	}

	[Fact]
	public void Job17_AchievementsAndLeaderboard_ReportedWhileSignedIn()
	{
		G.NewGame();
		// 99 hops are saved, so this round's hops pass 100; the 100 carrots buy the trajectory
		// boost.
		G.Data.TotalNumHops = 99;
		G.Data.Carrots = 100;
		Random.InitState(3);
		GameManager.Instance.InitializeWorld();
		G.Do("click TrajectoryBoost", "click BuyButton", "click PlayButton", "wait 1");
		G.Hops(3);
		G.GameOver();
		// The log is captured from Home through signing in and opening both lists; it must name
		// the hops and trajectory achievements and the leaderboard.
		var log = G.Log("click HomeButton", "wait 2", "click SettingsButton", "wait 1", "click GooglePlayGamesButton", "wait 3", "click AchievementsButton", "click LeaderboardsButton");
		Assert.Contains("GPGS_ACHIEVEMENT_ID_HOPS_100", log);
		Assert.Contains("GPGS_ACHIEVEMENT_ID_USE_TRAJECTORY", log);
		Assert.Contains("YOUR_LEADERBOARD_ID", log);
	}

	[Fact]
	public void Job18_ResetAndQuit_DefaultBunnyNewCardHighscoreZeroAndQuit()
	{
		G.NewGame();
		// Own and wear the Poo bunny and set highscore 42, then reset progress: back to the
		// default bunny with a new card object.
		G.Data.SetBunnyOwnership(Id.POOBUNNY, true);
		BunniesManager.Instance.ActivateBunny(Id.POOBUNNY);
		G.Data.Highscore = 42;
		var card = BingoSystemController.instance.CurrentCard;
		var s = G.Do("click SettingsButton", "click ResetProgressButton", "wait 2");
		Assert.True(G.Has(s, "MainMenuUI"), s);
		Assert.Equal(Id.FATBUNNY, BunniesManager.Instance.ActiveBunnyId);
		Assert.NotSame(card, BingoSystemController.instance.CurrentCard);
		// Reset the highscore from the testing panel; escape on the menu asks to quit and Yes sets
		// GameHost.Quit, and the reboot shows the highscore 0 was saved.
		G.Do("click TestingButton", "click ResetHighscoreButton", "key escape", "wait 1", "click YesButton");
		Assert.True(GameHost.Quit);
		G.Reboot();
		Assert.Equal(0, G.Data.Highscore);
	}

	[Theory]
	[InlineData("", "MainMenuUI", "Quit the game?")]
	[InlineData("click BunniesButton", "MainMenuUI", "Bingo")]
	[InlineData("click CarrotShopButton", "MainMenuUI", "Bingo")]
	[InlineData("click SettingsButton", "MainMenuUI", "Bingo")]
	[InlineData("click BingoButton", "MainMenuUI", "Bingo")]
	[InlineData("click SettingsButton;click CreditsButton", "SettingsUI", "Credits")]
	[InlineData("click SettingsButton;click GooglePlayGamesButton", "SettingsUI", "Credits")]
	[InlineData("click TrajectoryBoost", "MainMenuUI", "Bingo")]
	[InlineData("first run", "TutorialUI", "Hold and release to hop")]
	[InlineData("game over", "MainMenuUI", "Bingo")]
	public void Job19_BackKey_DoesWhatTheScreenSays(string open, string screen, string text)
	{
		// Only "first run" keeps the tutorial undone; other cases open their screen by splitting
		// the commands on ';' and waiting 1 s.
		G.NewGame(open != "first run");
		if (open == "game over")
		{
			G.StartRound();
			G.GameOver();
		}
		else if (open != "first run") G.Do(open.Split(';').Append("wait 1").ToArray());
		// Escape must lead to the expected section holding the text; "Quit" may appear only for
		// the quit prompt, and exactly one '[' means a single section is shown.
		var s = G.Do("key escape", "wait 2");
		Assert.True(G.Has(s, screen) && s.Contains(text) && (text == "Quit the game?" || !s.Contains("Quit")), s);
		Assert.Equal(1, s.Count(c => c == '['));
	}

	[Fact]
	public void Job20_TestingPanel_ToggleShowsItAndIsKept()
	{
		G.NewGame();
		// Searched with inactive objects included; the Testing button shows the panel, and after a
		// reboot it is still shown when settings open, so the state was kept.
		var panel = Engine.SceneRoots().SelectMany(r => r.GetComponentsInChildren<TestingParameters>(true)).First().TestingUIPanel;
		Assert.False(panel.activeSelf);
		G.Do("click TestingButton");
		Assert.True(panel.activeSelf);
		G.Reboot();
		G.Do("click SettingsButton");
		Assert.True(Engine.SceneRoots().SelectMany(r => r.GetComponentsInChildren<TestingParameters>(true)).First().TestingUIPanel.activeSelf);
	}

	[Fact]
	public void Job21_LogViewer_StartedInThisDebugBuild()
	{
		G.NewGame();
		// The log viewer is on from the start; after a round and Home there is still exactly one
		// root of it.
		Assert.True(UnityLogsViewerManager.Instance.reporter.activeSelf);
		G.StartRound();
		G.GameOver();
		G.Do("click HomeButton", "wait 1");
		Assert.Single(Engine.SceneRoots(), g => g.name == nameof(UnityLogsViewerManager));
	}
}
