/*
 * Shows one randomly chosen ball (one bottom and its matching rim), sets the bunny sprite, fires
 * animator triggers, and reparents itself to move above or back inside the dispenser in UI draw
 * order. Hiding the dispenser and completion are passed on to the gachapon.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaBallController : MonoBehaviour
{
	public GachaponController gachapon;
	public Animator animator;
	public Image bunny;

	public AudioSource gachaBallAudio;

	public GameObject[] rims;
	public GameObject[] bottoms;

	private static GachaBallController _instance;

	public static GachaBallController Instance
	{
		get
		{
			if (_instance == null)
			{
				// Searches by the class name only while nothing is cached; if no object has that
				// name, null is returned.
				var go = GameObject.Find(typeof(GachaBallController).Name);
				if (go != null)
				{
					_instance = go.GetComponent<GachaBallController>();
				}
			}

			return _instance;
		}

		private set
		{
			_instance = value;
		}
	}

	public void Reset()
	{
		ResetSortingOrder();
		ResetTriggers();

		// The integer Random.Range excludes its maximum, so four bottoms give an index from 0 to
		// 3.
		var index = Random.Range(0, bottoms.Length);

		for (var i = 0; i < bottoms.Length; i++)
		{
			bottoms[i].gameObject.SetActive(i == index);
			// Uses the same index as bottoms, so rims needs at least as many entries.
			rims[i].gameObject.SetActive(i == index);
		}
	}

	public void Animate(Sprite sprite)
	{
		if (SfxManager.Instance.IsMuted)
		{
			gachaBallAudio.mute = true;
		}
		else
		{
			gachaBallAudio.mute = false;
		}
		bunny.sprite = sprite;
		// Clears any pending triggers first, so an earlier one cannot fire after Animate.
		ResetTriggers();
		animator.SetTrigger("Animate");
	}

	public void HideBackground()
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		ResetTriggers();
		animator.SetTrigger("HideBackground");
	}

	public void SwitchSortingOrder()
	{
		transform.SetParent(gachapon.transform);
		// The last sibling draws on top of the gachapon's other children.
		transform.SetAsLastSibling();
	}

	public void ResetSortingOrder()
	{
		transform.SetParent(gachapon.dispenser.transform);
		transform.SetSiblingIndex(9);
	}

	public void HideGachapon()
	{
		gachapon.dispenser.Hide();
	}

	public void OnAnimationComplete()
	{
		gachapon.OnGachaponComplete();
	}

	public void ResetTriggers()
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		animator.ResetTrigger("Idle");
		animator.ResetTrigger("Animate");
		animator.ResetTrigger("HideBackground");
	}
}
