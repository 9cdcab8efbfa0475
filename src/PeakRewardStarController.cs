/*
 * Drives a reward star made of two child animators: the opaque star at child index 0 and the
 * transparent star at index 1. Awake slows the transparent star's rotation, and Hide triggers both
 * stars to hide.
 */
using UnityEngine;

public class PeakRewardStarController : MonoBehaviour {
	private Animator opaqueStarAnimator = null;
	private Animator transparentStarAnimator = null;
	private new Transform transform = null;

	private void Awake() {
		CacheComponents();

		SlowDownTransparentStar();
	}

	private void CacheComponents() {
		transform = GetComponent<Transform>();
		opaqueStarAnimator = transform.GetChild(0).gameObject.GetComponent<Animator>();
		transparentStarAnimator = transform.GetChild(1).gameObject.GetComponent<Animator>();
	}

	private void SlowDownTransparentStar() {
		transparentStarAnimator.SetFloat("RotationMultiplier", 0.67f);
	}

	public void Hide() {
		opaqueStarAnimator.SetTrigger("Hide");
		transparentStarAnimator.SetTrigger("Hide");
	}
}
