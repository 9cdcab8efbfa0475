/*
 * Places a bunny skin on a mountain's peak platform and, once unlocked, hops it across two
 * platforms along computed ballistic arcs. Initialize must run first: it stores the host mountain
 * and tease flag, which later methods read, then sets sorting layers and places the skin.
 * OnUnlocked notifies the mountain, then either claims the bunny for the player and runs
 * OnUnlockedCoroutine, or runs OnTease, which hides the skin at the end and advances the saved
 * tease location.
 */
using System.Collections;
using UnityEngine;
using PlatformCorner = Landform.PlatformCorner;

public class PeakSkin : MonoBehaviour
{
	private const float VERTICAL_JUMP_SPEED = 45;     /* Unity world units per second */		/* Approximate initial jump speed for bunnies */
	private Mountain hostMountain;
	private bool isTease;

	public void Initialize(Mountain hostMountain, bool isTease = false)
	{
		this.hostMountain = hostMountain;
		this.isTease = isTease;

		AdjustSortingLayers();
		AdjustPositionAndRotation(hostMountain.PeakPlatform);
	}

	private void AdjustSortingLayers()
	{
		SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer spriteRenderer in spriteRenderers) {
			// Tease and claimable skins are drawn on separate sorting layers, so each can be
			// ordered independently against other sprites.
			spriteRenderer.sortingLayerName = isTease ? "TeaseSkin" : "PeakSkin";
		}
	}

	private void AdjustPositionAndRotation(GameObject peakPlatform)
	{
		// The platform's transform position is treated as its left corner; x is centred between it
		// and the upper-right corner, and y is raised by a fixed offset.
		Vector2 leftCornerOfBlock = peakPlatform.transform.position;
		Vector2 rightCornerOfBlock = Landform.GetCornerOfPlatform(peakPlatform, PlatformCorner.UpperRight);

		Vector3 position = Vector3.zero;

		position.x = (leftCornerOfBlock.x + rightCornerOfBlock.x) * 0.5f;
		position.y = leftCornerOfBlock.y + 0.971f;

		transform.position = position;
		// Claimable skins are turned 180 degrees about Y, mirroring the sprite; tease skins keep
		// their default facing.
		transform.rotation = Quaternion.Euler(0f, isTease ? 0f : 180f, 0f);
	}

	public void OnUnlocked()
	{
		hostMountain.OnSkinClaimed();

		if (isTease) {
			StartCoroutine(OnTease());
		}
		else {
			// Needs a Bunny component on the same GameObject; its id is saved as owned before the
			// hop animation starts.
			PlayerDataManager.Instance.SetBunnyOwnership(GetComponent<Bunny>().bunnyId, true);
			PlayerDataManager.Instance.NewBunniesAvailable = true;
			StartCoroutine(OnUnlockedCoroutine());
			CameraController.Instance.BeginPeakSkinAnimationMode(this);
			GooglePlayGamesManager.Instance.TriggerAchievement(GooglePlayGamesManager.FatBunnyAchievements.FirstMountainBunny);
		}
	}

	private IEnumerator OnUnlockedCoroutine()
	{
		// Platforms at offsets -2 and then -4 from the peak are targets; the second hop starts
		// from wherever the first one ended.
		GameObject targetPlatform = hostMountain.GetPlatformRelativeToThisPlatform(hostMountain.PeakPlatform, -2);
		Vector2 position = transform.position;
		Vector2 target = targetPlatform.transform.position;
		target.y += 0.961f;

		float jumpSpeed = VERTICAL_JUMP_SPEED;
		// Solves y + v·t + ½·g·t² = targetY for the later root. If GRAVITY.y were -90 and the
		// start were 10 above the target: t = (-45 - √(2025 + 1800)) / -90 ≈ 1.19 s. If the target
		// is too high to reach, the square root is NaN, the loop below never runs and the skin
		// stays put.
		float time = (-jumpSpeed - Mathf.Pow(Mathf.Pow(jumpSpeed, 2) - 2 * (position.y - target.y) * PlayerController.instance.GRAVITY.y, 0.5f)) / PlayerController.instance.GRAVITY.y;
		float horizontalSpeed = (target.x - position.x) / time;

		Vector2 velocity = new Vector2(horizontalSpeed, jumpSpeed);
		float elapsedTime = 0f;

		while (elapsedTime < time)
		{
			// Steps the arc by hand each fixed step, moving first and then applying gravity; the
			// loop can run up to one fixedDeltaTime past the solved time.
			transform.Translate(velocity * Time.fixedDeltaTime, Space.World);
			velocity += PlayerController.instance.GRAVITY * Time.fixedDeltaTime;
			elapsedTime += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}

		targetPlatform = hostMountain.GetPlatformRelativeToThisPlatform(hostMountain.PeakPlatform, -4);
		position = transform.position;
		target = targetPlatform.transform.position;
		target.y += 0.961f;

		time = (-jumpSpeed - Mathf.Pow(Mathf.Pow(jumpSpeed, 2) - 2 * (position.y - target.y) * PlayerController.instance.GRAVITY.y, 0.5f)) / PlayerController.instance.GRAVITY.y;
		horizontalSpeed = (target.x - position.x) / time;

		velocity = new Vector2(horizontalSpeed, jumpSpeed);
		elapsedTime = 0f;

		while (elapsedTime < time)
		{
			transform.Translate(velocity * Time.fixedDeltaTime, Space.World);
			velocity += PlayerController.instance.GRAVITY * Time.fixedDeltaTime;
			elapsedTime += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
	}

	IEnumerator OnTease()
	{
		GameObject targetPlatform = hostMountain.GetPlatformRelativeToThisPlatform(hostMountain.PeakPlatform, 2);
		Vector2 position = transform.position;
		Vector2 target = targetPlatform.transform.position;
		target.y += 0.961f;

		float jumpSpeed = VERTICAL_JUMP_SPEED;
		float time = (-jumpSpeed - Mathf.Pow(Mathf.Pow(jumpSpeed, 2) - 2 * (position.y - target.y) * PlayerController.instance.GRAVITY.y, 0.5f)) / PlayerController.instance.GRAVITY.y;
		float horizontalSpeed = (target.x - position.x) / time;

		Vector2 velocity = new Vector2(horizontalSpeed, jumpSpeed);
		float elapsedTime = 0f;

		while (elapsedTime < time)
		{
			transform.Translate(velocity * Time.fixedDeltaTime, Space.World);
			velocity += PlayerController.instance.GRAVITY * Time.fixedDeltaTime;
			elapsedTime += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}

		// Player control and the in-game UI return after the first hop, while the second hop is
		// still playing.
		PlayerController.instance.isControllable = true;
		UIManager.Instance.ShowInGameUI(false);

		targetPlatform = hostMountain.GetPlatformRelativeToThisPlatform(hostMountain.PeakPlatform, 4);
		position = transform.position;
		target = targetPlatform.transform.position;
		target.y += 0.961f;

		time = (-jumpSpeed - Mathf.Pow(Mathf.Pow(jumpSpeed, 2) - 2 * (position.y - target.y) * PlayerController.instance.GRAVITY.y, 0.5f)) / PlayerController.instance.GRAVITY.y;
		horizontalSpeed = (target.x - position.x) / time;

		velocity = new Vector2(horizontalSpeed, jumpSpeed);
		elapsedTime = 0f;

		while (elapsedTime < time)
		{
			transform.Translate(velocity * Time.fixedDeltaTime, Space.World);
			velocity += PlayerController.instance.GRAVITY * Time.fixedDeltaTime;
			elapsedTime += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}

		gameObject.SetActive(false);
		// Runs only after the second hop finishes and the skin is hidden.
		PlayerDataManager.Instance.TeaseBunnyLocation = PlayerDataManager.Instance.TeaseBunnyLocation + 1;
	}
}
