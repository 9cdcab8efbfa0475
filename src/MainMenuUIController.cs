/*
 * Drives the main menu screen. Each time the screen is shown it refreshes the carrot balance, the
 * boost icons, the promotion groups and the branding titles. Every popup opens inside one
 * container, and the screen's animator plays the show and hide motion. It also handles carrot
 * purchases, rewarded-ad rewards and gift claims. Show registers the screen with UIManager as the
 * active UI and ShowSlide does not; both run PrepareToShow before firing their trigger.
 * isPopupActive is set by ShowPopup and cleared by HidePopup and DisablePopups, which lets the
 * back button choose between closing a popup and asking to exit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUIController : MonoBehaviour, IUIController
{
	/// <summary>
	/// Assigned in Awake; if more than one instance wakes, the last one wins.
	/// </summary>
	public static MainMenuUIController Instance;

	[Header("References")]
	public Animator animator;

	public RectTransform inputBlocker;

	public Text carrotsText;

	public Animator carrotIcon;

	public RectTransform mainMenuPopups;

	/// <summary>
	/// ShowPopup and DisablePopups deactivate every entry here before anything is opened.
	/// </summary>
	public RectTransform[] popups;

	public TrajectoryPopupController trajectoryPopup;

	public HeadstartPopupController headstartPopup;

	public EasterPopupController easterPopup;

	public ChildrensDayPopupController childrensDayPopup;

	public TaoTaoBearsPopupController taotaoPopup;

	public WorldCupPopupController worldCupPopup;

	public TeachersDayPopupController teachersDayPopup;

	public HalloweenPopupController halloweenPopup;

	public ChristmasPopupController christmasPopup;

	public ChineseNewYear2019PopupController chineseNewYear2019Popup;

	public RectTransform getCarrotsPopup;

	public RectTransform powerupAlreadyActivatedPopup;

	public GiftPopupController giftPopup;

	public GameObject exitGamePopup;

	public GameObject trajectoryBoost;

	public GameObject headstartBoost;

	public Animator gachaponIcon;

	public Animator bunniesIcon;

	public GameObject rewardsButton;

	public GameObject easterPromoButton;

	public GameObject childrensDayPromoButton;

	public GameObject taotaoPromoButton;

	public GameObject worldCupPromoButton;

	public GameObject teachersDayPromoButton;

	public GameObject HalloweenPromoButton;

	public GameObject ChristmasPromoButton;

	public GameObject ChineseNewYear2019PromoButton;

	public GameObject[] noPromoElements;

	public GameObject[] chineseNewYearElements;

	public GameObject[] easterElements;

	public GameObject[] childrensDayElements;

	public GameObject[] taotaoElements;

	public GameObject[] worldCupElements;

	public GameObject[] teachersDayElements;

	public GameObject[] halloweenElements;

	public GameObject[] christmasElements;

	public GameObject[] chineseNewYear2019Elements;

	public GameObject[] fatBunnyTitles;

	public GameObject[] kawaiiBunnyTitles;

	[SerializeField]
	private Text giftPopupTitle;

	/// <summary>
	/// True from ShowPopup until HidePopup or DisablePopups; OnBackClick branches on it.
	/// </summary>
	private bool isPopupActive;

	/// <summary>
	/// Hide and OnBuyBundleBunniesWithCarrots use this to compare screens by GameObject name, so
	/// two screens whose objects share a name count as the same screen.
	/// </summary>
	[HideInInspector]
	public string Name
	{
		get
		{
			return base.gameObject.name;
		}
	}

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		Localize();
	}

	private void Localize()
	{
		// Each underscore in the localized carrot-count text becomes "100", the amount
		// OnGiftConfirm grants, and the localized exclamation mark is appended.
		giftPopupTitle.text = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.NumCarrots).Replace("_", "100") + LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.ExclamationMark);
	}

	public void Show()
	{
		// Only Show claims the active-UI slot; ShowSlide leaves it untouched.
		UIManager.Instance.ActiveUI = this;
		PrepareToShow();
		animator.SetTrigger("Show");
	}

	public void ShowSlide()
	{
		PrepareToShow();
		animator.SetTrigger("ShowSlide");
	}

	private void PrepareToShow()
	{
		// Activation comes first because ResetTriggers at the end of this method only acts while
		// the object is active in the hierarchy.
		base.gameObject.SetActive(true);
		// Every reopen starts with the popup container and all popups closed and isPopupActive
		// false.
		DisablePopups();
		carrotsText.text = PlayerDataManager.Instance.Carrots.ToString();
		trajectoryBoost.SetActive(PlayerDataManager.Instance.UnlockedTrajectoryBoost);
		headstartBoost.SetActive(PlayerDataManager.Instance.UnlockedHeadstartBoost);
		// The trajectory icon animates only when it is unlocked and exactly one round has been
		// played; with RoundsPlayed at 2 it stays still even if unlocked.
		trajectoryBoost.GetComponent<Animator>().enabled = (PlayerDataManager.Instance.UnlockedTrajectoryBoost && PlayerDataManager.Instance.RoundsPlayed == 1);
		headstartBoost.GetComponent<Animator>().enabled = PlayerDataManager.Instance.UnlockedHeadstartBoost;
		// The gachapon icon keeps animating until both flags are set; pressed but never tried
		// still animates.
		if (!PlayerDataManager.Instance.GachaponIconPressed || !PlayerDataManager.Instance.GachaponTried)
		{
			gachaponIcon.SetTrigger("Animate");
		}
		if (PlayerDataManager.Instance.NewBunniesAvailable)
		{
			bunniesIcon.SetTrigger("Animate");
		}
		// Each promotion group follows its own MonetizationManager flag, so if several flags are
		// true, several groups show together.
		foreach (GameObject element in noPromoElements)
		{
			element.SetActive(MonetizationManager.noPromo);
		}
		foreach (GameObject element in chineseNewYearElements)
		{
			element.SetActive(MonetizationManager.isChineseNewYearPromo);
		}
		foreach (GameObject element in easterElements)
		{
			element.SetActive(MonetizationManager.isEasterPromo);
		}
		// This check runs after the group loop, so the button ends up inactive whenever the player
		// owns the bunny, whatever the loop set.
		if (PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.EASTERBUNNY))
		{
			easterPromoButton.SetActive(false);
		}
		foreach (GameObject element in childrensDayElements)
		{
			element.SetActive(MonetizationManager.isChildrensDayPromo);
		}
		// Owning any one of the listed bunnies is enough to hide the button; the checks below
		// follow the same any-owned rule.
		if (PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.BOYBUNNY) || PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.GIRLBUNNY))
		{
			childrensDayPromoButton.SetActive(false);
		}
		foreach (GameObject element in taotaoElements)
		{
			element.SetActive(MonetizationManager.isTaotaoPromo);
		}
		if (PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.STARBEAR) || PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.COWBOYBEAR))
		{
			taotaoPromoButton.SetActive(false);
		}
		// No ownership check follows for the world cup group, and worldCupPromoButton is not set
		// anywhere in this method.
		foreach (GameObject element in worldCupElements)
		{
			element.SetActive(MonetizationManager.isWorldCupPromo);
		}
		foreach (GameObject element in teachersDayElements)
		{
			element.SetActive(MonetizationManager.isTeachersDayPromo);
		}
		if (PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.TEACHERBUNNY) || PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.STUDENTBUNNY) || PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.PROFESSORBUNNY))
		{
			teachersDayPromoButton.SetActive(false);
		}
		foreach (GameObject element in halloweenElements)
		{
			element.SetActive(MonetizationManager.isHalloweenPromo);
		}
		if (PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.ZOMBIEBUNNY) || PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.PUMPKINBUNNY) || PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.VAMPIREBUNNY) || PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.GHOSTBUNNY))
		{
			HalloweenPromoButton.SetActive(false);
		}
		foreach (GameObject element in christmasElements)
		{
			element.SetActive(MonetizationManager.isChristmasPromo);
		}
		if (PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.SANTABUNNY) || PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.REINDEERBUNNY) || PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.GROUCHBUNNY))
		{
			ChristmasPromoButton.SetActive(false);
		}
		foreach (GameObject element in chineseNewYear2019Elements)
		{
			element.SetActive(MonetizationManager.isChineseNewYear2019Promo);
		}
		if (PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.GROOMBUNNY) || PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.BRIDEBUNNY) || PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.FATPIG) || PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.FAIRYBUNNY) || PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.BunnyId.MONKBUNNY))
		{
			ChineseNewYear2019PromoButton.SetActive(false);
		}
		// The two title sets are exact complements: the kawaii branding value shows
		// kawaiiBunnyTitles, and every other value shows fatBunnyTitles.
		foreach (GameObject title in fatBunnyTitles)
		{
			title.SetActive(PublisherManager.Instance.ActiveBranding != PublisherManager.BrandingOptions.DORSALIO_KAWAIIBUNNY);
		}
		foreach (GameObject title in kawaiiBunnyTitles)
		{
			title.SetActive(PublisherManager.Instance.ActiveBranding == PublisherManager.BrandingOptions.DORSALIO_KAWAIIBUNNY);
		}
		ResetTriggers();
	}

	public void Hide(bool immediately = false)
	{
		// The slot is cleared only while it still names this screen, so hiding the menu after
		// another screen has taken over leaves that screen registered.
		if (UIManager.Instance.ActiveUI != null && UIManager.Instance.ActiveUI.Name == Name)
		{
			UIManager.Instance.ActiveUI = null;
		}
		// An inactive screen needs no hiding; immediately skips the animation and deactivates at
		// once.
		if (base.gameObject.activeSelf)
		{
			if (immediately)
			{
				Disable();
				return;
			}
			ResetTriggers();
			animator.SetTrigger("Hide");
		}
	}

	public void HideSlide()
	{
		// Unlike Hide, this leaves UIManager's active UI as it is.
		if (base.gameObject.activeSelf)
		{
			ResetTriggers();
			animator.SetTrigger("HideSlide");
		}
	}

	public void OnBackClick()
	{
		// A second back press while the exit popup is open closes it rather than opening it again.
		if (isPopupActive)
		{
			HidePopup();
		}
		else
		{
			ShowPopup(exitGamePopup);
		}
	}

	public void ShowPopup(GameObject popup)
	{
		// All listed popups are closed first so that only the requested one ends up visible.
		foreach (RectTransform rectTransform in popups)
		{
			rectTransform.gameObject.SetActive(false);
		}
		// Dispatch is by GameObject name, so a renamed popup object still opens but skips its
		// setup call here.
		switch (popup.name)
		{
		case "TrajectoryPopup":
			// With the boost already active, the recursive call opens the already-activated popup
			// instead, and this call returns before its own activation block.
			if (GameManager.Instance.IsTrajectoryActivated)
			{
				HidePopup();
				ShowPopup(powerupAlreadyActivatedPopup.gameObject);
				return;
			}
			trajectoryPopup.Reset();
			break;
		case "HeadstartPopup":
			if (GameManager.Instance.IsHeadStartActivated)
			{
				HidePopup();
				ShowPopup(powerupAlreadyActivatedPopup.gameObject);
				return;
			}
			headstartPopup.Reset();
			break;
		case "EasterPopup":
			easterPopup.Show();
			break;
		case "ChildrensDayPopup":
			childrensDayPopup.Show();
			break;
		case "TaoTaoPopup":
			taotaoPopup.Show();
			break;
		case "WorldCupPopup":
			worldCupPopup.Show();
			break;
		case "TeachersDayPopup":
			teachersDayPopup.Show();
			break;
		case "HalloweenPopup":
			halloweenPopup.Show();
			break;
		case "ChristmasPopup":
			christmasPopup.Show();
			break;
		case "ChineseNewYear2019Popup":
			chineseNewYear2019Popup.Show();
			break;
		}
		// The container is activated along with the popup because DisablePopups deactivates it.
		if (popup != null)
		{
			popup.gameObject.SetActive(true);
			mainMenuPopups.gameObject.SetActive(true);
			ResetTriggers();
			animator.SetTrigger("ShowPopup");
			isPopupActive = true;
		}
	}

	public void HidePopup()
	{
		// Only fires the trigger and clears the flag; the popup objects stay active until
		// DisablePopups or the next ShowPopup deactivates them.
		ResetTriggers();
		animator.SetTrigger("HidePopup");
		isPopupActive = false;
	}

	public void OnBuyTrajectoryWithCarrots()
	{
		// The comparison is strict less-than. With a price of 50, a balance of 50 buys and ends at
		// 0, while 49 swaps this popup for the get-carrots popup without charging.
		if (PlayerDataManager.Instance.Carrots < GameManager.Instance.TRAJECTORY_PRICE)
		{
			HidePopup();
			ShowPopup(getCarrotsPopup.gameObject);
			return;
		}
		// The deduction comes first so that UpdateCarrotsText below shows the new balance.
		PlayerDataManager.Instance.Carrots -= GameManager.Instance.TRAJECTORY_PRICE;
		AnalyticsManager.Instance.CarrotsSpent(GameManager.Instance.TRAJECTORY_PRICE, "trajectory");
		UpdateCarrotsText(true);
		UnlockTrajectoryBoost();
		HidePopup();
	}

	private void UnlockTrajectoryBoost()
	{
		// Disabling the animator leaves the icon at whatever angle the animation reached, so the
		// rotation is reset to upright by hand.
		trajectoryBoost.GetComponent<Animator>().enabled = false;
		trajectoryBoost.transform.localRotation = Quaternion.identity;
		GameManager.Instance.OnTrajectoryBoostPurchased();
	}

	public void OnWatchAdForTrajectory()
	{
		// Audio stays muted until the callback runs, and every result path unmutes first.
		GameManager.Instance.MuteAudioForAds();
		MonetizationManager.Instance.ShowRewardedVideoAd(WatchAdForTrajectory_Callback, MonetizationManager.RewardedAdId.TRAJECTORY);
	}

	public void WatchAdForTrajectory_Callback(MonetizationManager.AdResult result)
	{
		GameManager.Instance.UnMuteAudioForAds();
		// Finished grants the boost and closes the popup. Failed and Skipped swap the ad button
		// for its disabled counterpart and leave the popup open.
		switch (result)
		{
		case MonetizationManager.AdResult.Finished:
			AnalyticsManager.Instance.VideoAdWatched("Trajectory");
			trajectoryPopup.videoAdButton.SetActive(false);
			trajectoryPopup.disabledVideoAdButton.SetActive(false);
			UnlockTrajectoryBoost();
			HidePopup();
			break;
		case MonetizationManager.AdResult.Failed:
			trajectoryPopup.videoAdButton.SetActive(false);
			trajectoryPopup.disabledVideoAdButton.SetActive(true);
			break;
		case MonetizationManager.AdResult.Skipped:
			trajectoryPopup.videoAdButton.SetActive(false);
			trajectoryPopup.disabledVideoAdButton.SetActive(true);
			break;
		}
	}

	public void OnBuyHeadstartWithCarrots()
	{
		// Same price rule and flow as the trajectory purchase, using HEADSTART_PRICE.
		if (PlayerDataManager.Instance.Carrots < GameManager.Instance.HEADSTART_PRICE)
		{
			HidePopup();
			ShowPopup(getCarrotsPopup.gameObject);
			return;
		}
		PlayerDataManager.Instance.Carrots -= GameManager.Instance.HEADSTART_PRICE;
		AnalyticsManager.Instance.CarrotsSpent(GameManager.Instance.HEADSTART_PRICE, "headstart");
		UpdateCarrotsText(true);
		UnlockHeadstart();
		HidePopup();
	}

	private void UnlockHeadstart()
	{
		headstartBoost.GetComponent<Animator>().enabled = false;
		headstartBoost.transform.localRotation = Quaternion.identity;
		GameManager.Instance.OnHeadStartBoostPurchased();
	}

	public void OnWatchAdForHeadstart()
	{
		GameManager.Instance.MuteAudioForAds();
		MonetizationManager.Instance.ShowRewardedVideoAd(WatchAdForHeadstart_Callback, MonetizationManager.RewardedAdId.HEADSTART);
	}

	public void WatchAdForHeadstart_Callback(MonetizationManager.AdResult result)
	{
		GameManager.Instance.UnMuteAudioForAds();
		// Mirrors the trajectory callback for the headstart popup.
		switch (result)
		{
		case MonetizationManager.AdResult.Finished:
			AnalyticsManager.Instance.VideoAdWatched("Headstart");
			headstartPopup.videoAdButton.SetActive(false);
			headstartPopup.disabledVideoAdButton.SetActive(false);
			UnlockHeadstart();
			HidePopup();
			break;
		case MonetizationManager.AdResult.Failed:
			headstartPopup.videoAdButton.SetActive(false);
			headstartPopup.disabledVideoAdButton.SetActive(true);
			break;
		case MonetizationManager.AdResult.Skipped:
			headstartPopup.videoAdButton.SetActive(false);
			headstartPopup.disabledVideoAdButton.SetActive(true);
			break;
		}
	}

	public void EnableInput()
	{
		// The blocker is an overlay: while active it blocks input, so enabling input deactivates
		// it.
		inputBlocker.gameObject.SetActive(false);
	}

	public void DisableInput()
	{
		inputBlocker.gameObject.SetActive(true);
	}

	public void Disable()
	{
		base.gameObject.SetActive(false);
	}

	public void DisablePopups()
	{
		mainMenuPopups.gameObject.SetActive(false);
		foreach (RectTransform rectTransform in popups)
		{
			rectTransform.gameObject.SetActive(false);
		}
		isPopupActive = false;
	}

	public void OnGachaponClick()
	{
		UIManager.Instance.ShowBunniesUI(false);
		// The bunnies screen is opened first, then switched to panel index 1.
		UIManager.Instance.bunniesUI.ShowPanel(1);
		// This flag is half of what stops the gachapon icon animating in PrepareToShow;
		// GachaponTried is the other half.
		if (!PlayerDataManager.Instance.GachaponIconPressed)
		{
			PlayerDataManager.Instance.GachaponIconPressed = true;
		}
	}

	public void OnGiftButtonClick(GameObject popup)
	{
		// Reset runs before the popup opens and AnimateGiftBox(false) runs after, so each opening
		// starts from the same state.
		giftPopup.Reset();
		ShowPopup(popup);
		giftPopup.AnimateGiftBox(false);
	}

	public void OnGiftConfirm()
	{
		// Confirming grants a fixed 100 carrots and records the claim; DateTime.Now stores the
		// device's local time.
		PlayerDataManager.Instance.Carrots += 100;
		PlayerDataManager.Instance.NumberOfGiftBoxesClaimed++;
		PlayerDataManager.Instance.LastTimeGiftBoxWasClaimed = DateTime.Now;
		giftPopup.Reset();
		giftPopup.AnimateGiftBox(false);
		GiftManager.Instance.SetGiftReady(false);
		AnalyticsManager.Instance.CarrotsEarned(100, "gift");
		UpdateCarrotsText(true);
		HidePopup();
	}

	public void OnWatchAdForGift()
	{
		GameManager.Instance.MuteAudioForAds();
		MonetizationManager.Instance.ShowRewardedVideoAd(WatchAdForGift_Callback, MonetizationManager.RewardedAdId.GIFT);
	}

	public void WatchAdForGift_Callback(MonetizationManager.AdResult result)
	{
		GameManager.Instance.UnMuteAudioForAds();
		switch (result)
		{
		// A finished ad adds 100 carrots without closing the popup or recording a claim. The claim
		// count, timestamp and label refresh wait for OnGiftConfirm, which adds its own 100 for
		// 200 in all.
		case MonetizationManager.AdResult.Finished:
			PlayerDataManager.Instance.Carrots += 100;
			AnalyticsManager.Instance.CarrotsEarned(100, "gift with ad");
			giftPopup.AnimateGiftBox(true);
			giftPopup.doubledIndicator.SetTrigger("Show");
			giftPopup.videoAdButton.SetActive(false);
			giftPopup.disabledVideoAdButton.SetActive(false);
			GiftManager.Instance.SetGiftReady(false);
			break;
		case MonetizationManager.AdResult.Failed:
			giftPopup.videoAdButton.SetActive(false);
			giftPopup.disabledVideoAdButton.SetActive(true);
			break;
		case MonetizationManager.AdResult.Skipped:
			giftPopup.videoAdButton.SetActive(false);
			giftPopup.disabledVideoAdButton.SetActive(true);
			break;
		}
	}

	public void UpdateCarrotsText(bool animate = false)
	{
		carrotsText.text = PlayerDataManager.Instance.Carrots.ToString();
		if (animate)
		{
			carrotIcon.SetTrigger("Animate");
		}
	}

	private void ResetTriggers()
	{
		// Skipped while the object or any parent is inactive, so triggers set while the screen is
		// hidden are not cleared here.
		if (base.gameObject.activeInHierarchy)
		{
			animator.ResetTrigger("Idle");
			animator.ResetTrigger("Show");
			animator.ResetTrigger("ShowSlide");
			animator.ResetTrigger("Hide");
			animator.ResetTrigger("HideSlide");
			animator.ResetTrigger("ShowPopup");
			animator.ResetTrigger("HidePopup");
		}
	}

	public void OnBuyBundleBunniesWithCarrots()
	{
		// Decided before the purchase: when the active UI is how-to-play, tutorial, in-game or
		// settings, the purchase completes without leaving that screen.
		bool keepActiveScreen = false;
		if (UIManager.Instance.ActiveUI != null && (UIManager.Instance.ActiveUI.Name == UIManager.Instance.howToPlayUI.Name || UIManager.Instance.ActiveUI.Name == UIManager.Instance.tutorialUI.Name || UIManager.Instance.ActiveUI.Name == UIManager.Instance.inGameUI.Name || UIManager.Instance.ActiveUI.Name == UIManager.Instance.settingsUI.Name))
		{
			keepActiveScreen = true;
		}
		// The bundle price comes from the 2019 Chinese New Year popup, with the same strict
		// less-than rule as the boost purchases.
		if (PlayerDataManager.Instance.Carrots < chineseNewYear2019Popup.chineseNewYear_CarrotPrice)
		{
			HidePopup();
			ShowPopup(getCarrotsPopup.gameObject);
			return;
		}
		PlayerDataManager.Instance.Carrots -= chineseNewYear2019Popup.chineseNewYear_CarrotPrice;
		BunniesManager.BunnyId groomBunny = BunniesManager.BunnyId.GROOMBUNNY;
		BunniesManager.BunnyId brideBunny = BunniesManager.BunnyId.BRIDEBUNNY;
		BunniesManager.BunnyId fatPig = BunniesManager.BunnyId.FATPIG;
		BunniesManager.BunnyId fairyBunny = BunniesManager.BunnyId.FAIRYBUNNY;
		BunniesManager.BunnyId monkBunny = BunniesManager.BunnyId.MONKBUNNY;
		// All five bunnies are granted together and their try flags cleared; the same five ids
		// hide the promotion button in PrepareToShow.
		PlayerDataManager.Instance.SetBunnyOwnership(groomBunny, true);
		PlayerDataManager.Instance.SetBunnyOwnership(brideBunny, true);
		PlayerDataManager.Instance.SetBunnyOwnership(fatPig, true);
		PlayerDataManager.Instance.SetBunnyOwnership(fairyBunny, true);
		PlayerDataManager.Instance.SetBunnyOwnership(monkBunny, true);
		PlayerDataManager.Instance.SetBunnyTries(groomBunny, false);
		PlayerDataManager.Instance.SetBunnyTries(brideBunny, false);
		PlayerDataManager.Instance.SetBunnyTries(fatPig, false);
		PlayerDataManager.Instance.SetBunnyTries(fairyBunny, false);
		PlayerDataManager.Instance.SetBunnyTries(monkBunny, false);
		// Goes through UIManager's mainMenuUI rather than this instance, and opens the bunnies
		// screen with true, where the gachapon button passes false.
		if (UIManager.Instance != null && !keepActiveScreen)
		{
			UIManager.Instance.mainMenuUI.HidePopup();
			UIManager.Instance.bunniesUI.OnPurchaseCompleted();
			UIManager.Instance.ShowBunniesUI(true);
		}
		// Runs on both branches, so the popup closes even when the active screen is kept.
		HidePopup();
	}
}
