/*
 * Drives the dispenser Animator through named triggers and hands ball dropping and input blocking
 * to the owning GachaponController.
 */
using UnityEngine;

public class GachaDispenserController : MonoBehaviour
{
	public GachaponController gachapon;
	public Animator animator;

	public void Reset()
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		animator.ResetTrigger("Idle");
		animator.ResetTrigger("Animate");
		animator.ResetTrigger("Hide");
	}

	public void Animate()
	{
		animator.SetTrigger("Animate");
	}

	public void Hide()
	{
		animator.SetTrigger("Hide");
	}

	public void DropBall()
	{
		SfxManager.Instance.PlaySfx(SfxManager.SfxAudioId.GACHAPONPRIZE, 1.1f);
		// Uses the bunny set by PlayGachapon; Reset clears it to null, so this must follow a draw.
		gachapon.ball.Animate(gachapon.bunny.sprite);
	}

	public void BlockInput()
	{
		gachapon.OnBlockInput();
	}
}
