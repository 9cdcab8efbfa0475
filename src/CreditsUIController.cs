/*
 * Drives the credits screen. Show makes it UIManager's active UI, activates it and fires the Show
 * trigger. Hide clears the active UI only when that UI is this one, then either deactivates the
 * screen at once or plays the Hide animation. The input blocker overlay is toggled separately.
 */
using UnityEngine;

public class CreditsUIController : MonoBehaviour, IUIController
{
	public Animator animator;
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

		// Runs after SetActive(true), because ResetTriggers does nothing while the object is
		// inactive in the hierarchy.
		ResetTriggers();

		animator.SetTrigger("Show");
	}

	public void Hide (bool immediately = false)
	{
		// Matches by GameObject name, so any active UI with the same name is cleared too.
		if (UIManager.Instance.ActiveUI != null && UIManager.Instance.ActiveUI.Name == Name)
		{
			UIManager.Instance.ActiveUI = null;
		}

		// An already inactive screen still gives up the active-UI slot, but it skips the
		// animation.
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
		UIManager.Instance.ShowSettingsUI(false);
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
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		animator.ResetTrigger("Idle");
		animator.ResetTrigger("Show");
		animator.ResetTrigger("Hide");
	}

}
