/*
 * Runs the bunny collection screen. Show rebuilds allBunnies from the rarity, mountain and bingo
 * parents, hides premium bunnies that BunniesManager does not list, refreshes every bunny's state,
 * toggles seasonal art from MonetizationManager flags and plays the "Show" trigger. ShowPanel
 * keeps panels and both tab arrays in step by index. A bunny press stores pressedShopBunny, and
 * ShowPopup, the carrot buy and the IAP completion all act on that stored bunny. The gachapon path
 * spends 2000 carrots or an ad, and OnGachaponComplete grants the bunny or refunds 1000 carrots.
 * isPopupActive and didComeFromBingo decide what the back button does.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Registered as UIManager.Instance.ActiveUI while open. Hide and OnBackClick compare the active UI
/// to this screen through Name, which is the GameObject's name, so renaming the scene object
/// changes that match.
/// </summary>
public class BunniesUIController : MonoBehaviour, IUIController
{
    [Header("References")]
    public Animator animator;
    public Text carrotsText;

    public Animator carrotIcon;
    /// <summary>
    /// These three arrays and panels are read with the same index in ShowPanel, so tabs_Enabled and
    /// tabs_Disabled need at least as many entries as panels. Index 1 is the gachapon panel and
    /// index 3 is the panel that OnShownFromBingo opens and ScrollToBottom scrolls.
    /// </summary>
    public RectTransform[] tabs_Enabled;
    public Button[] tabs_Disabled;
    public RectTransform[] panels;
    /// <summary>
    /// InitShopBunnies collects only active children under the epic, rare and common parents, but
    /// it also collects inactive children under the mountain and bingo parents.
    /// </summary>
    public Transform epicBunniesParent;
    public Transform rareBunniesParent;
    public Transform commonBunniesParent;
    public Transform mountainBunniesParent;
    public Transform bingoBunniesParent;
    
    /// <summary>
    /// While this object is active it blocks input to the screen. DisableInput turns it on, and
    /// EnableInput turns it off, which OnGachaponComplete does at the end of a spin.
    /// </summary>
    public RectTransform inputBlocker;

    public NewShopBunnyAnimationController newBunnyAnimation;
    
    [Header("Bunny Shop")]
    public Sprite hiddenSprite;
    
    [Header("Bunny Rarities (must add up to 100%)")]
    public BunnyRarity[] BunnyRarities;

    [Header("Rarity Colors")]
    public Color noneColor;
    public Color commonColor;
    public Color rareColor;
    public Color epicColor;

    [Header("Gachapon")]
    public GachaponController gachapon;
    /// <summary>
    /// Turned on whenever panel 1 opens. It is turned off when a paid spin starts or a gachapon ad
    /// finishes.
    /// </summary>
    public RectTransform gachaponPopup;
    /// <summary>
    /// Hidden after any ad result. gachaponDisabledVideoAdButton is shown in its place only when
    /// the ad fails or is skipped.
    /// </summary>
    public Button gachaponVideoAdButton;
    public Button gachaponDisabledVideoAdButton;

    [Header("Popup References")]
    public RectTransform shopPopupsContainer;
    /// <summary>
    /// Every entry is deactivated before ShowPopup or OnGachaponButtonClick turns one on, so at
    /// most one of these stays visible.
    /// </summary>
    public RectTransform[] popups;

    public RectTransform shopBunnyPopup;
    public RectTransform getCarrotsPopup;
    public RectTransform mountainBunnyPopup;
    public RectTransform bingoBunnyPopup;
    public RectTransform noInternetPopup;
    public RectTransform sharePopup;
    /// <summary>
    /// Each premiumBunnyNPopup is paired with Category.PREMIUMN in ShowPopup. A new premium
    /// category needs both a field and a case; otherwise it reaches the default branch and no popup
    /// opens.
    /// </summary>
    public RectTransform premiumBunny1Popup;
    public RectTransform premiumBunny3Popup;
    public RectTransform premiumBunny4Popup;
    public RectTransform premiumBunny5Popup;
    public RectTransform premiumBunny6Popup;
    public RectTransform premiumBunny7Popup;
    public RectTransform premiumBunny8Popup;
    public RectTransform premiumBunny9Popup;
    public RectTransform premiumBunny13Popup;
    public RectTransform premiumBunny14Popup;
    public RectTransform premiumBunny15Popup;
    public RectTransform premiumBunny16Popup;
    public RectTransform premiumBunny17Popup;
    public RectTransform premiumBunny18Popup;
    public RectTransform premiumBunny19Popup;
    public RectTransform premiumBunny21Popup;
    public RectTransform premiumBunny22Popup;
    public RectTransform premiumBunny24Popup;
    public RectTransform premiumBunny25Popup;
    public RectTransform premiumBunny26Popup;
    public RectTransform premiumBunny27Popup;
    public RectTransform premiumBunny28Popup;
    public RectTransform premiumBunny29Popup;
    public RectTransform premiumBunny30Popup;
    public RectTransform premiumBunny31Popup;
    public RectTransform premiumBunny32Popup;
    public RectTransform premiumBunny33Popup;
    public RectTransform premiumBunny34Popup;
    public RectTransform premiumBunny35Popup;
    public RectTransform premiumBunny38Popup;
    public RectTransform premiumBunny39Popup;
    public RectTransform premiumBunny40Popup;
    public RectTransform premiumBunny41Popup;
    public RectTransform premiumBunny42Popup;
    public RectTransform premiumBunny43Popup;
    public RectTransform premiumBunny44Popup;
    public RectTransform premiumBunny45Popup;
    public RectTransform premiumBunny46Popup;
    public RectTransform premiumBunny47Popup;
    public RectTransform premiumBunny48Popup;
    public RectTransform premiumBunny49Popup;
    public RectTransform premiumBunny50Popup;
    public RectTransform premiumBunny51Popup;
    public RectTransform premiumBunny52Popup;
    public RectTransform premiumBunny53Popup;
    public RectTransform premiumBunny54Popup;
    public Text shopBunnyPopupText;
    public Text shopBunnyPopupPrice;

    /// <summary>
    /// Only the BINGO case of ShowPopup writes this text, using the bunny's mountainUnlockedAt.
    /// When the bingo bunny is locked or secret, the text is left as it was.
    /// </summary>
    public Text mountainBunnyPopupNumber;

    /// <summary>
    /// Set in the MOUNTAIN case of ShowPopup. A locked or secret bunny shows "???" where the
    /// mountain number would go.
    /// </summary>
    [SerializeField] private Text unlockAtMountainText;
    [SerializeField] private Text mountainNumberText;

    /// <summary>
    /// On every Show, each array is set active exactly when its MonetizationManager flag is true.
    /// The flags are read independently, so two true flags show both sets of art together.
    /// </summary>
    public GameObject[] noPromoElements;
    public GameObject[] chineseNewYearElements;
    public GameObject[] easterElements;
    public GameObject[] childrensDayElements;
    public GameObject[] taotaoElements;
    public GameObject[] worldCupElements;
    public GameObject[] teachersDayElements;
    public GameObject[] halloweenElements;
    public GameObject[] christmasElements;
    public GameObject[] chineseNewYear2019Elements;

    [Header("Parameters")]
    public Color32 disabledTabTint;

    [HideInInspector]
    public GameOverUIController trialBunny;
    [HideInInspector]
    public TimerUIController timerPriceUI;

    [HideInInspector]
    public string Name
    {
        get { return gameObject.name; }
    }

    /// <summary>
    /// Null until the first Show and rebuilt on every Show after that. DeselectShopBunnies and
    /// ShowBuyTrialBunnyPopup iterate it without a null check, so Show must have run before they
    /// are called.
    /// </summary>
    private List<ShopBunnyController> allBunnies;

    public List<ShopBunnyController> AllBunnies
    {
        get { return allBunnies; }
    }

    /// <summary>
    /// The last bunny pressed or passed to ShowPopup. ShowPopup falls back to it when given null,
    /// and OnBuyBunnyClick and OnPurchaseCompleted act on it.
    /// </summary>
    private ShopBunnyController pressedShopBunny;

    /// <summary>
    /// Set when a popup animation is triggered and cleared by HidePopup and DisablePopups.
    /// OnBackClick checks it first, so the back button closes a popup before it leaves the screen.
    /// </summary>
    private bool isPopupActive;

    /// <summary>
    /// Set by OnShownFromBingo and cleared by OnReturnToBingoScreen. While it is true, ShowPopup
    /// returns at once and back returns to the game over screen.
    /// </summary>
    public bool didComeFromBingo;

    void Awake()
    {
        Localize();
    }

    /// <summary>
    /// Hides the mountain number text when the component wakes, before any Show, and nothing in
    /// this class turns it back on.
    /// </summary>
    void Localize()
    {
        mountainNumberText.gameObject.SetActive(false);
    }

    public void RarityBunniesCmgePrices()
    {
    }

    /// <summary>
    /// Rebuilds allBunnies in the order epic, rare, common, mountain, bingo. List.Find in
    /// ShowBuyTrialBunnyPopup returns the first match in that order.
    /// </summary>
    void InitShopBunnies()
    {
        List<ShopBunnyController> epicBunnies =
            new List<ShopBunnyController>(epicBunniesParent.GetComponentsInChildren<ShopBunnyController>(false));
        List<ShopBunnyController> rareBunnies =
            new List<ShopBunnyController>(rareBunniesParent.GetComponentsInChildren<ShopBunnyController>(false));
        List<ShopBunnyController> commonBunnies =
            new List<ShopBunnyController>(commonBunniesParent.GetComponentsInChildren<ShopBunnyController>(false));
        List<ShopBunnyController> mountainBunnies =
            new List<ShopBunnyController>(mountainBunniesParent.GetComponentsInChildren<ShopBunnyController>(true));
        List<ShopBunnyController> bingoBunnies =
            new List<ShopBunnyController>(bingoBunniesParent.GetComponentsInChildren<ShopBunnyController>(true));

        allBunnies = new List<ShopBunnyController>();
        allBunnies.AddRange(epicBunnies);
        allBunnies.AddRange(rareBunnies);
        allBunnies.AddRange(commonBunnies);
        allBunnies.AddRange(mountainBunnies);
        allBunnies.AddRange(bingoBunnies);
        
        List<ShopBunnyController> shopBunnies = new List<ShopBunnyController>();
        shopBunnies.AddRange(epicBunnies);
        shopBunnies.AddRange(rareBunnies);
        shopBunnies.AddRange(commonBunnies);
        
        // Only bunnies under the three shop parents are checked. SHOP-category bunnies keep their
        // current active state. Any other category is shown only when its bunnyId is in
        // BunniesManager.Instance.PremiumBunnies and is deactivated otherwise.
        foreach (ShopBunnyController premiumBunny in shopBunnies)
        {
            if (premiumBunny.category != ShopBunnyController.Category.SHOP)
            {
                Debug.Log("Premium Bunny: " + premiumBunny.bunnyId);
                premiumBunny.gameObject.SetActive(BunniesManager.Instance.PremiumBunnies.Exists(id => id == premiumBunny.bunnyId));
            }
        }
    }    

    public void Show()
    {
        // Must come before ShowPanel and RefreshBunnyStates, because both read allBunnies, and
        // RefreshBunnyStates logs an error and does nothing while it is null.
        InitShopBunnies();

        UIManager.Instance.ActiveUI = this;

        gameObject.SetActive(true);

        // Passing false writes the count without firing the carrot icon's "Animate" trigger on
        // open.
        UpdateCarrotsText(false);

        DisablePopups();

        // Show always opens on the first panel, and ShowPanel(0) also refreshes bunny states.
        ShowPanel(0);

        shopPopupsContainer.gameObject.SetActive(false);

        newBunnyAnimation.Reset();
        gachapon.Reset();

        RefreshBunnyStates();
        
        foreach (GameObject go in noPromoElements)
        {
            go.SetActive(MonetizationManager.noPromo);
        }
        foreach (GameObject go in chineseNewYearElements)
        {
            go.SetActive(MonetizationManager.isChineseNewYearPromo);
        }
        foreach (GameObject go in easterElements)
        {
            go.SetActive(MonetizationManager.isEasterPromo);
        }
        foreach (GameObject go in childrensDayElements)
        {
            go.SetActive(MonetizationManager.isChildrensDayPromo);
        }
        foreach (GameObject go in taotaoElements)
        {
            go.SetActive(MonetizationManager.isTaotaoPromo);
        }
        foreach (GameObject go in worldCupElements)
        {
            go.SetActive(MonetizationManager.isWorldCupPromo);
        }
        foreach (GameObject go in teachersDayElements)
        {
            go.SetActive(MonetizationManager.isTeachersDayPromo);
        }
        foreach (GameObject go in halloweenElements)
        {
            go.SetActive(MonetizationManager.isHalloweenPromo);
        }
        foreach (GameObject go in christmasElements)
        {
            go.SetActive(MonetizationManager.isChristmasPromo);
        }
        foreach (GameObject go in chineseNewYear2019Elements)
        {
            go.SetActive(MonetizationManager.isChineseNewYear2019Promo);
        }

        // ResetTriggers returns early while the object is inactive in the hierarchy. Here it does
        // its work because the object was activated earlier in this method.
        ResetTriggers();
        animator.SetTrigger("Show");

        // Opening the screen clears the player's new-bunnies flag.
        PlayerDataManager.Instance.NewBunniesAvailable = false;
    }
    
    public void Hide(bool immediately = false)
    {
        // ActiveUI is cleared only when it is this screen, matched by name. This happens even if
        // the object is already inactive, so a second Hide call is harmless.
        if (UIManager.Instance.ActiveUI != null && UIManager.Instance.ActiveUI.Name == Name)
        {
            UIManager.Instance.ActiveUI = null;
        }

        if (!gameObject.activeSelf)
        {
            return;
        }

        // With immediately set, the object is deactivated without animation. Otherwise it stays
        // active, and only the gachapon background is hidden and the "Hide" trigger set.
        if (immediately)
        {
            gameObject.SetActive(false);
        }
        else
        {
            ResetTriggers();
            
            gachapon.ball.HideBackground();
            
            animator.SetTrigger("Hide");
        }
    }
    
    /// <summary>
    /// Opens panel 3 scrolled to the bottom. The tab buttons are disabled after ShowPanel because
    /// ShowPanel makes every non-current tab interactable again.
    /// </summary>
    public void OnShownFromBingo()
    {
        ShowPanel(3);
        ScrollToBottom();
        
        foreach (Button tabButton in tabs_Disabled)
        {
            tabButton.interactable = false;
        }

        didComeFromBingo = true;
    }

    /// <summary>
    /// Makes every tab button interactable, including the current tab's, then reopens the game over
    /// UI without hiding this screen first.
    /// </summary>
    public void OnReturnToBingoScreen()
    {
        foreach (Button tabButton in tabs_Disabled)
        {
            tabButton.interactable = true;
        }

        didComeFromBingo = false;
        
        UIManager.Instance.ShowGameOverUI(GameManager.Instance.isNewHighscore, hideOtherImmediately : false);
    }
    
    /// <summary>
    /// Back is handled in priority order: close an open popup, else return to bingo, else resume a
    /// paused trial timer and go to the main menu. The last two happen only when this screen is the
    /// active UI.
    /// </summary>
    public void OnBackClick()
    {
        if (isPopupActive)
        {
            HidePopup();
        }
        else
        {
            if (UIManager.Instance.ActiveUI.Name == Name)
            {
                if (didComeFromBingo)
                {
                    OnReturnToBingoScreen();
                }
                else
                {
                    
                    // A trial bunny's timer that was paused while on this screen is unpaused and
                    // marked ready before the main menu opens.
                    if (PlayerDataManager.Instance.IsBunnyTrialActive && TimerUIController.Instance.PauseTimer)
                    {
                        Debug.Log("back from the shop bunnies");
                        TimerUIController.Instance.PauseTimer = false;
                        TimerUIController.Instance.SetTrialTimeReady(true);
                    }
                    UIManager.Instance.ShowMainMenuUI(true);
                }
            }
        }
    }


    public void ScrollToBottom()
    {
        // In a ScrollRect, a vertical normalized position of 0 is the bottom and 1 is the top.
        // This call requires a ScrollRect on panels[3].
        panels[3].gameObject.GetComponent<ScrollRect>().verticalNormalizedPosition = 0;
    }
    
    /// <summary>
    /// Panels 0, 2 and 3 refresh bunny states. Panel 1 resets the gachapon and shows its popup. For
    /// example, with four panels and panelIndex 2, only panels[2] and tabs_Enabled[2] are active,
    /// and tabs_Disabled[2] is the one non-interactable button. An index outside the array hides
    /// every panel.
    /// </summary>
    public void ShowPanel(int panelIndex)
    {
        switch (panelIndex)
        {
            case 0:
            case 2:
            case 3:
                RefreshBunnyStates();
                break;
            case 1:
                gachapon.Reset();
                gachaponPopup.gameObject.SetActive(true);
                break;
            default:
                break;
        }

        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].gameObject.SetActive(i == panelIndex);
            tabs_Enabled[i].gameObject.SetActive(i == panelIndex);
            tabs_Disabled[i].interactable = i != panelIndex;
        }
    }

    /// <summary>
    /// Clears the selection flag on every collected bunny, mountain and bingo ones included.
    /// </summary>
    public void DeselectShopBunnies()
    {
        foreach (ShopBunnyController bunny in allBunnies)
        {
            bunny.IsSelected = false;
        }
    }

    /// <summary>
    /// Asks each bunny to redraw from its own state; this class holds no per-bunny ownership data.
    /// </summary>
    public void RefreshBunnyStates()
    {
        if (allBunnies == null)
        {
            Debug.LogError("[BunniesUIController] allBunnies is NULL");
            return;
        }
        foreach (ShopBunnyController bunny in allBunnies)
        {
            bunny.ShowState();
        }
    }

    /// <summary>
    /// With no argument, the stored pressedShopBunny is reused; with an argument, that bunny
    /// becomes the stored one. While the screen was opened from bingo, no popup opens.
    /// </summary>
    public void ShowPopup(ShopBunnyController shopBunny = null)
    {
        if (didComeFromBingo)
        {
            return;
        }
        
        if (shopBunny == null)
        {
            shopBunny = pressedShopBunny;
        }
        else
        {
            pressedShopBunny = shopBunny;
        }

        // The container is activated before the category is checked, so FREE or unmatched
        // categories return with the container on, no popup visible and isPopupActive unchanged.
        shopPopupsContainer.gameObject.SetActive(true);
        
        // Counts as online only when the device has a network path and Unity's codeless IAP
        // listener has both its store controller and extension provider. Premium categories show
        // noInternetPopup otherwise.
        bool hasInternet = Application.internetReachability != NetworkReachability.NotReachable && UnityEngine.Purchasing.CodelessIAPStoreListener.Instance.StoreController != null && UnityEngine.Purchasing.CodelessIAPStoreListener.Instance.ExtensionProvider != null;

        foreach (RectTransform popup in popups)
        {
            popup.gameObject.SetActive(false);
        }

        RectTransform popupToShow = null;

        switch (shopBunny.category)
        {
            case ShopBunnyController.Category.FREE:
                break;
            case ShopBunnyController.Category.SHOP:
                // The price is compared to the current balance. For example, with 150 carrots a
                // 200-carrot bunny opens the get-carrots popup, while with 300 carrots it opens
                // the buy popup.
                if (PlayerDataManager.Instance.Carrots < shopBunny.carrotPrice)
                {
                    popupToShow = getCarrotsPopup;
                }
                else
                {
                    popupToShow = shopBunnyPopup;
                    // The localized Buy_ text has its "_" replaced by the bunny name, and the
                    // localized question mark is appended. pressedShopBunny is the same bunny as
                    // shopBunny here, since both were set above.
                    shopBunnyPopupText.text = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.Buy_).Replace("_", pressedShopBunny.BunnyName) + LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.QuestionMark);
                    shopBunnyPopupPrice.text = shopBunny.carrotPrice.ToString();
                }
                break;
            case ShopBunnyController.Category.MOUNTAIN:
                popupToShow = mountainBunnyPopup;
                if (shopBunny.locked || shopBunny.secret)
                {
                    unlockAtMountainText.text = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.UnlockAtMountain).Replace("_", "???");
                }
                else
                {
                    unlockAtMountainText.text = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.UnlockAtMountain).Replace("_", shopBunny.mountainUnlockedAt.ToString());
                }
                
                break;
            case ShopBunnyController.Category.BINGO:
                popupToShow = bingoBunnyPopup;
                if (!shopBunny.locked && !shopBunny.secret)
                {
                    mountainBunnyPopupNumber.text = shopBunny.mountainUnlockedAt.ToString();    
                }
                
                break;
            case ShopBunnyController.Category.PREMIUM1:
                popupToShow = (hasInternet ? premiumBunny1Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM3:
                popupToShow = (hasInternet ? premiumBunny3Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM4:
                popupToShow = (hasInternet ? premiumBunny4Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM5:
                popupToShow = (hasInternet ? premiumBunny5Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM6:
                popupToShow = (hasInternet ? premiumBunny6Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM7:
                popupToShow = (hasInternet ? premiumBunny7Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM8:
                popupToShow = (hasInternet ? premiumBunny8Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM9:
                popupToShow = (hasInternet ? premiumBunny9Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM13:
                popupToShow = (hasInternet ? premiumBunny13Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM14:
                popupToShow = (hasInternet ? premiumBunny14Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM15:
                popupToShow = (hasInternet ? premiumBunny15Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM16:
                popupToShow = (hasInternet ? premiumBunny16Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM17:
                popupToShow = (hasInternet ? premiumBunny17Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM18:
                popupToShow = (hasInternet ? premiumBunny18Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM19:
                popupToShow = (hasInternet ? premiumBunny19Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM21:
                popupToShow = (hasInternet ? premiumBunny21Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM22:
                popupToShow = (hasInternet ? premiumBunny22Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM24:
                popupToShow = (hasInternet ? premiumBunny24Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM25:
                popupToShow = (hasInternet ? premiumBunny25Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM26:
                popupToShow = (hasInternet ? premiumBunny26Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM27:
                popupToShow = (hasInternet ? premiumBunny27Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM28:
                popupToShow = (hasInternet ? premiumBunny28Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM29:
                popupToShow = (hasInternet ? premiumBunny29Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM30:
                popupToShow = (hasInternet ? premiumBunny30Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM31:
                popupToShow = (hasInternet ? premiumBunny31Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM32:
                popupToShow = (hasInternet ? premiumBunny32Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM33:
                popupToShow = (hasInternet ? premiumBunny33Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM34:
                popupToShow = (hasInternet ? premiumBunny34Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM35:
                popupToShow = (hasInternet ? premiumBunny35Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM38:
                popupToShow = (hasInternet ? premiumBunny38Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM39:
                popupToShow = (hasInternet ? premiumBunny39Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM40:
                popupToShow = (hasInternet ? premiumBunny40Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM41:
                popupToShow = (hasInternet ? premiumBunny41Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM42:
                popupToShow = (hasInternet ? premiumBunny42Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM43:
                popupToShow = (hasInternet ? premiumBunny43Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM44:
                popupToShow = (hasInternet ? premiumBunny44Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM45:
                popupToShow = (hasInternet ? premiumBunny45Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM46:
                popupToShow = (hasInternet ? premiumBunny46Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM47:
                popupToShow = (hasInternet ? premiumBunny47Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM48:
                popupToShow = (hasInternet ? premiumBunny48Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM49:
                popupToShow = (hasInternet ? premiumBunny49Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM50:
                popupToShow = (hasInternet ? premiumBunny50Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM51:
                popupToShow = (hasInternet ? premiumBunny51Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM52:
                popupToShow = (hasInternet ? premiumBunny52Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM53:
                popupToShow = (hasInternet ? premiumBunny53Popup : noInternetPopup);
                break;
            case ShopBunnyController.Category.PREMIUM54:
                popupToShow = (hasInternet ? premiumBunny54Popup : noInternetPopup);
                break;
            default:
                break;
        }

        // Returning here skips the animator trigger, so isPopupActive stays as it was.
        if (popupToShow == null)
        {
            return;
        }

        popupToShow.gameObject.SetActive(true);

        ResetTriggers();
        animator.SetTrigger("ShowPopup");
        isPopupActive = true;
    }

    /// <summary>
    /// Swaps the buy popup for the share popup, triggers the popup animation, then asks
    /// NativeShareManager to snapshot and share.
    /// </summary>
    private void ShowSharePopup()
    {
        shopBunnyPopup.gameObject.SetActive(false);
        sharePopup.gameObject.SetActive(true);

        ResetTriggers();
        animator.SetTrigger("ShowPopup");
        isPopupActive = true;

        NativeShareManager.Instance.TakeSnapshotAndShare();
    }

    /// <summary>
    /// Only triggers the close animation and clears the flag. The popup GameObjects stay active
    /// until the next ShowPopup or DisablePopups turns them off.
    /// </summary>
    public void HidePopup()
    {
        ResetTriggers();
        animator.SetTrigger("HidePopup");
        isPopupActive = false;
    }

    /// <summary>
    /// OnGachaponComplete calls this so the reveal overlay can play. UnhideTopUI sets the matching
    /// trigger to bring the top UI back.
    /// </summary>
    public void HideTopUI()
    {
        ResetTriggers();
        animator.SetTrigger("HideTopUI");
    }

    public void UnhideTopUI()
    {
        ResetTriggers();
        animator.SetTrigger("UnhideTopUI");
    }

    /// <summary>
    /// Only records the bunny; opening a popup for it is left to ShowPopup.
    /// </summary>
    public void OnBunnyClick(ShopBunnyController bunny)
    {
        pressedShopBunny = bunny;
    }
    
    /// <summary>
    /// The balance is checked again at buy time, so a press with too few carrots does nothing.
    /// </summary>
    public void OnBuyBunnyClick()
    {
        if (PlayerDataManager.Instance.Carrots < pressedShopBunny.carrotPrice)
        {
            return;
        }
        
        Debug.Log("[BunnyUI] Play PURCHASENEW");
        SfxManager.Instance.PlaySfx(SfxManager.SfxAudioId.PURCHASENEW);
        
        // The price is deducted before ownership is granted. For example, 500 carrots and a
        // 300-carrot bunny leave 200.
        PlayerDataManager.Instance.Carrots -= pressedShopBunny.carrotPrice;
        AnalyticsManager.Instance.CarrotsSpent(pressedShopBunny.carrotPrice, "bunny");

        AnalyticsManager.Instance.BunnyPurchased(pressedShopBunny.BunnyName);
        // A separate trial-conversion event is logged when the bought bunny is the one most
        // recently tried.
        if (pressedShopBunny.bunnyId == PlayerDataManager.Instance.LastUsedTrialBunnyId)
        {
            AnalyticsManager.Instance.TrialBunnyPurchased(pressedShopBunny.BunnyName);
        }

        PlayerDataManager.Instance.SetBunnyOwnership(pressedShopBunny.bunnyId, true);

        // ShowState runs after SetBunnyOwnership so the bunny redraws as owned before it is
        // selected and revealed.
        pressedShopBunny.ShowState();
        pressedShopBunny.SelectBunny();
        
        UpdateCarrotsText();
        
        HidePopup();
        
        newBunnyAnimation.ShowPremiumBunny(pressedShopBunny.BunnyName, pressedShopBunny.bunnySprite.sprite, pressedShopBunny.bunnyId);
    }

    public void OnGetCarrotsClick()
    {
        UIManager.Instance.ShowCarrotShopUI(false);
    }

    /// <summary>
    /// A spin costs 2000 carrots. With 1999 the get-carrots popup opens, built by hand here because
    /// ShowPopup is not used. With 2500, 500 carrots remain and the spin starts.
    /// </summary>
    public void OnGachaponButtonClick()
    {
        foreach (RectTransform popup in popups)
        {
            popup.gameObject.SetActive(false);
        }

        RectTransform popupToShow = null;
        if (PlayerDataManager.Instance.Carrots < 2000)
        {
            shopPopupsContainer.gameObject.SetActive(true);
            popupToShow = getCarrotsPopup;
            popupToShow.gameObject.SetActive(true);

            ResetTriggers();
            animator.SetTrigger("ShowPopup");
            isPopupActive = true;
        }
        else
        {
            PlayerDataManager.Instance.Carrots -= 2000;
            UpdateCarrotsText();
            gachaponPopup.gameObject.SetActive(false);
            gachapon.PlayGachapon();
            // GachaponTried is only ever set to true, on the first paid spin or finished ad.
            if (!PlayerDataManager.Instance.GachaponTried)
            {
                PlayerDataManager.Instance.GachaponTried = true;
            }
        }
    }

    public void OnWatchGachaponVideoClick()
    {
        // Audio is muted before the ad, and the callback unmutes it whatever the result.
        GameManager.Instance.MuteAudioForAds();
        MonetizationManager.Instance.ShowRewardedVideoAd(OnWatchedGachaponVideoCallback, MonetizationManager.RewardedAdId.GACHAPON);
    }

    public void OnWatchedGachaponVideoCallback(MonetizationManager.AdResult result)
    {
        GameManager.Instance.UnMuteAudioForAds();
        // The ad button is hidden for every result. Finished closes the gachapon popup, marks
        // gachapon as tried and logs the ad; Failed and Skipped show the disabled button instead.
        gachaponVideoAdButton.gameObject.SetActive(false);
        switch (result)
        {
            case MonetizationManager.AdResult.Finished:
                gachaponPopup.gameObject.SetActive(false);
                if (!PlayerDataManager.Instance.GachaponTried)
                {
                    PlayerDataManager.Instance.GachaponTried = true;
                }
                AnalyticsManager.Instance.VideoAdWatched("gachapon");
                break;
            case MonetizationManager.AdResult.Failed:
                gachaponDisabledVideoAdButton.gameObject.SetActive(true);
                break;
            case MonetizationManager.AdResult.Skipped:
                gachaponDisabledVideoAdButton.gameObject.SetActive(true);
                break;
        }
        
    }

    /// <summary>
    /// The won bunny is activated whether or not it is already owned. A duplicate refunds 1000
    /// carrots, half the 2000 spin cost; a new bunny becomes owned. The input blocker is removed
    /// after the overlay starts.
    /// </summary>
    public void OnGachaponComplete()
    {
        BunniesManager.BunnyId bunnyId = gachapon.bunnyId;
        
        Bunny bunny = gachapon.bunny;
        
        BunniesManager.Instance.ActivateBunny(bunnyId);
        
        Debug.Log("Gachapon Complete");
        HideTopUI();
        
        if (PlayerDataManager.Instance.GetBunnyOwnership(bunnyId))
        {
            Debug.Log("Got an owned bunny!");
            PlayerDataManager.Instance.Carrots += 1000;
            newBunnyAnimation.ShowGachaponCarrotRefundUIOverlay(bunny.BunnyName, bunnyId);
        }
        else
        {
            PlayerDataManager.Instance.SetBunnyOwnership(bunny.bunnyId, true);    
            newBunnyAnimation.ShowGachaponUIOverlay(bunny.BunnyName, bunnyId);
        }
        EnableInput();
    }

    /// <summary>
    /// Logs the trial using the active bunny, which OnGachaponComplete just activated, then starts
    /// a game with Play(false).
    /// </summary>
    public void OnGachaponTryClick()
    {
        gachapon.ball.HideBackground();
        
        AnalyticsManager.Instance.TrialBunnyTried(BunniesManager.Instance.GetBunny(BunniesManager.Instance.ActiveBunnyId).BunnyName, true);
        
        AnalyticsManager.Instance.UsedGachapon();
        GameManager.Instance.Play(false);
    }

    #region Trial Bunnies

    public void OnTrialBunny()
    {
        BunniesManager.BunnyId bunnyId = trialBunny.bunnyId;
        Bunny bunny = trialBunny.bunny;
    }
    
    /// <summary>
    /// Records the bunny in use and the trial bunny's id before switching. The trial timer is reset
    /// and shown only when no trial is active yet; an ongoing trial keeps its time, and the trial
    /// bunny is simply activated again before play.
    /// </summary>
    public void OnTrialBunnyClick()
    {
        PlayerDataManager.Instance.LastUsedOwnedBunnyId = PlayerDataManager.Instance.ActiveBunnyId;
        PlayerDataManager.Instance.LastUsedTrialBunnyId = trialBunny.bunnyId;

        // If trial is not active yet, activate it
        if (!PlayerDataManager.Instance.IsBunnyTrialActive)
        {
            PlayerDataManager.Instance.IsBunnyTrialActive = true;
            PlayerDataManager.Instance.LastTimeTrialInGame = 0;

            UIManager.Instance.timerUI.Show();
            UIManager.Instance.timerUI.SetTrialTimeReady(true);
            AnalyticsManager.Instance.TrialBunnyTried(BunniesManager.Instance.GetBunny(trialBunny.bunnyId).BunnyName, false);
        }

        BunniesManager.Instance.ActivateBunny(trialBunny.bunnyId);
    
        GameManager.Instance.Play(true);
    }

    /// <summary>
    /// Used after a real-money purchase, so no carrots are deducted. All bunny states refresh
    /// first, then the stored bunny is selected and revealed if one was pressed.
    /// </summary>
    public void OnPurchaseCompleted()
    {
        HidePopup();
        RefreshBunnyStates();
        if (pressedShopBunny != null)
        {
            pressedShopBunny.ShowState();
            pressedShopBunny.SelectBunny();
            newBunnyAnimation.ShowPremiumBunny(pressedShopBunny.BunnyName, pressedShopBunny.bunnySprite.sprite, pressedShopBunny.bunnyId);
        }
    }
    #endregion



    public void LoadShopBunnies()
    {
    }
    
    /// <summary>
    /// By default the carrot icon's "Animate" trigger also fires; Show passes false to skip it.
    /// </summary>
    public void UpdateCarrotsText(bool animate = true)
    {
        carrotsText.text = PlayerDataManager.Instance.Carrots.ToString();
        if (animate)
        {
            carrotIcon.SetTrigger("Animate");
        }
    }

    public void EnableInput()
    {
        inputBlocker.gameObject.SetActive(false);
    }

    public void DisableInput()
    {
        inputBlocker.gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns off the container and only the shop, get-carrots and mountain popups, then clears the
    /// popup flag.
    /// </summary>
    public void DisablePopups()
    {
        shopPopupsContainer.gameObject.SetActive(false);
        mountainBunnyPopup.gameObject.SetActive(false);
        getCarrotsPopup.gameObject.SetActive(false);
        shopBunnyPopup.gameObject.SetActive(false);

        isPopupActive = false;
    }
    
    /// <summary>
    /// Every SetTrigger in this class follows this call, so only the newest of the seven triggers
    /// stays pending on the animator.
    /// </summary>
    private void ResetTriggers()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        animator.ResetTrigger("Idle");
        animator.ResetTrigger("Show");
        animator.ResetTrigger("Hide");
        animator.ResetTrigger("ShowPopup");
        animator.ResetTrigger("HidePopup");
        animator.ResetTrigger("HideTopUI");
        animator.ResetTrigger("UnhideTopUI");
    }
    
    
    #region Trial Bunny Functions
    /// <summary>
    /// Opens the popup for the first bunny in allBunnies with this id. If none matches, Find
    /// returns null and ShowPopup falls back to pressedShopBunny.
    /// </summary>
    public void ShowBuyTrialBunnyPopup(BunniesManager.BunnyId bunnyId)
    {
        ShowPopup(allBunnies.Find(bunny => bunny.bunnyId == bunnyId));
    }

    /// <summary>
    /// Nothing happens unless a trial is active. The trial ends when its timer was shown from
    /// in-game or the trial bunny is now owned; the timer is unpaused, its box hidden, and play
    /// resumes only in the in-game case.
    /// </summary>
    public void TrialBunnyPurchaseComplete()
    {

        if (PlayerDataManager.Instance.IsBunnyTrialActive)
        {
            if (TimerUIController.Instance.WasShownFromInGame ||
                PlayerDataManager.Instance.GetBunnyOwnership(BunniesManager.Instance.ActiveTrialBunnyId))
            {
                PlayerDataManager.Instance.IsBunnyTrialActive = false;
                TimerUIController.Instance.PauseTimer = false;
                TimerUIController.Instance.trialTimerBox.SetActive(false);
                if (TimerUIController.Instance.WasShownFromInGame)
                {
                    GameManager.Instance.Play(true);
                }
            }
        }
    }

    /// <summary>
    /// Ends the game only when a trial is active and the timer UI was shown from in-game.
    /// </summary>
    public void BunnyTrialEnd()
    {
        if (PlayerDataManager.Instance.IsBunnyTrialActive && UIManager.Instance.timerUI.WasShownFromInGame)
        {
            GameManager.Instance.OnGameOver();
        }
    }
    #endregion
}
