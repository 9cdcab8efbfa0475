/*
 * Runs one gachapon draw. It resets the dispenser, the ball and the previous result, then picks a
 * random bunny through BunniesManager. It tints the background star by that bunny's shop rarity
 * and starts the dispenser animation with a machine sound. The dispenser calls OnBlockInput to
 * disable input on the container UI, and OnGachaponComplete passes the result to the bunnies UI
 * and fires an achievement.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaponController : MonoBehaviour
{
	[Header("Gachapon References")]
	public GachaDispenserController dispenser;
	public GachaBallController ball;
	public Image backgroundStar;

	[Header("Scene References")]
	public GameObject containerUI;

	[HideInInspector]
	public BunniesManager.BunnyId bunnyId;
	
	[HideInInspector]
	public Bunny bunny;

	public void Reset()
	{
		dispenser.Reset();
		ball.Reset();
		bunny = null;
		// FATBUNNY serves as the cleared value between draws.
		bunnyId = BunniesManager.BunnyId.FATBUNNY;
	}

	void Animate()
	{
		dispenser.Animate();
	}

	public void PlayGachapon()
	{
		Reset();

		bunnyId = BunniesManager.Instance.GetRandomGachaponBunnyId(BunniesManager.BunnyId.SHADOWBUNNY);
		Debug.Log("I got from Gachapon : " + bunnyId);
		bunny = BunniesManager.Instance.GetBunny(bunnyId);

		// Every bunny the draw can return needs an entry in AllBunnies, since the rarity is read
		// straight from the matched entry.
		var bunnyRarity = UIManager.Instance.bunniesUI.AllBunnies.Find(shopBunny => shopBunny.bunnyId == bunnyId).rarity;
		switch(bunnyRarity)
		{
			case ShopBunnyController.BunnyRarity.COMMON:
				backgroundStar.color = UIManager.Instance.bunniesUI.commonColor;
				break;
			case ShopBunnyController.BunnyRarity.RARE:
				backgroundStar.color = UIManager.Instance.bunniesUI.rareColor;
				break;
			case ShopBunnyController.BunnyRarity.EPIC:
				backgroundStar.color = UIManager.Instance.bunniesUI.epicColor;
				break;
			// Any rarity without its own case falls through to the NONE colour.
			default:
			case ShopBunnyController.BunnyRarity.NONE:
				backgroundStar.color = UIManager.Instance.bunniesUI.noneColor;
				break;
		}

		SfxManager.Instance.PlaySfx(SfxManager.SfxAudioId.GACHAPONMACHINE);
		Animate();
	}

	public void OnGachaponComplete()
	{
		UIManager.Instance.bunniesUI.OnGachaponComplete();
		GooglePlayGamesManager.Instance.TriggerAchievement(GooglePlayGamesManager.FatBunnyAchievements.Gachapon);
	}

	public void OnBlockInput()
	{
		// Input is disabled only when containerUI carries a component implementing IUIController;
		// otherwise nothing happens.
		var iUI = containerUI.GetComponent<IUIController>();
		if (iUI != null)
		{
			iUI.DisableInput();
		}
	}
}
