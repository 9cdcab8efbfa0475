/*
 * Animates the gift-box popup. Reset hides the doubled indicator, re-enables the video-ad button
 * and idles the box, and AnimateGiftBox opens the box, optionally showing the doubled indicator.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftPopupController : MonoBehaviour
{

	public GameObject videoAdButton;
	public GameObject disabledVideoAdButton;
	public Animator giftBox;
	public Animator doubledIndicator;



	public void Reset ()
	{
		doubledIndicator.SetTrigger("Hide");
		doubledIndicator.gameObject.SetActive(false);

		videoAdButton.SetActive(true);
		disabledVideoAdButton.SetActive(false);

		giftBox.SetTrigger("Idle");
	}

	public void AnimateGiftBox (bool showDoubledIndicator)
	{
		giftBox.SetTrigger("Open");

		if (showDoubledIndicator)
		{
			doubledIndicator.gameObject.SetActive(true);

			doubledIndicator.SetTrigger("Show");
		}
	}

}
