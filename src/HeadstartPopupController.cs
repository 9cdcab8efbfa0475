/*
 * Restores the headstart popup so it shows the enabled video ad button.
 */
using UnityEngine;

public class HeadstartPopupController : MonoBehaviour
{

	public GameObject videoAdButton;
	public GameObject disabledVideoAdButton;



	public void Reset ()
	{
		videoAdButton.SetActive(true);
		disabledVideoAdButton.SetActive(false);
	}

}
