/*
 * Shows the Google Play Games screen and, if no player is signed in, starts an interactive sign-in
 * with a "signing in" overlay. The coroutine is started and stopped by its string name so Back,
 * Sign Out and Disable can cancel it. Buttons forward to GooglePlayGamesManager, and sign-out
 * returns to the settings screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GooglePlayGamesUIController : MonoBehaviour, IUIController
{
	public Animator animator;

	public RectTransform signingInUI;
	public RectTransform inputBlocker;


	[HideInInspector]
	public string Name
	{
		get { return gameObject.name; }
	}



	public void Show ()
	{
		UIManager.Instance.ActiveUI = this;

		gameObject.SetActive(true);

		if (!GooglePlayGamesManager.Instance.IsSignedIn)
		{
			signingInUI.gameObject.SetActive(true);
			StartCoroutine("SignInCoroutine");
		}
		else
		{
			signingInUI.gameObject.SetActive(false);
		}

		ResetTriggers();

		animator.SetTrigger("Show");
	}

	private IEnumerator SignInCoroutine ()
	{
		GooglePlayGamesManager.Instance.SignIn(isSilent: false);

		// Polls every 2.5 seconds and stops once sign-in succeeds or another UI becomes active,
		// then hides the overlay.
		while (UIManager.Instance.ActiveUI.Name == UIManager.Instance.googlePlayGamesUI.Name && !GooglePlayGamesManager.Instance.IsSignedIn)
		{
			yield return new WaitForSeconds(2.5f);
		}

		signingInUI.gameObject.SetActive(false);

		yield return null;
	}



	public void Hide (bool immediately = false)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}

		if (immediately)
		{
			gameObject.SetActive(false);
		}
		else
		{
			ResetTriggers();

			animator.SetTrigger("Hide");
		}
	}

	public void OnBackClick ()
	{
		// Stopping first keeps the polling loop from touching the overlay after the screen is
		// left.
		StopCoroutine("SignInCoroutine");

		UIManager.Instance.ShowSettingsUI(false);
	}

	public void OnAchievementsClick ()
	{
		GooglePlayGamesManager.Instance.ShowAchievements();
	}

	public void OnLeaderboardsClick ()
	{
		GooglePlayGamesManager.Instance.ShowLeaderboards();
	}

	public void OnSignOutClick ()
	{
		GooglePlayGamesManager.Instance.SignOut();

		OnBackClick();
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
		StopCoroutine("SignInCoroutine");

		gameObject.SetActive(false);
	}

	private void ResetTriggers ()
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		animator.ResetTrigger("Idle");
		animator.ResetTrigger("Show");
		animator.ResetTrigger("Hide");
	}

}
