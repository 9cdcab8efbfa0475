/*
 * Builds and runs the end-of-round screen. Show makes this the active UI, fills in score and
 * highscore, works out the carrots picked up this round, chooses which carrot, ad and
 * seasonal-promo elements are visible, then plays the "Show" animation. Watching a rewarded video
 * through OnWatchAdForDoubleCarrots credits the round's carrots a second time in its callback. The
 * two trial-bunny popups reuse one panel and switch between try and buy texts and buttons. Hide
 * clears the UIManager's active UI if it is this screen, then either deactivates at once or plays
 * the "Hide" animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class GameOverUIController : MonoBehaviour, IUIController
{
	[HideInInspector]
	public BunniesManager.BunnyId bunnyId;

	[HideInInspector]
	public Bunny bunny;



	public Animator animator;
	public RectTransform inputBlocker;
	public Text scoreText;
	public Text carrotsText;
	public GameObject carrotsIcon;
	public GameObject doubleCarrotsIcon;
	public Text highscoreText;
	public Image newHighscoreImage;

	public GameObject doubleCarrotsPanel;
	public GameObject videoAdPanel;
	public GameObject videoAdButton;
	public GameObject disabledVideoAdButton;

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

	[Header("Trial Bunny")]
	public GameObject trialBunnyPanel;
	public Image bunnySprite;
	public GameObject carrotIcon;
	public Text buyTrialBunnyText;
	public Text tryTrialBunnyText;
	public Text bunnyText;
	public Text carrotPriceText;
	public Text premiumPriceText;
	public GameObject buyButton;
	public GameObject tryButton;

	/// <summary>
	/// Carrots gained in play this round, computed in Show and credited again when a double-carrots
	/// ad finishes.
	/// </summary>
	private int carrotsCollected;



	[HideInInspector]
	public string Name
	{
		get { return gameObject.name; }
	}



	public void Show ()
	{
		UIManager.Instance.ActiveUI = this;

		gameObject.SetActive(true);

		scoreText.text = GameManager.Instance.player.Score.ToString();
		// Takes the net change in the balance since the round began, adds back carrots spent on
		// continues and removes carrots bought or earned from ads, leaving only carrots picked up.
		// Example: balance 150, start 100, continue cost 20, purchased 30, ads 0 gives 150 - 100 +
		// 20 - 30 - 0 = 40.
		carrotsCollected = PlayerDataManager.Instance.Carrots - GameManager.Instance.carrotsAtRoundStart + (GameManager.Instance.usedContinue ? GameManager.Instance.carrotsSpentOnContinues : 0) - GameManager.Instance.carrotsPurchased - GameManager.Instance.carrotsGainedFromVideoAds;
		carrotsText.text = "+" + carrotsCollected.ToString();

		carrotsIcon.SetActive(true);
		doubleCarrotsIcon.SetActive(false);

		// The double-carrots offer needs something to double and is held back while a trial-bunny
		// popup is due; both trial popups also hide it when they open.
		doubleCarrotsPanel.SetActive((carrotsCollected > 0) && !PlayerDataManager.Instance.TrialBunnyPopupDue);
		videoAdPanel.SetActive((carrotsCollected > 0));
		videoAdButton.SetActive(true);
		disabledVideoAdButton.SetActive(false);

		highscoreText.text = GameManager.Instance.Highscore.ToString();

		// Each promo group is switched on or off from its own MonetizationManager flag, so groups
		// whose flag is false are hidden even if an earlier screen showed them.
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
		foreach (GameObject element in childrensDayElements)
		{
			element.SetActive(MonetizationManager.isChildrensDayPromo);
		}
		foreach (GameObject element in taotaoElements)
		{
			element.SetActive(MonetizationManager.isTaotaoPromo);
		}
		foreach (GameObject element in worldCupElements)
		{
			element.SetActive(MonetizationManager.isWorldCupPromo);
		}
		foreach (GameObject element in teachersDayElements)
		{
			element.SetActive(MonetizationManager.isTeachersDayPromo);
		}
		foreach (GameObject element in halloweenElements)
		{
			element.SetActive(MonetizationManager.isHalloweenPromo);
		}
		foreach (GameObject element in christmasElements)
		{
			element.SetActive(MonetizationManager.isChristmasPromo);
		}
		foreach (GameObject element in chineseNewYear2019Elements)
		{
			element.SetActive(MonetizationManager.isChineseNewYear2019Promo);
		}

		// Clears leftover animator triggers so an unconsumed "Hide" or "Idle" cannot fire after
		// "Show".
		ResetTriggers();

		animator.SetTrigger("Show");
	}



	public void ShowTrialBunnyPopup (bool show)
	{
		if (show)
		{
			doubleCarrotsPanel.SetActive(false);

			// Get random trial bunny
			bunnyId = BunniesManager.Instance.GetRandomUnownedTrialBunnyId(BunniesManager.BunnyId.SHADOWBUNNY);
			bunny = BunniesManager.Instance.GetBunny(bunnyId);



			// Set sprite and name
			bunnySprite.sprite = bunny.sprite;

			bunnyText.text = bunny.BunnyName + LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.QuestionMark);



			// Ensure correct text is enabled
			UIManager.Instance.bunniesUI.trialBunny = this;
			UIManager.Instance.bunniesUI.OnTrialBunny();
			tryTrialBunnyText.gameObject.SetActive(true);
			buyTrialBunnyText.gameObject.SetActive(false);



			// Ensure correct buttons are enabled
			tryButton.SetActive(true);
			buyButton.SetActive(false);



			trialBunnyPanel.SetActive(true);
		}
		else
		{
			trialBunnyPanel.SetActive(false);
		}
	}

	public void ShowBuyTrialBunnyPopup (bool show)
	{
		if (show)
		{
			doubleCarrotsPanel.SetActive(false);

			// Unlike the try popup, which picks a new random bunny, the buy popup always shows the
			// bunny currently on trial.
			Bunny activeBunny = BunniesManager.Instance.GetBunny(BunniesManager.Instance.ActiveTrialBunnyId);



			// Set sprite and name
			bunnySprite.sprite = activeBunny.sprite;

			string nameString = activeBunny.BunnyName;

			bunnyText.text = activeBunny.BunnyName + LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.QuestionMark);



			// Ensure correct text is enabled
			tryTrialBunnyText.gameObject.SetActive(false);
			buyTrialBunnyText.gameObject.SetActive(true);



			// Ensure correct buttons are enabled
			tryButton.SetActive(false);
			buyButton.SetActive(true);



			trialBunnyPanel.SetActive(true);

			// Runs after the panel is active, once the texts and buttons are set for buying.
			BunniesManager.Instance.AddTrialBunnyPrice(BunniesManager.Instance.ActiveTrialBunnyId);
		}
		else
		{
			// Closing restores the try-button state so the next try popup starts correctly.
			tryButton.SetActive(true);
			buyButton.SetActive(false);

			trialBunnyPanel.SetActive(false);
		}
	}

	public void OnTrialBunnyClick ()
	{
		UIManager.Instance.bunniesUI.OnTrialBunnyClick();
	}



	public void ShowNewHighscoreImage (bool show)
	{
		if (show)
		{
			// The object is activated first so its Animator is running when the "Appear" trigger
			// is set.
			newHighscoreImage.gameObject.SetActive(true);

			Animator anim = newHighscoreImage.GetComponent<Animator>();
			anim.SetTrigger("Appear");
		}
		else
		{
			newHighscoreImage.gameObject.SetActive(false);
		}
	}

	public void Hide (bool immediately = false)
	{
		// Active UIs are compared by GameObject name; this happens before the active check, so the
		// reference is cleared even when the screen is already hidden.
		if (UIManager.Instance.ActiveUI != null)
		{
			if (UIManager.Instance.ActiveUI.Name == Name)
				UIManager.Instance.ActiveUI = null;
		}

		// Nothing to animate or disable if already inactive.
		if (!gameObject.activeSelf)
		{
			return;
		}

		if (immediately)
		{
			Disable();
		}
		else
		{
			ResetTriggers();

			animator.SetTrigger("Hide");
		}
	}

	public void OnBackClick ()
	{
		// Leaving the game-over screen reloads the level instead of moving to another UI.
		GameManager.Instance.ReloadLevel();
	}



	// Double Carrots ad
	public void OnWatchAdForDoubleCarrots ()
	{
		GameManager.Instance.MuteAudioForAds();

		MonetizationManager.Instance.ShowRewardedVideoAd(WatchAdForDoubleCarrots_Callback, MonetizationManager.RewardedAdId.DOUBLECARROTS);
	}

	public void WatchAdForDoubleCarrots_Callback (MonetizationManager.AdResult result)
	{
		// Audio is restored first because every result, including failure, ends the ad.
		GameManager.Instance.UnMuteAudioForAds();

		switch (result)
		{
		case MonetizationManager.AdResult.Finished:
			// Adding carrotsCollected again doubles the round's gain; e.g. 40 picked up gives 40
			// more and the label "+80". Recording it in carrotsGainedFromVideoAds keeps the
			// formula in Show from counting these carrots as picked up.
			PlayerDataManager.Instance.Carrots += carrotsCollected;
			GameManager.Instance.carrotsGainedFromVideoAds += carrotsCollected;
			carrotsText.text = "+" + (carrotsCollected * 2).ToString();

			// Analytics
			AnalyticsManager.Instance.VideoAdWatched("Double Carrots");



			videoAdPanel.SetActive(false);
			videoAdButton.SetActive(false);
			disabledVideoAdButton.SetActive(false);

			carrotsIcon.SetActive(false);
			doubleCarrotsIcon.SetActive(true);
			break;

		case MonetizationManager.AdResult.Failed:
			// On failure or skip the live button is swapped for the disabled one, so the offer
			// cannot be retried on this screen, while the panel stays visible.
			videoAdButton.SetActive(false);
			disabledVideoAdButton.SetActive(true);

			carrotsIcon.SetActive(true);
			doubleCarrotsIcon.SetActive(false);
			break;

		case MonetizationManager.AdResult.Skipped:
			videoAdButton.SetActive(false);
			disabledVideoAdButton.SetActive(true);

			carrotsIcon.SetActive(true);
			doubleCarrotsIcon.SetActive(false);
			break;
		}
	}



	public void EnableInput ()
	{
		inputBlocker.gameObject.SetActive(false);
	}

	public void DisableInput ()
	{
		inputBlocker.gameObject.SetActive(true);
	}

	public void Disable ()
	{
		gameObject.SetActive(false);
	}

	private void ResetTriggers ()
	{
		// Returns early while the object is inactive in the hierarchy; triggers are only reset on
		// an active Animator.
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		animator.ResetTrigger("Idle");
		animator.ResetTrigger("Show");
		animator.ResetTrigger("Hide");
	}



	public void OnBingoButtonClicked ()
	{
		UIManager.Instance.ShowBingoUI(true);
	}

	public void OnBuyTrialBunnyClick ()
	{
		// ShowBunniesUI(false) is called before the buy popup for the active trial bunny is
		// opened.
		UIManager.Instance.ShowBunniesUI(false);

		UIManager.Instance.ShowBuyTrialBunnyPopup(BunniesManager.Instance.ActiveTrialBunnyId);
	}
}
