// Stand-in for the Unity player (host/): the main scene's UI, built in code (a Unity scene file can't be read here): a Canvas with UIManager,
// every screen it references and the texts, buttons, popups and animation events the UI scripts use.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using E = LocalizableElementId;
using Rar = ShopBunnyController.BunnyRarity;

public static class UIScene
{
	// The events of a screen's clips, "trigger:method:seconds": shown screens take input, hidden ones disable themselves.
	const string Ui = "Show:EnableInput:.3 ShowSlide:EnableInput:.3 Hide:Disable:.3 HideSlide:Disable:.3";

	static UIManager um;
	static Transform root;

	static GameObject Go(string name, Transform p, bool on = true)
	{
		var g = new GameObject(name, typeof(RectTransform));
		g.transform.SetParent(p, false);
		g.SetActive(on);
		return g;
	}

	static RectTransform R(string name, Transform p, bool on = true) => (RectTransform)Go(name, p, on).transform;
	static T C<T>(string name, Transform p, bool on = true) where T : Component => Go(name, p, on).AddComponent<T>();

	static Text T(string name, Transform p, string s = "")
	{
		var t = C<Text>(name, p);
		t.text = s;
		return t;
	}

	// A text the localization fills in from the languages resource.
	static Text L(Transform p, E id)
	{
		var t = T(id.ToString(), p);
		MainScene.Set(t.gameObject.AddComponent<LocalizableUIElement>(), "localizableElementId", id);
		return t;
	}

	static Button B(string name, Transform p, UnityAction click, E? label = null, bool on = true)
	{
		var b = C<Button>(name, p, on);
		if (click != null) b.onClick.AddListener(click);
		if (label != null) L(b.transform, label.Value);
		return b;
	}

	// A popup: inactive until shown, with its localized texts.
	static RectTransform P(Transform p, string name, params E[] texts)
	{
		var r = R(name, p, false);
		foreach (var id in texts) L(r, id);
		return r;
	}

	static Animator A(GameObject g, string events = "")
	{
		var a = g.AddComponent<Animator>();
		a.updateMode = AnimatorUpdateMode.UnscaledTime;
		foreach (var e in events.Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			var p = e.Split(':');
			a.AddEvent(p[0], p[1], float.Parse(p[2], CultureInfo.InvariantCulture));
		}
		return a;
	}

	// A screen, inactive until shown, named after its class without "Controller", with its animator.
	static T S<T>(string events = Ui) where T : MonoBehaviour
	{
		var g = Go(typeof(T).Name.Replace("Controller", ""), root, false);
		var a = A(g, events);
		var c = g.AddComponent<T>();
		typeof(T).GetField("animator")?.SetValue(c, a);
		return c;
	}

	// A price with a buy button and the ad button with its disabled twin (boost and gift popups).
	static void Offer(Transform p, string price, UnityAction buy, E buyLabel, UnityAction ad, out GameObject adButton, out GameObject noAd)
	{
		if (price != null) T("Price", p, price);
		B("BuyButton", p, buy, buyLabel);
		adButton = B("VideoAdButton", p, ad, E.WatchAd).gameObject;
		noAd = Go("DisabledVideoAdButton", p, false);
	}

	public static void Build()
	{
		var canvas = new GameObject("Canvas", typeof(RectTransform));
		canvas.AddComponent<Canvas>();
		um = C<UIManager>("UIManager", canvas.transform);
		var uc = C<UIContainer>("UIContainer", canvas.transform);
		uc.rectTransform = (RectTransform)uc.transform;
		root = uc.transform;
		MainMenu();
		Bunnies();
		CarrotShop();
		InGame();
		Tutorial();
		GameOver();
		Bingo();
		PeakReward();
		Settings();
		HowToPlay();
		var tm = C<TimerUIController>("TimerUI", root, false);
		um.timerUI = tm;
		tm.trialTimerBox = tm.gameObject;
		// The box opens the trial bunny's buy popup, from the menu or from a round.
		tm.gameObject.AddComponent<Button>().onClick.AddListener(um.gameOverUI.OnBuyTrialBunnyClick);
		var t = tm.transform;
		tm.timerText = T("TimerText", t);
		tm.carrotIcon = Go("CarrotIcon", t);
		tm.carrotPriceText = T("CarrotPriceText", t);
		tm.premiumPriceText = T("PremiumPriceText", t);
	}

	static void MainMenu()
	{
		var m = S<MainMenuUIController>(Ui + " HidePopup:DisablePopups:.25");
		um.mainMenuUI = m;
		var t = m.transform;
		var gm = MainScene.Find<GameManager>();
		um.parentTitleImage = Go("Title", t);
		m.carrotsText = T("CarrotsText", t);
		m.carrotIcon = A(Go("CarrotIcon", t));
		um.playButton = B("PlayButton", t, () => GameManager.Instance.Play(false)).gameObject;

		var pc = R("MainMenuPopups", t, false);
		m.mainMenuPopups = pc;
		var tp = P(pc, "TrajectoryPopup", E.Trajectory, E.PreviewYourJump).gameObject.AddComponent<TrajectoryPopupController>();
		Offer(tp.transform, gm.TRAJECTORY_PRICE.ToString(), m.OnBuyTrajectoryWithCarrots, E.Buy, m.OnWatchAdForTrajectory, out tp.videoAdButton, out tp.disabledVideoAdButton);
		m.trajectoryPopup = tp;
		var hp = P(pc, "HeadstartPopup", E.HeadStart).gameObject.AddComponent<HeadstartPopupController>();
		Offer(hp.transform, gm.HEADSTART_PRICE.ToString(), m.OnBuyHeadstartWithCarrots, E.Buy, m.OnWatchAdForHeadstart, out hp.videoAdButton, out hp.disabledVideoAdButton);
		m.headstartPopup = hp;
		m.getCarrotsPopup = P(pc, "GetCarrotsPopup", E.NotEnoughCarrots);
		B("GetCarrotsButton", m.getCarrotsPopup, () => um.ShowCarrotShopUI(true), E.GetCarrots);
		m.powerupAlreadyActivatedPopup = P(pc, "PowerupAlreadyActivatedPopup", E.PowerUpAlreadyActivated);
		B("OKButton", m.powerupAlreadyActivatedPopup, m.HidePopup, E.OK);
		var gp = P(pc, "GiftPopup").gameObject.AddComponent<GiftPopupController>();
		MainScene.Set(m, "giftPopupTitle", T("Title", gp.transform));
		gp.giftBox = A(Go("GiftBox", gp.transform));
		gp.doubledIndicator = A(Go("DoubledIndicator", gp.transform, false));
		Offer(gp.transform, null, m.OnGiftConfirm, E.OK, m.OnWatchAdForGift, out gp.videoAdButton, out gp.disabledVideoAdButton);
		m.giftPopup = gp;
		var ex = P(pc, "ExitGamePopup", E.QuitTheGame);
		B("YesButton", ex, () => GameManager.Instance.QuitGame(), E.OK);
		B("NoButton", ex, m.HidePopup);
		m.exitGamePopup = ex.gameObject;
		m.popups = new[] { tp.transform, hp.transform, m.getCarrotsPopup, m.powerupAlreadyActivatedPopup, gp.transform, ex }.Cast<RectTransform>().ToArray();
		B("CloseButton", pc, m.HidePopup);

		m.trajectoryBoost = B("TrajectoryBoost", t, () => m.ShowPopup(tp.gameObject), E.Trajectory).gameObject;
		m.headstartBoost = B("HeadstartBoost", t, () => m.ShowPopup(hp.gameObject), E.HeadStart).gameObject;
		A(m.trajectoryBoost);
		A(m.headstartBoost);
		m.bunniesIcon = A(B("BunniesButton", t, () => um.ShowBunniesUI(true)).gameObject);
		m.gachaponIcon = A(B("GachaponButton", t, m.OnGachaponClick, E.Gachapon).gameObject);
		B("BingoButton", t, () => um.ShowBingoUI(true), E.Bingo);
		B("CarrotShopButton", t, () => um.ShowCarrotShopUI(true));
		B("SettingsButton", t, () => um.ShowSettingsUI(true));

		var gift = C<GiftManager>("GiftManager", t);
		gift.giftButton = C<Button>("GiftButton", gift.transform);
		gift.giftButton.onClick.AddListener(() => m.OnGiftButtonClick(gp.gameObject));
		gift.readyIcon = A(Go("ReadyIcon", gift.transform));
		gift.disabledIcon = Go("DisabledIcon", gift.transform);
		gift.timer = Go("Timer", gift.transform);
		L(gift.timer.transform, E.ComeBackIn);
		gift.timerText = T("TimerText", gift.timer.transform);

		var testing = C<TestingParameters>("TestingParameters", t);
		B("TestingButton", t, testing.ToggleTestingUI);
		testing.TestingUIPanel = Go("TestingUIPanel", testing.transform, false);
		foreach (var f in typeof(TestingParameters).GetFields().Where(f => f.FieldType == typeof(InputField)))
		{
			var i = C<InputField>(f.Name, testing.TestingUIPanel.transform);
			T("Label", i.transform, f.Name.Replace("Field", ""));
			f.SetValue(testing, i);
		}
		B("ResetHighscoreButton", testing.TestingUIPanel.transform, () => GameManager.Instance.ResetHighscore());
		pc.SetAsLastSibling();
	}

	static void Bunnies()
	{
		var b = S<BunniesUIController>("Show:EnableInput:.3 HidePopup:DisablePopups:.25");
		um.bunniesUI = b;
		// Its Hide slides it away but leaves it active: Show collects the shop cards before activating it.
		b.gameObject.SetActive(true);
		var t = b.transform;
		b.carrotsText = T("CarrotsText", t);
		b.carrotIcon = A(Go("CarrotIcon", t));
		B("BackButton", t, b.OnBackClick);
		var tabs = new[] { E.ShopBunnies, E.Gachapon, E.MountainBunnies, E.BingoBunnies };
		b.tabs_Disabled = tabs.Select((id, i) => B("Tab" + i, t, () => b.ShowPanel(i), id)).ToArray();
		b.tabs_Enabled = tabs.Select((id, i) => R("TabOn" + i, t, i == 0)).ToArray();
		var p = b.panels = tabs.Select((id, i) => R(id + "Panel", t, i == 0)).ToArray();
		p[3].gameObject.AddComponent<ScrollRect>();
		// The shop cards stay active on every tab: the gachapon draws from them, the game over prices the trial bunny.
		var shop = Go("ShopBunnies", t).transform;
		b.epicBunniesParent = L(shop, E.EpicBunnies).transform;
		b.rareBunniesParent = L(shop, E.RareBunnies).transform;
		b.commonBunniesParent = L(shop, E.CommonBunnies).transform;
		b.mountainBunniesParent = L(p[2], E.MountainSeparator).transform;
		b.bingoBunniesParent = L(p[3], E.BingoSeparator).transform;
		b.BunnyRarities = new[] { (Rar.COMMON, 60), (Rar.RARE, 30), (Rar.EPIC, 10) }.Select(x => new BunnyRarity { ID = x.Item1, ProbabilityPercent = x.Item2 }).ToArray();

		var g = C<GachaponController>("Gachapon", p[1]);
		b.gachapon = g;
		g.containerUI = b.gameObject;
		g.backgroundStar = C<Image>("BackgroundStar", g.transform);
		var d = g.dispenser = C<GachaDispenserController>("GachaDispenser", g.transform);
		d.gachapon = g;
		d.animator = A(d.gameObject, "Animate:BlockInput:.1 Animate:DropBall:1.5");
		var ball = g.ball = C<GachaBallController>("GachaBall", d.transform);
		ball.gachapon = g;
		ball.animator = A(ball.gameObject, "Animate:SwitchSortingOrder:.5 Animate:HideGachapon:1 Animate:OnAnimationComplete:2");
		ball.bunny = C<Image>("Bunny", ball.transform);
		ball.rims = Enumerable.Range(0, 3).Select(i => Go("Rim" + i, ball.transform)).ToArray();
		ball.bottoms = Enumerable.Range(0, 3).Select(i => Go("Bottom" + i, ball.transform)).ToArray();
		var gp = b.gachaponPopup = P(p[1], "GachaponPopup", E.GachaponSeparator);
		T("Price", gp, "2000");
		B("PlayButton", gp, b.OnGachaponButtonClick, E.GetABunny);
		b.gachaponVideoAdButton = B("VideoAdButton", gp, b.OnWatchGachaponVideoClick, E.WatchAd);
		b.gachaponDisabledVideoAdButton = B("DisabledVideoAdButton", gp, null, null, false);

		var nb = b.newBunnyAnimation = C<NewShopBunnyAnimationController>("NewBunnyAnimation", t, false);
		nb.animator = A(nb.gameObject);
		L(nb.transform, E.CongratsYouGot);
		nb.bunnyImage = C<Image>("BunnyImage", nb.transform);
		nb.bunnyNameText = T("BunnyNameText", nb.transform);
		nb.carrotRefund = P(nb.transform, "CarrotRefund", E.YouAlreadyOwnThisBunny, E.HereIs).gameObject;
		T("Carrots", nb.carrotRefund.transform, "1000");
		L(nb.carrotRefund.transform, E.CarrotsBack);
		nb.tryButton = B("TryButton", nb.transform, b.OnGachaponTryClick, E.Try).gameObject;
		B("OKButton", nb.transform, nb.Hide, E.OK);

		var pc = b.shopPopupsContainer = R("Popups", t, false);
		var sp = b.shopBunnyPopup = P(pc, "ShopBunnyPopup");
		b.shopBunnyPopupText = T("Text", sp);
		b.shopBunnyPopupPrice = T("Price", sp);
		// Buying the trial bunny ends its trial; leaving the popup without buying ends a round it was opened from.
		B("BuyButton", sp, b.OnBuyBunnyClick, E.Buy).onClick.AddListener(b.TrialBunnyPurchaseComplete);
		b.getCarrotsPopup = P(pc, "GetCarrotsPopup", E.NotEnoughCarrots);
		B("GetCarrotsButton", b.getCarrotsPopup, b.OnGetCarrotsClick, E.GetCarrots);
		var mp = b.mountainBunnyPopup = P(pc, "MountainBunnyPopup");
		MainScene.Set(b, "unlockAtMountainText", T("UnlockAtMountainText", mp));
		MainScene.Set(b, "mountainNumberText", T("MountainNumberText", mp));
		b.bingoBunnyPopup = P(pc, "BingoBunnyPopup", E.UnlockByBingo);
		b.mountainBunnyPopupNumber = T("Number", b.bingoBunnyPopup);
		b.noInternetPopup = P(pc, "NoInternetPopup", E.NoInternetConnection);
		b.sharePopup = P(pc, "SharePopup");
		b.popups = new[] { sp, b.getCarrotsPopup, mp, b.bingoBunnyPopup, b.noInternetPopup, b.sharePopup };
		B("CloseButton", pc, b.HidePopup).onClick.AddListener(b.BunnyTrialEnd);
	}

	static void CarrotShop()
	{
		var s = S<CarrotShopUIController>();
		um.carrotShopUI = s;
		var t = s.transform;
		L(t, E.CarrotStore);
		s.carrotsText = T("CarrotsText", t);
		s.carrotIcon = A(Go("CarrotIcon", t));
		B("FreeCarrotsButton", t, s.OnWatchVideoAdClick, E.WatchAd);
		s.videoAdDisabledButton = Go("VideoAdDisabledButton", t, false);
		CarrotPacks(t);
		s.noInternetPopup = P(t, "NoInternetPopup", E.NoInternetConnection);
		B("BackButton", t, s.OnBackClick);
	}

	// The carrot packs: Unity IAP's codeless buttons, with the product ids MonetizationManager knows, answered to GameManager.
	static void CarrotPacks(Transform p)
	{
		foreach (var (id, n) in new[] { (E.CarrotPack1Price, "1000"), (E.CarrotPack2Price, "10000"), (E.CarrotPack3Price, "100000") })
		{
			var b = B(id.ToString().Replace("Price", ""), p, null, id);
			T("Carrots", b.transform, n);
			var iap = b.gameObject.AddComponent<IAPButton>();
			iap.productId = PublisherManager.Instance.BundleID + "." + b.name.ToLowerInvariant();
			iap.onPurchaseComplete.AddListener(x => GameManager.Instance.FullfillPurchase(x));
			iap.onPurchaseFailed.AddListener((x, why) => GameManager.Instance.HandleFailedPurchase(x, why));
		}
	}

	static void InGame()
	{
		var g = S<InGameUIController>();
		um.inGameUI = g;
		var t = g.transform;
		g.scoreText = T("ScoreText", t, "0");
		g.multiplierText = T("MultiplierText", t, "x 1");
		g.carrotsText = T("CarrotsText", t);
		g.carrotIcon = A(Go("CarrotIcon", t));
		var meter = C<MeterController>("Meter", t);
		foreach (var (f, y) in new[] { ("lowerDotRectTransform", -300), ("upperDotRectTransform", 300), ("bunnyRectTransform", -300) })
		{
			var r = R(f.Replace("RectTransform", ""), meter.transform);
			r.localPosition = new Vector3(0, y, 0);
			MainScene.Set(meter, f, r);
		}
		var cp = P(t, "ContinuePopup", E.Continue);
		g.continuePopup = cp.gameObject;
		g.continuePriceText = T("ContinuePriceText", cp);
		B("ContinueButton", cp, g.OnContinueWithCarrotsClick);
		g.videoAdButton = B("VideoAdButton", cp, g.OnWatchAdToContinueClick, E.WatchAd).gameObject;
		g.disabledVideoAdButton = Go("DisabledVideoAdButton", cp, false);
		B("GiveUpButton", cp, g.OnGiveUpClick);
		g.getCarrotsPopup = P(t, "GetCarrotsPopup", E.NotEnoughCarrots).gameObject;
		CarrotPacks(g.getCarrotsPopup.transform);
		B("BackButton", g.getCarrotsPopup.transform, g.OnBackClick);
		g.firstDeathPopup = P(t, "FirstDeathPopup", E.DontHitTheSlopes).gameObject;
	}

	static void Tutorial()
	{
		var u = S<TutorialUIController>();
		um.tutorialUI = u;
		L(u.transform, E.HoldAndRelease);
		u.graphics = new[] { C<Image>("Hand", u.transform) };
	}

	static void GameOver()
	{
		var g = S<GameOverUIController>();
		um.gameOverUI = g;
		var t = g.transform;
		L(t, E.GameOver);
		L(t, E.Score);
		g.scoreText = T("ScoreText", t);
		g.carrotsText = T("CarrotsText", t);
		g.carrotsIcon = Go("CarrotsIcon", t);
		g.doubleCarrotsIcon = Go("DoubleCarrotsIcon", t);
		L(t, E.HighScore);
		g.highscoreText = T("HighscoreText", t);
		g.newHighscoreImage = C<Image>("NewHighscoreImage", t);
		A(g.newHighscoreImage.gameObject);
		L(g.newHighscoreImage.transform, E.NewHighScore);
		g.doubleCarrotsPanel = P(t, "DoubleCarrotsPanel", E.DoubleYourCarrots).gameObject;
		var v = R("VideoAdPanel", g.doubleCarrotsPanel.transform);
		g.videoAdPanel = v.gameObject;
		g.videoAdButton = B("VideoAdButton", v, g.OnWatchAdForDoubleCarrots, E.WatchAd).gameObject;
		g.disabledVideoAdButton = Go("DisabledVideoAdButton", v, false);
		var tp = P(t, "TrialBunnyPanel");
		g.trialBunnyPanel = tp.gameObject;
		g.tryTrialBunnyText = L(tp, E.TryABunny);
		g.buyTrialBunnyText = L(tp, E.BuyThisBunny);
		g.bunnySprite = C<Image>("BunnySprite", tp);
		g.bunnyText = T("BunnyText", tp);
		g.carrotIcon = Go("CarrotIcon", tp);
		g.carrotPriceText = T("CarrotPriceText", tp);
		g.premiumPriceText = T("PremiumPriceText", tp);
		g.tryButton = B("TryButton", tp, g.OnTrialBunnyClick, E.Try).gameObject;
		g.buyButton = B("BuyButton", tp, g.OnBuyTrialBunnyClick, E.Buy).gameObject;
		B("BingoButton", t, g.OnBingoButtonClicked, E.CheckBingo);
		B("HomeButton", t, g.OnBackClick);
	}

	static void Bingo()
	{
		var g = S<BingoUIController>(Ui + " HidePopup:DisablePopUp:.25 Stamp:OnStampCameIntoContactWithTile:.3 PlayRewardAnimation:OnOldBingoCardHidden:.5 PlayRewardAnimation:OnRewardShown:1.5 PlayRewardAnimation:OnOldRewardHidden:2 PlayRewardAnimation:OnNewBingoCardShown:2.25");
		um.bingoUI = g;
		var t = g.transform;
		L(t, E.Bingo);
		var tiles = Go("TilesPanel", t);
		MainScene.Set(g, "tilesPanel", tiles);
		g.tiles = Enumerable.Range(0, 9).Select(i =>
		{
			var tile = B("Tile" + i, tiles.transform, () => g.ShowPopUp(i)).transform;
			tile.localPosition = new Vector3(i % 3 * 200 - 200, 200 - i / 3 * 200, 0);
			Go("Content", tile);
			// the stamp's ring (a mark stands for its image)
			T("Mark", Go("StampRing", tile, false).transform, "X");
			T("Mark", Go("StampRingAnimation", tile, false).transform, "X");
			return tile.gameObject;
		}).ToArray();
		g.anyLowerTile = (RectTransform)g.tiles[7].transform;
		g.stampParent = Go("Stamp", tiles.transform);
		g.stampParent.transform.localPosition = new Vector3(0, -100, 0);
		foreach (var f in typeof(BingoUIController).GetFields().Where(f => f.Name.StartsWith("Bingo")))
		{
			var tile = Engine.NewPrefab(f.Name);
			tile.AddComponent<BingoUITileSetter>();
			f.SetValue(g, tile);
		}
		var rp = Go("RewardPanel", t, false);
		MainScene.Set(g, "rewardPanel", rp);
		var clip = g.gameObject.AddComponent<RewardClip>();
		clip.rewardPanel = rp;
		clip.tilesPanel = tiles;
		L(rp.transform, E.CongratsYouGot);
		g.rewardImage = C<Image>("RewardImage", rp.transform);
		g.lowerRewardBanner = T("LowerRewardBanner", rp.transform);
		var hp = P(t, "HourglassPanel", E.ComeBackIn);
		MainScene.Set(g, "hourglassPanel", hp.gameObject);
		MainScene.Set(g, "countdownText", T("CountdownText", hp));
		var pp = P(t, "PopUp");
		MainScene.Set(g, "popUpParent", pp.gameObject);
		MainScene.Set(g, "popUpText", T("PopUpText", pp));
		B("OKButton", pp, g.HidePopup, E.OK);
		g.backButton = B("BackButton", t, g.OnBackClick, null, false).gameObject;
	}

	static void PeakReward()
	{
		var p = S<PeakRewardUIController>(Ui + " Show:ShowShareButton:1 HideSharePopup:OnSharePopupHidden:.3");
		um.peakRewardUI = p;
		var t = p.transform;
		L(t, E.Unlocked);
		p.bunnyNameText = T("BunnyNameText", t);
		MainScene.Set(p, "shareButton", B("ShareButton", t, p.OnShareButtonClick));
		MainScene.Set(p, "screenshotOverlay", Go("ScreenshotOverlay", t, false));
		var sp = P(t, "ScreenshotPopup");
		MainScene.Set(p, "screenshotPopup", sp.gameObject);
		MainScene.Set(p, "screenshotImage", C<Image>("ScreenshotImage", sp));
		B("CloseButton", sp, p.HideSharePopup);
	}

	static void Settings()
	{
		var s = S<SettingsUIController>();
		um.settingsUI = s;
		var t = s.transform;
		s.musicOffIcon = Go("MusicOffIcon", B("MusicButton", t, s.OnMusicClick).transform);
		s.soundOffIcon = Go("SoundOffIcon", B("SoundButton", t, s.OnSoundClick).transform);
		// the off icons (a mark stands for its image)
		T("Mark", s.musicOffIcon.transform, "X");
		T("Mark", s.soundOffIcon.transform, "X");
		B("CreditsButton", t, s.OnCreditsClick, E.Credits);
		B("GooglePlayGamesButton", t, s.OnGooglePlayGamesClick);
		B("RestorePurchasesButton", t, s.OnRestorePurchasesClick, E.RestorePurchases);
		B("ResetProgressButton", t, () => GameManager.Instance.OnResetPlayerData(), E.ResetProgress);
		s.restorePurchasesPopup = P(t, "RestorePurchasesPopup", E.RestoreSuccessful).gameObject;
		B("OKButton", s.restorePurchasesPopup.transform, s.HidePopup, E.OK);
		B("BackButton", t, s.OnBackClick);

		var c = S<CreditsUIController>();
		um.creditsUI = c;
		foreach (var id in new[] { E.Credits, E.Developed, E.By, E.Programming, E.Art, E.Audio, E.ThanksTo }) L(c.transform, id);
		B("BackButton", c.transform, c.OnBackClick);

		var g = S<GooglePlayGamesUIController>();
		um.googlePlayGamesUI = g;
		g.signingInUI = P(g.transform, "SigningInUI", E.SigningIn);
		B("AchievementsButton", g.transform, g.OnAchievementsClick);
		B("LeaderboardsButton", g.transform, g.OnLeaderboardsClick);
		B("SignOutButton", g.transform, g.OnSignOutClick, E.SignOut);
		B("BackButton", g.transform, g.OnBackClick);
	}

	static void HowToPlay()
	{
		var h = S<HowToPlayUIController>();
		um.howToPlayUI = h;
		var t = h.transform;
		L(t, E.HowToPlay);
		h.imageOne = L(t, E.HoldAndRelease).gameObject;
		h.imageTwo = L(t, E.DontHitTheSlopes).gameObject;
		B("PreviousButton", h.imageTwo.transform, h.OnPreviousClick);
		h.nextButton = (RectTransform)B("NextButton", t, h.OnNextClick, E.Next).transform;
		h.okButton = (RectTransform)B("OKButton", t, h.OnOkClick, E.OK).transform;
	}
}

// The reward clip's keyframes at its OnOldRewardHidden event: the old reward hides and the new card shows.
public class RewardClip : MonoBehaviour
{
	public GameObject rewardPanel, tilesPanel;

	void OnOldRewardHidden()
	{
		rewardPanel.SetActive(false);
		tilesPanel.SetActive(true);
	}
}
