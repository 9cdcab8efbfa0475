/*
 * Runs the in-game overlay: the carrot counter and three popups (continue, get-carrots and
 * first-death), with at most one popup shown at a time. After a death, ShowContinuePopup puts up
 * the carrot price. The player can then pay carrots, which can lead to the get-carrots popup and
 * back, watch an ad through MonetizationManager's callback, or give up into
 * GameManager.OnGameOver. Show and Hide register and unregister the screen as UIManager's ActiveUI
 * so it gets the back key. Each SetTrigger follows ResetTriggers, so a trigger left over from
 * earlier cannot fire a second transition.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InGameUIController : MonoBehaviour, IUIController
{
	/// <summary>
	/// Set in Awake with no lookup, so it holds whichever instance woke last.
	/// </summary>
	public static InGameUIController instance;

	public Animator animator;
	public RectTransform inputBlocker;
	public Text scoreText;
	public Text multiplierText;
	public Text carrotsText;
	public Animator carrotIcon;

	[Header("Popups")]
	public GameObject continuePopup;
	public Text continuePriceText;
	public GameObject videoAdButton;
	public GameObject disabledVideoAdButton;
	public GameObject getCarrotsPopup;
	public GameObject firstDeathPopup;

	/// <summary>
	/// True from ShowPopup until DisablePopups, which HidePopup and Show both call.
	/// </summary>
	private bool isPopupActive;



	[HideInInspector]
	public string Name
	{
		get { return gameObject.name; }
	}

	public bool IsPopupActive
	{
		get { return isPopupActive; }
	}

	public Vector3 CarrotsCounterPosition
	{
		get { return carrotIcon.transform.position; }
	}

	void Awake ()
	{
		instance = this;
	}



	public void Show ()
	{
		UIManager.Instance.ActiveUI = this;

		gameObject.SetActive(true);

		// False keeps the icon from playing its animation just because the screen opened.
		UpdateCarrotsText(false);
		DisablePopups();

		ResetTriggers();

		animator.SetTrigger("Show");
	}

	public void Hide (bool immediately = false)
	{
		// Compares by GameObject name, so another screen's registration is left alone.
		if (UIManager.Instance.ActiveUI != null && UIManager.Instance.ActiveUI.Name == Name)
		{
			UIManager.Instance.ActiveUI = null;
		}

		// An inactive screen has nothing to animate; only the registration above is cleared.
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

	/// <summary>
	/// On the get-carrots popup, the back key returns to the continue popup. On the continue popup
	/// it gives up. With the first-death popup or no popup open, it does nothing.
	/// </summary>
	public void OnBackClick ()
	{
		if (getCarrotsPopup.activeSelf)
		{
			ShowPopup(continuePopup);
		}
		else if (continuePopup.activeSelf)
		{
			OnGiveUpClick();
		}
	}



	public void ShowFirstDeathPopup ()
	{
		// The flag is saved before the popup appears, so a player sees the popup once.
		PlayerDataManager.Instance.ShowedFirstDeathPopup = true;

		ShowPopup(firstDeathPopup);

		StartCoroutine(HidePopupAfterDelay(2f));
	}

	IEnumerator HidePopupAfterDelay (float delay)
	{
		yield return new WaitForSeconds(delay);

		// Checks the first-death popup so that a popup opened in the meantime is not closed.
		if (firstDeathPopup.activeSelf)
		{
			HidePopup();
		}
	}

	public void ShowContinuePopup (bool watchedAd)
	{
		GameManager.Instance.SetContinuePrice();
		continuePriceText.text = GameManager.Instance.continuePrice.ToString();

		// One ad continue a round
		videoAdButton.SetActive(!watchedAd);
		disabledVideoAdButton.SetActive(watchedAd);

		UpdateCarrotsText(false);

		ShowPopup(continuePopup);
	}

	public void OnContinueWithCarrotsClick ()
	{
		int price = GameManager.Instance.continuePrice;

		// Example: with 40 carrots and a price of 50, the get-carrots popup replaces this one and
		// nothing is deducted.
		if (PlayerDataManager.Instance.Carrots < price)
		{
			ShowPopup(getCarrotsPopup);
			return;
		}

		PlayerDataManager.Instance.Carrots -= price;
		AnalyticsManager.Instance.CarrotsSpent(price, "continue");

		HidePopup();
		UpdateCarrotsText();

		GameManager.Instance.Continue();
	}

	public void OnWatchAdToContinueClick ()
	{
		// Unmuted in the callback whatever the ad result.
		GameManager.Instance.MuteAudioForAds();

		MonetizationManager.Instance.ShowRewardedVideoAd(WatchAdToContinue_Callback, MonetizationManager.RewardedAdId.CONTINUE);
	}

	public void WatchAdToContinue_Callback (MonetizationManager.AdResult result)
	{
		GameManager.Instance.UnMuteAudioForAds();

		if (result == MonetizationManager.AdResult.Finished)
		{
			AnalyticsManager.Instance.VideoAdWatched("Continue");

			// No carrots were spent on this continue
			GameManager.Instance.continuePrice = 0;

			HidePopup();

			GameManager.Instance.Continue(true);
		}
		else
		{
			// If the ad did not finish, its button is disabled; paying with carrots stays
			// possible.
			videoAdButton.SetActive(false);
			disabledVideoAdButton.SetActive(true);
		}
	}

	public void OnGiveUpClick ()
	{
		HidePopup();

		GameManager.Instance.OnGameOver();
	}

	public void OnCarrotsPurchased (int carrots)
	{
		GameManager.Instance.carrotsPurchased += carrots;

		UpdateCarrotsText();

		// After a purchase the player goes back to the continue popup to pay.
		if (getCarrotsPopup.activeSelf)
		{
			ShowPopup(continuePopup);
		}
	}

	public void UpdateCarrotsText (bool animate = true)
	{
		carrotsText.text = PlayerDataManager.Instance.Carrots.ToString();

		if (animate)
		{
			carrotIcon.SetTrigger("Animate");
		}
	}



	void ShowPopup (GameObject popup)
	{
		// Exactly one popup matches. Any other object hides all three, yet still marks a popup as
		// active.
		continuePopup.SetActive(popup == continuePopup);
		getCarrotsPopup.SetActive(popup == getCarrotsPopup);
		firstDeathPopup.SetActive(popup == firstDeathPopup);

		isPopupActive = true;

		ResetTriggers();

		animator.SetTrigger("ShowPopup");
	}

	public void HidePopup ()
	{
		DisablePopups();

		ResetTriggers();

		animator.SetTrigger("HidePopup");
	}

	public void DisablePopups ()
	{
		continuePopup.SetActive(false);
		getCarrotsPopup.SetActive(false);
		firstDeathPopup.SetActive(false);

		isPopupActive = false;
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
		// Skipped while the screen or any parent is inactive.
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		animator.ResetTrigger("Idle");
		animator.ResetTrigger("Show");
		animator.ResetTrigger("Hide");
		animator.ResetTrigger("ShowPopup");
		animator.ResetTrigger("HidePopup");
	}

}
