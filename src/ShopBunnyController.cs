/*
 * Drives one bunny card on the bunnies screen. ShowState draws the card from ownership and the
 * active bunny: a hidden sprite for an unowned secret bunny, a price tag or a lock, and the
 * selection frame. OnClick first reports the tap to BunniesUIController. It then selects the bunny
 * if the player owns it, or opens the card's popup if not.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bunny card on the bunnies screen. A tap on an owned bunny selects it; any other tap opens the
/// card's popup on BunniesUIController.
/// </summary>
public class ShopBunnyController : MonoBehaviour
{
    public enum BunnyRarity { NONE, COMMON, RARE, EPIC }

    public enum Category
    {
        FREE, SHOP, MOUNTAIN, BINGO,
        PREMIUM1, PREMIUM3, PREMIUM4, PREMIUM5, PREMIUM6, PREMIUM7, PREMIUM8, PREMIUM9,
        PREMIUM13, PREMIUM14, PREMIUM15, PREMIUM16, PREMIUM17, PREMIUM18, PREMIUM19, PREMIUM21, PREMIUM22,
        PREMIUM24, PREMIUM25, PREMIUM26, PREMIUM27, PREMIUM28, PREMIUM29, PREMIUM30, PREMIUM31, PREMIUM32,
        PREMIUM33, PREMIUM34, PREMIUM35, PREMIUM38, PREMIUM39, PREMIUM40, PREMIUM41, PREMIUM42, PREMIUM43,
        PREMIUM44, PREMIUM45, PREMIUM46, PREMIUM47, PREMIUM48, PREMIUM49, PREMIUM50, PREMIUM51, PREMIUM52,
        PREMIUM53, PREMIUM54
    }

    public BunniesManager.BunnyId bunnyId;
    public BunnyRarity rarity;
    public Category category;
    public int carrotPrice;
    public int mountainUnlockedAt;
    public bool locked;
    public bool secret;

    [Header("References")]
    public Image bunnySprite;
    public GameObject priceTag;
    public Text priceText;
    public GameObject lockIcon;
    public GameObject selectedFrame;

    /// <summary>
    /// Looked up through BunniesManager on every read.
    /// </summary>
    public string BunnyName => BunniesManager.Instance.GetBunny(bunnyId).BunnyName;

    /// <summary>
    /// Selection is nothing but the frame's visibility.
    /// </summary>
    public bool IsSelected
    {
        get { return selectedFrame.activeSelf; }
        set { selectedFrame.SetActive(value); }
    }

    /// <summary>
    /// A secret bunny shows the hidden sprite until it is owned.
    /// </summary>
    public void ShowState()
    {
        Bunny bunny = BunniesManager.Instance.GetBunny(bunnyId);
        bool owned = bunny.IsOwned;

        bunnySprite.sprite = secret && !owned ? UIManager.Instance.bunniesUI.hiddenSprite : bunny.sprite;
        priceText.text = carrotPrice.ToString();
        // An unowned SHOP card shows its price. An unowned card of any other category, such as
        // MOUNTAIN, shows the lock instead. An owned card shows neither.
        priceTag.SetActive(!owned && category == Category.SHOP);
        lockIcon.SetActive(!owned && category != Category.SHOP);
        // Only an owned bunny that is also the active one gets the frame.
        IsSelected = owned && PlayerDataManager.Instance.ActiveBunnyId == bunnyId;
    }

    public void SelectBunny()
    {
        // Every card is deselected first, so only one frame shows.
        UIManager.Instance.bunniesUI.DeselectShopBunnies();
        IsSelected = true;
        BunniesManager.Instance.ActivateBunny(bunnyId);
    }

    public void OnClick()
    {
        UIManager.Instance.bunniesUI.OnBunnyClick(this);

        if (PlayerDataManager.Instance.GetBunnyOwnership(bunnyId))
            SelectBunny();
        else
            UIManager.Instance.bunniesUI.ShowPopup(this);
    }
}
