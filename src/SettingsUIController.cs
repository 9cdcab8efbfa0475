/*
 * Runs the settings screen. It toggles music and sound-effect muting through MusicManager and
 * SfxManager, then redraws the off icons from their saved state. It also has one popup for
 * restoring purchases. Show registers the screen with UIManager for the back key and closes the
 * popup without animation. The back key closes the popup if it is open, or else returns to the
 * main menu. Like the other screens, each animator trigger follows ResetTriggers.
 */
using UnityEngine;

public class SettingsUIController : MonoBehaviour, IUIController
{
	public Animator animator;
	public RectTransform inputBlocker;

	public GameObject musicOffIcon;
	public GameObject soundOffIcon;

	public GameObject restorePurchasesPopup;

	private bool isPopupActive;



	[HideInInspector]
	public string Name
	{
		get { return gameObject.name; }
	}



	public void Show ()
	{
		UIManager.Instance.ActiveUI = this;

		gameObject.SetActive(true);

		// The icons are refreshed on every Show, so they match mute changes made elsewhere.
		UpdateAudioIcons();

		restorePurchasesPopup.SetActive(false);
		isPopupActive = false;

		ResetTriggers();

		animator.SetTrigger("Show");
	}

	public void Hide (bool immediately = false)
	{
		// The registration is cleared only when this screen holds it.
		if (UIManager.Instance.ActiveUI != null && UIManager.Instance.ActiveUI.Name == Name)
		{
			UIManager.Instance.ActiveUI = null;
		}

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
		if (isPopupActive)
		{
			HidePopup();
		}
		else
		{
			UIManager.Instance.ShowMainMenuUI(true);
		}
	}



	public void OnMusicClick ()
	{
		// The current state is read from MusicManager, flipped, and the icons are redrawn.
		if (MusicManager.Instance.IsMuted)
		{
			MusicManager.Instance.UnMuteMusic();
		}
		else
		{
			MusicManager.Instance.MuteMusic();
		}

		UpdateAudioIcons();
	}

	public void OnSoundClick ()
	{
		if (SfxManager.Instance.IsMuted)
		{
			SfxManager.Instance.UnMuteSfx();
		}
		else
		{
			SfxManager.Instance.MuteSfx();
		}

		UpdateAudioIcons();
	}

	void UpdateAudioIcons ()
	{
		musicOffIcon.SetActive(MusicManager.Instance.IsMuted);
		soundOffIcon.SetActive(SfxManager.Instance.IsMuted);
	}

	public void OnCreditsClick ()
	{
		UIManager.Instance.ShowCreditsUI();
	}

	public void OnGooglePlayGamesClick ()
	{
		UIManager.Instance.ShowGooglePlayGamesUI();
	}

	public void OnRestorePurchasesClick ()
	{
		// Only forwards the request; the popup opens separately through ShowRestorePurchasesPopup.
		MonetizationManager.Instance.OnRestorePurchases();
	}

	public void ShowRestorePurchasesPopup ()
	{
		restorePurchasesPopup.SetActive(true);
		isPopupActive = true;

		ResetTriggers();

		animator.SetTrigger("ShowPopup");
	}

	public void HidePopup ()
	{
		restorePurchasesPopup.SetActive(false);
		isPopupActive = false;

		ResetTriggers();

		animator.SetTrigger("HidePopup");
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
