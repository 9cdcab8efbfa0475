/*
 * Fills and shows the overlay that reveals a bunny: its name, its sprite and two optional parts.
 * The try button marks a gachapon prize, and the carrot-refund notice marks a gachapon refund.
 * Hide refreshes the bunnies screen's carrot count. For a gachapon prize it also reopens panel 1
 * and hides the gachapon ball's background.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The overlay that reveals a bought or won bunny. Its close button calls Hide.
/// </summary>
public class NewShopBunnyAnimationController : MonoBehaviour
{
    public Animator animator;
    public Image bunnyImage;
    public Text bunnyNameText;
    public GameObject tryButton;
    public GameObject carrotRefund;

    public void Reset()
    {
        gameObject.SetActive(false);
    }

    public void ShowPremiumBunny(string bunnyName, Sprite sprite, BunniesManager.BunnyId bunnyId)
    {
        // A premium bunny gets neither the try button nor the refund notice.
        Show(bunnyName, sprite, false, false);
    }

    public void ShowGachaponUIOverlay(string bunnyName, BunniesManager.BunnyId bunnyId)
    {
        Show(bunnyName, BunniesManager.Instance.GetBunny(bunnyId).sprite, true, false);
    }

    public void ShowGachaponCarrotRefundUIOverlay(string bunnyName, BunniesManager.BunnyId bunnyId)
    {
        Show(bunnyName, BunniesManager.Instance.GetBunny(bunnyId).sprite, true, true);
    }

    void Show(string bunnyName, Sprite sprite, bool fromGachapon, bool refund)
    {
        bunnyNameText.text = bunnyName;
        bunnyImage.sprite = sprite;
        // Hide reads this button's state later to tell a gachapon prize from a premium bunny.
        tryButton.SetActive(fromGachapon);
        carrotRefund.SetActive(refund);

        gameObject.SetActive(true);
        animator.SetTrigger("Show");
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        BunniesUIController bunniesUI = UIManager.Instance.bunniesUI;
        bunniesUI.UpdateCarrotsText();

        // A gachapon prize leaves the machine ready for another spin
        if (tryButton.activeSelf)
        {
            bunniesUI.UnhideTopUI();
            bunniesUI.ShowPanel(1);
            bunniesUI.gachapon.ball.HideBackground();
        }
    }
}
