/*
 * Acts as the central screen switcher. Each Show… method hides other screens where needed, shows
 * its target through IUIController and records it in ActiveUI, and Update uses ActiveUI to send
 * the Escape key to the current screen's OnBackClick. Several methods also keep the
 * trial-character timer in step with PlayerDataManager: game over pauses it, and entering the game
 * or the main menu can resume it. Awake enables or disables platform- and publisher-specific
 * objects and shrinks the title and play button on wider screens.
 */
using UnityEngine;


public class UIManager : MonoBehaviour
{
    public UIContainer uiContainer;

    public MainMenuUIController mainMenuUI;
    public BunniesUIController bunniesUI;
    public CarrotShopUIController carrotShopUI;

    public InGameUIController inGameUI;
    public GameOverUIController gameOverUI;
    public SettingsUIController settingsUI;
    public CreditsUIController creditsUI;
    public GooglePlayGamesUIController googlePlayGamesUI;
    public BingoUIController bingoUI;
    public PeakRewardUIController peakRewardUI;
    public TutorialUIController tutorialUI;
    public HowToPlayUIController howToPlayUI;
    public TimerUIController timerUI;
    public GameObject playButton;

    public GameObject parentTitleImage;

    [Header("Platform-Specific")]
    public GameObject[] androidOnlyUi;
    public GameObject[] iosOnlyUi;

    [Header("Publisher-Specific")]
    public GameObject[] cmgeOnlyUi;
    public GameObject[] appsoluteOnlyUi;

    [HideInInspector]
    public IUIController ActiveUI;

    /// <summary>
    /// A cached value of zero or less causes a fresh NameToID lookup on every read.
    /// </summary>
    int _uiOverlaySortingLayer = 0;
    public int UIOverlaySortingLayer
    {
        get
        {
            if(_uiOverlaySortingLayer <= 0)
            {
                _uiOverlaySortingLayer = SortingLayer.NameToID("UIOverlay");
            }

            return _uiOverlaySortingLayer;
        }
    }

    private static UIManager _instance;
    public static UIManager Instance
    {
        get
        {
            if(_instance == null)
            {
                // The lookup uses the type name, so the scene object must be named exactly
                // UIManager; a log line is written each time the lookup runs.
                GameObject go = GameObject.Find(typeof(UIManager).Name);
                Debug.Log("Finding: " + typeof(UIManager).Name);
                if (go != null)
                    _instance = go.GetComponent<UIManager>();
            }
            return _instance;
        }

        private set
        {
            _instance = value;
        }
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // Bingo's static instance is assigned and initialized here, so BingoUIController.instance
        // is available once this Awake has run.
        BingoUIController.instance = bingoUI;
        bingoUI.Initialize();

        // Android-only objects are enabled and iOS-only objects disabled, except in an iOS build.
#if UNITY_IOS
        bool isIos = true;
#else
        bool isIos = false;
#endif
        foreach(GameObject go in androidOnlyUi)
        {
            go.SetActive(!isIos);
        }

        foreach(GameObject go in iosOnlyUi)
        {
            go.SetActive(isIos);
        }


        foreach(GameObject go in cmgeOnlyUi)
        {
            go.SetActive(PublisherManager.Instance.ActiveBranding == PublisherManager.BrandingOptions.CMGE_FATBUNNY);
        }

        foreach(GameObject go in appsoluteOnlyUi)
        {
            go.SetActive(PublisherManager.Instance.ActiveBranding == PublisherManager.BrandingOptions.APPSOLUTE);
        }
        
        // Compares the screen against a 3:4 ratio; screenRatioDetector explains the thresholds.
        screenRatioDetector(3, 4);
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && ActiveUI != null)
        {
            ActiveUI.OnBackClick();
        }
    }

    public void ShowMainMenuUI(bool slide=false)
    {
        if (slide)
        {
            HideAllUI();
            mainMenuUI.ShowSlide();
        }
        else
        {
            ShowUI(mainMenuUI, true, false);
        }

        ActiveUI = mainMenuUI;

        // Because ActiveUI was just set to mainMenuUI, the names always match, so this flag is
        // always true at this point.
        bool mainMenuIsOpen = ActiveUI.Name == this.mainMenuUI.Name;

        // Timer
        if (PlayerDataManager.Instance.IsBunnyTrialActive && mainMenuIsOpen)
        {
            // OnMainMenumIsOpen
            timerUI.WasShownFromMainMenu = mainMenuIsOpen;
            timerUI.WasShownFromInGame = false;

            timerUI.Show();

            // A positive LastTimeTrialInGame unpauses the timer and marks the trial as ready;
            // otherwise the timer is shown but marked not ready.
            if (PlayerDataManager.Instance.LastTimeTrialInGame > 0)
            {
                timerUI.PauseTimer = false;
                timerUI.SetTrialTimeReady(true);
            }
            else
            {
                timerUI.SetTrialTimeReady(false);
            }
        }
    }

    public void ShowBunniesUI(bool fromMainMemu=false)
    {
        if (fromMainMemu)
        {
            mainMenuUI.HideSlide();
        }
        else
        {
            HideAllUI();
        }

        // hideOtherUI is false because the branch above has already hidden the main menu or all
        // screens.
        ShowUI(bunniesUI, false, false);
        ActiveUI = bunniesUI;
    }

    public void ShowCarrotShopUI(bool fromMainMemu=false)
    {
        if (fromMainMemu)
        {
            mainMenuUI.HideSlide();
        }
        else
        {
            HideAllUI();
        }

        ShowUI(carrotShopUI, false, false);

        ActiveUI = carrotShopUI;
    }

    public void ShowInGameUI(bool hideOtherImmediately=false)
    {
        ShowUI(inGameUI, true, hideOtherImmediately);
        ActiveUI = inGameUI;

        if (PlayerDataManager.Instance.IsBunnyTrialActive)
        {
            // OnInGameIsOpen
            timerUI.WasShownFromMainMenu = false;
            timerUI.WasShownFromInGame = true;

            // Resumes only a timer that was paused, which is the pause set by ShowGameOverUI.
            if (timerUI.PauseTimer)
            {
                timerUI.PauseTimer = false;
                timerUI.SetTrialTimeReady(true);
            }
        }
    }

    public void ShowGameOverUI(bool isNewHighscore=false, bool hideOtherImmediately=false)
    {
        ShowUI(gameOverUI, true, hideOtherImmediately);
        gameOverUI.ShowNewHighscoreImage(isNewHighscore);

        if(PlayerDataManager.Instance.IsBunnyTrialActive)
        {
            timerUI.PauseTimer = true;
        }

        // A remaining time of exactly zero still counts as available, so the buy-trial popup shows
        // at 0 seconds; a negative value falls through to the due-popup check.
        if (PlayerDataManager.Instance.IsBunnyTrialActive && timerUI.timeRemaining.TotalSeconds >= 0)
        {
            // trail bunny still available when die
            gameOverUI.ShowBuyTrialBunnyPopup(true);
        }
        else
        {
            gameOverUI.ShowTrialBunnyPopup(PlayerDataManager.Instance.TrialBunnyPopupDue);
        }

        ActiveUI = gameOverUI;
    }

    public void ShowPeakRewardUI(string bunnyName, bool hideOtherImmediately=false)
    {
        peakRewardUI.SetBunnyName(bunnyName);
        ShowUI(peakRewardUI, true, hideOtherImmediately);
        ActiveUI = peakRewardUI;
    }

    public void ShowSettingsUI(bool fromMainMenu=false)
    {
        if (fromMainMenu)
        {
            mainMenuUI.HideSlide();
        }
        else
        {
            HideAllUI();
        }

        ShowUI(settingsUI, false, false);
        ActiveUI = settingsUI;
    }

    public void ShowCreditsUI(bool hideOtherImmediately=false)
    {
        ShowUI(creditsUI, true, hideOtherImmediately);
        ActiveUI = creditsUI;
    }

    public void ShowGooglePlayGamesUI(bool hideOtherImmediately=false)
    {
        ShowUI(googlePlayGamesUI, true, hideOtherImmediately);
        ActiveUI = googlePlayGamesUI;
    }

    public void ShowTutorialUI()
    {
        ShowUI(tutorialUI, false, false);
        ActiveUI = tutorialUI;
    }

    public void ShowBingoUI(bool showBackButton)
    {
        // Reads ActiveUI before replacing it, so this requires a non-null ActiveUI; coming from
        // the main menu or bunnies screen marks bingo as shown from the main menu.
        bool fromMainMenu = ActiveUI.Name == this.mainMenuUI.Name || ActiveUI.Name == this.bunniesUI.Name;

        BingoUIController.instance.WasShownFromMainMenu = fromMainMenu;

        ShowUI(bingoUI, true, false);

        if (showBackButton)
        {
            bingoUI.ShowBackButton();
        }
        else
        {
            bingoUI.HideBackButton(true);
        }

        ActiveUI = bingoUI;
    }

    public void ShowHowToPlayUI()
    {
        ShowUI(howToPlayUI, false, false);
        ActiveUI = howToPlayUI;
    }

    /// <summary>
    /// With hideOtherUI false, the target is layered over whatever is already showing.
    /// </summary>
    public void ShowUI(IUIController ui, bool hideOtherUI, bool hideImmediately)
    {
        if (hideOtherUI)
            HideAllUI(hideImmediately);
            
        ui.Show();
    }

    /// <summary>
    /// timerUI is not in this list, so switching screens with this method never hides the timer.
    /// </summary>
    public void HideAllUI(bool hideImmediately=false)
    {
        mainMenuUI.Hide(hideImmediately);
        inGameUI.Hide(hideImmediately);
        gameOverUI.Hide(hideImmediately);
        settingsUI.Hide(hideImmediately);
        creditsUI.Hide(hideImmediately);
        googlePlayGamesUI.Hide(hideImmediately);
        peakRewardUI.Hide(hideImmediately);
        bingoUI.Hide(hideImmediately);
        bunniesUI.Hide(hideImmediately);
        carrotShopUI.Hide(hideImmediately);
        tutorialUI.Hide(hideImmediately);
        howToPlayUI.Hide(hideImmediately);
    }

    /// <summary>
    /// For example, with 3 and 4 the target is 0.75. A 1080×1920 screen (0.5625) is narrower and
    /// left unchanged, while a 1536×2048 screen (0.75) scales the play button to 0.7, moves the
    /// title down 60 units and scales it to 0.75. The method is called only once from Awake, so the
    /// offset is never applied twice.
    /// </summary>
    public void screenRatioDetector(float ratiox , float ratioy)
    {
        // ratio to be compaired
        float targetRatio = ratiox / ratioy;
        // current device's ratio
        float deviceRatio = (float)Screen.width / (float)Screen.height;
        
        Vector2 titlePosition = parentTitleImage.GetComponent<RectTransform>().anchoredPosition;
        // if is at least as wide
        if (targetRatio <= deviceRatio)
        {
            playButton.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
            parentTitleImage.GetComponent<RectTransform>().anchoredPosition = new Vector3(titlePosition.x, titlePosition.y - 60);
            parentTitleImage.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
        }
    }

    public void ShowBuyTrialBunnyPopup(BunniesManager.BunnyId bunnyId)
    {
        bunniesUI.ShowBuyTrialBunnyPopup(bunnyId);
    }
}
