using UnityEngine;
using UnityEngine.Advertisements;
using System;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security.Cryptography.X509Certificates;

public class MonetizationManager : MonoBehaviour
{
    public enum RewardedAdId { NONE, CONTINUE, FREECARROTS, GIFT, GACHAPON, TRAJECTORY, HEADSTART, DOUBLECARROTS };
    #region PROMO DATE
    public static readonly System.DateTime promoStartDate = new System.DateTime(2018, 2, 3);
    public static readonly System.DateTime promoEndDate = new System.DateTime(2018, 2, 28);
    public static readonly bool isChineseNewYearPromo = false;
    public static readonly bool isEasterPromo = false;
    public static readonly bool isChildrensDayPromo = false;
    public static readonly bool isTaotaoPromo = false;
    public static readonly bool isWorldCupPromo = false;
    public static readonly bool isTeachersDayPromo = false;
    public static readonly bool isHalloweenPromo = false;
    public static readonly bool isChristmasPromo = false;
    public static readonly bool isChineseNewYear2019Promo = false;
    public static readonly bool noPromo = !(isChineseNewYearPromo || isEasterPromo || isChildrensDayPromo || isTaotaoPromo || isWorldCupPromo || isTeachersDayPromo || isHalloweenPromo || isChristmasPromo || isChineseNewYear2019Promo);
    #endregion
    #region UNITY ADS
    public readonly string UNITYADS_DORSALIO_ID_ANDROID;
    public readonly string UNITYADS_DORSALIO_ID_IOS;
    public readonly string UNITYADS_TORNERELOID_ID_ANDROID = "UNITY_ADS_GAME_ID_ANDROID";
    public readonly string UNITYADS_TORNERELOID_ID_IOS = "UNITY_ADS_GAME_ID_IOS";
    public static string UNITYADS_CONTINUE = "freeResurrection";
    public static string UNITYADS_FREECARROTS = "freeCarrots";
    public static string UNITYADS_GIFT = "freeGiftBag";
    public static string UNITYADS_GACHAPON = "tryCharactersForFree";
    public static string UNITYADS_TRAJECTORY = "freeTrajectory";
    public static string UNITYADS_DOUBLECARROTS = "doubleCarrots";
    public static string UNITYADS_HEADSTART = "freeHeadstart";
    public static string UNITYADS_INTERSTITIAL = "video";
    public System.Action<AdResult> GameCallback;
    #endregion

    #region ADS FREQUENCY SETTINGS
    public static readonly int INTERSTITIAL_AD_FREQUENCY = 5;
    #endregion

    #region IAP CONFIGURATIONS
    public enum AdResult
    {
        Failed,
        Finished,
        Skipped
    }
    public enum AdsSDKs
    {
        UNITY_ADS,
        MOBGI,
        TAPDAQ
    }
    public string IapPrefix
    {
        get
        {
            return PublisherManager.Instance.BundleID;
        }
    }

    public CodelessIAPStoreListener IAP
    {
        get
        {
            return CodelessIAPStoreListener.Instance;
        }
    }

    public bool IsPurchasingOffline
    {
        get
        {
            return Application.internetReachability == NetworkReachability.NotReachable || IAP.StoreController == null || IAP.ExtensionProvider == null;
        }
    }
    #endregion



    #region MEMBERS
    private bool wasBootupAdShown = false;
    public bool IsUnityAdsInitialized { get { return Advertisement.isInitialized; } }
    public bool IsUnityRewardedVideoReady { get { return Advertisement.IsReady("rewardedVideo"); } }


    private static Dictionary<string, int> pw;


    private static MonetizationManager _instance;
    public static MonetizationManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject existingInstance = GameObject.Find(typeof(MonetizationManager).Name);
                if (existingInstance != null)
                {
                    _instance = existingInstance.GetComponent<MonetizationManager>();
                }
            }
            return _instance;
        }
        private set
        {
            _instance = value;
        }
    }
    #endregion 

    #region MONOBEHAVIOUR METHODS
    
    private void Awake()
    {
        
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        InitializeAds();
    }

    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            InitializeAds();
        }
    }

    private void OnEnable() 
    {
    }

    void OnDisable()
    {
        
    }
    #endregion

    #region ADS
    /// <summary>
    /// Initializes the ads.
    /// </summary>
    public void InitializeAds()
    {
        InitializeUnityAds();
    }

    public void ShowRewardedVideoAd(Action<AdResult> callback, RewardedAdId id = RewardedAdId.NONE)
    {
        string adId = null;
        switch(id)
        {
            case RewardedAdId.CONTINUE: adId = UNITYADS_CONTINUE; break;
            case RewardedAdId.FREECARROTS: adId = UNITYADS_FREECARROTS; break;
            case RewardedAdId.GIFT: adId = UNITYADS_GIFT; break;
            case RewardedAdId.GACHAPON: adId = UNITYADS_GACHAPON; break;
            case RewardedAdId.TRAJECTORY: adId = UNITYADS_TRAJECTORY; break;
            case RewardedAdId.HEADSTART: adId = UNITYADS_HEADSTART; break;
            case RewardedAdId.DOUBLECARROTS: adId = UNITYADS_DOUBLECARROTS; break;
            default: return;
        }
        ShowUnityRewardedVideo(callback, adId);
    }

    public void ShowInterstitialAd(Action<AdResult> callback)
    {
        ShowUnityIntersitialVideo(callback);
    }

    public void ReportPauseEvent(bool pauseStatus)
    {
    }
    #endregion

    #region UNITY ADS
    /// <summary>
    /// Initializes the Unity ads.
    /// </summary>
    public void InitializeUnityAds(bool force = false)
    {
        
        if (!force && IsUnityAdsInitialized)
            return;

        string id = string.Empty;
        switch (PublisherManager.Instance.ActivePublisher)
        {
            case PublisherManager.Publishers.TORNERELOID:
#if UNITY_IOS
				id = UNITYADS_TORNERELOID_ID_IOS;
#else
				id = UNITYADS_TORNERELOID_ID_ANDROID;
#endif
                break;
            case PublisherManager.Publishers.DORSALIO:
#if UNITY_IOS
                id = UNITYADS_DORSALIO_ID_IOS;
#else
                id = UNITYADS_DORSALIO_ID_ANDROID;
#endif
                break;
            default:
                break;
        }
        Advertisement.Initialize(id);
    }

    public void ShowUnityRewardedVideo(Action<AdResult> callback, string id)
    {
        GameCallback += callback;
        Advertisement.Show(id, new ShowOptions()
        {
            resultCallback = UnityAdsCallback
        });
    }

    public void ShowUnityIntersitialVideo(Action<AdResult> callback)
    {
        GameCallback += callback;
        Advertisement.Show(UNITYADS_INTERSTITIAL, new ShowOptions()
        {
            resultCallback = UnityAdsCallback
        });
    }

    public void UnityAdsCallback(ShowResult result)
    {
        AdResult adResult = AdResult.Failed;
        switch (result)
        {
            case ShowResult.Finished:
                adResult = AdResult.Finished;
                break;
            case ShowResult.Failed:
                adResult = AdResult.Failed;
                break;
            case ShowResult.Skipped:
                adResult = AdResult.Skipped;
                break;
        }
        if (GameCallback != null)
            GameCallback(adResult);
        else
            return;
        GameCallback = null;
    }

    /// <summary>
    /// A sample ad callback handler.
    /// </summary>
    /// <param name="result">Ad result.</param>
    private void SampleUnityAdsCallback(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // Reward the player.
                break;
            case ShowResult.Skipped:
                // Don't reward the player.
                break;
            case ShowResult.Failed:
                break;
        }
    }
    #endregion
    
    
    #region IAP
    public void FullfillPurchase(Product product)
    {
        Debug.Log("[MonetizationManager] Play PURCHASENEW ");
        SfxManager.Instance.PlaySfx(SfxManager.SfxAudioId.PURCHASENEW);
        FullfillPurchase (product.definition.id);
    }

    public void FullfillPurchase(string productID)
    {
        Debug.Log("[MonetizationManager]IAP Prefix: " + IapPrefix);
        if (productID.Contains("."))
        {
            productID = productID.Split('.')[productID.Split('.').Length - 1];

            Debug.Log("[MonetizationManager] Product id after simplification: " + productID);
        }
        int carrots = 0;
        BunniesManager.BunnyId bunnyId = BunniesManager.BunnyId.FATBUNNY;
        string bundleId = null;

        Debug.Log("[MonetizationManager]Product ID : " + productID);


        switch (productID)
        {
            case "carrotpack1":
                carrots = 1000;
                break;
            case "carrotpack2":
                carrots = 10000;
                break;
            case "carrotpack3":
                carrots = 100000;
                break;


            case "premiumbunny1":   bunnyId = BunniesManager.BunnyId.GROOVYBUNNY;           break;
            case "premiumbunny3":   bunnyId = BunniesManager.BunnyId.CHINESEPRINCESSBUNNY;  break;
            case "premiumbunny4":   bunnyId = BunniesManager.BunnyId.EMPERORBUNNY;          break;

            case "premiumbunny5":   bunnyId = BunniesManager.BunnyId.MONEYGODBUNNY;         break;
            case "premiumbunny6":   bunnyId = BunniesManager.BunnyId.MONKEYKINGBUNNY;       break;

            case "premiumbunny7":   bunnyId = BunniesManager.BunnyId.SHIBABUNNY;            break;
            case "premiumbunny8":   bunnyId = BunniesManager.BunnyId.CATGIRLBUNNY;          break;
            case "premiumbunny9":   bunnyId = BunniesManager.BunnyId.CATBOYBUNNY;           break;

            case "premiumbunny13":  bunnyId = BunniesManager.BunnyId.VIKINGBUNNY;           break;
            case "premiumbunny14":  bunnyId = BunniesManager.BunnyId.RUSKIBUNNY;            break;
            case "premiumbunny15":  bunnyId = BunniesManager.BunnyId.VAMPIREBUNNY;          break;
            case "premiumbunny16":  bunnyId = BunniesManager.BunnyId.SUPERBUNNY;            break;
            case "premiumbunny17":  bunnyId = BunniesManager.BunnyId.POLICEBUNNY;           break;
            case "premiumbunny18":  bunnyId = BunniesManager.BunnyId.CACTUSBUNNY;           break;
            case "premiumbunny19":  bunnyId = BunniesManager.BunnyId.EASTERBUNNY;           break;

            case "premiumbunny21":  bunnyId = BunniesManager.BunnyId.GIRLBUNNY;             break;
            case "premiumbunny22":  bunnyId = BunniesManager.BunnyId.BOYBUNNY;              break;
            case "premiumbunny24":  bunnyId = BunniesManager.BunnyId.CHEFBUNNY;             break;
            case "premiumbunny25":  bunnyId = BunniesManager.BunnyId.FARMERBUNNY;           break;
            case "premiumbunny26":  bunnyId = BunniesManager.BunnyId.IDOLBUNNY;             break;
            case "premiumbunny27":  bunnyId = BunniesManager.BunnyId.REFEREEBUNNY;          break;
            case "premiumbunny28":  bunnyId = BunniesManager.BunnyId.CHEERLEADERBUNNY;      break;
            case "premiumbunny29":  bunnyId = BunniesManager.BunnyId.FOOTBALLBUNNY;         break;
            case "premiumbunny30":  bunnyId = BunniesManager.BunnyId.MATRYOSHKABUNNY;       break;
            case "premiumbunny31":  bunnyId = BunniesManager.BunnyId.STARBEAR;              break;
            case "premiumbunny32":  bunnyId = BunniesManager.BunnyId.COWBOYBEAR;            break;

            case "premiumbunny33":  bunnyId = BunniesManager.BunnyId.TEACHERBUNNY;          break;
            case "premiumbunny34":  bunnyId = BunniesManager.BunnyId.STUDENTBUNNY;          break;
            case "premiumbunny35":  bunnyId = BunniesManager.BunnyId.PROFESSORBUNNY;        break;

            case "premiumbunny38":  bunnyId = BunniesManager.BunnyId.PUMPKINBUNNY;          break;
            case "premiumbunny39":  bunnyId = BunniesManager.BunnyId.FATPIG;                break;
            case "premiumbunny40":  bunnyId = BunniesManager.BunnyId.SPOOKYBUNNY;           break;
            case "premiumbunny41":  bunnyId = BunniesManager.BunnyId.POOBUNNY;              break;
            case "premiumbunny42":  bunnyId = BunniesManager.BunnyId.SHINYBUNNY;            break;
            case "premiumbunny43":  bunnyId = BunniesManager.BunnyId.RETROBUNNY;            break;
            case "premiumbunny44":  bunnyId = BunniesManager.BunnyId.GHOSTBUNNY;            break;

            case "premiumbunny45":  bunnyId = BunniesManager.BunnyId.SENIORBUNNY;           break;
            case "premiumbunny46":  bunnyId = BunniesManager.BunnyId.UNICORNBUNNY;          break;
            case "premiumbunny47":  bunnyId = BunniesManager.BunnyId.PIRATEBUNNY;           break;
            case "premiumbunny48":  bunnyId = BunniesManager.BunnyId.FROSTYBUNNY;           break;
            case "premiumbunny49":  bunnyId = BunniesManager.BunnyId.CAVEBUNNY;             break;

            case "premiumbunny50":  bunnyId = BunniesManager.BunnyId.PRINCESSBUNNY;         break;
            case "premiumbunny51":  bunnyId = BunniesManager.BunnyId.BOSSBUNNY;             break;
            case "premiumbunny52":  bunnyId = BunniesManager.BunnyId.GLADIATORBUNNY;        break;
            case "premiumbunny53":  bunnyId = BunniesManager.BunnyId.ASTROBUNNY;            break;
            case "premiumbunny54":  bunnyId = BunniesManager.BunnyId.SIRBUNNY;              break;


            case "bundle1":         bundleId = "bundle1"; break;
            case "bundle2":         bundleId = "bundle2"; break;
            case "bundle3":         bundleId = "bundle3"; break;
            case "bundle4":         bundleId = "bundle4"; break;
            case "bundle5":         bundleId = "bundle5"; break;

            case "bundle6":         bundleId = "bundle6"; break;
            case "bundle7":         bundleId = "bundle7"; break;

            case "bundle8":         bundleId = "bundle8"; break;

            default:                                        break;
        }

        // Process carrot purchase
        if (carrots > 0)
        {
            PlayerDataManager.Instance.Carrots += carrots;
            PlayerDataManager.Instance.SaveData();

            AnalyticsManager.Instance.CarrotsEarned(carrots, "iap");

            // Send analytic message
            int productPrice = -1;
            if (productID.Equals("carrotpack1"))       productPrice = 99;
            else if (productID.Equals("carrotpack2"))       productPrice = 699;
            else if(productID.Equals("carrotpack3"))       productPrice = 4999;

            AnalyticsManager.Instance.InAppPurchase(productID, true, productPrice);

            // Update UI if required
            if (UIManager.Instance != null)
            {
                if (UIManager.Instance.ActiveUI.Name == UIManager.Instance.carrotShopUI.Name)
                {
                    UIManager.Instance.carrotShopUI.OnCarrotsPurchased();
                }
                if (UIManager.Instance.ActiveUI.Name == UIManager.Instance.inGameUI.Name)
                {
                    UIManager.Instance.inGameUI.OnCarrotsPurchased(carrots);
                }
            }
        }
        // Process bunny purchase
        else
        {
            #region INTERACTION WITH HOW TO PLAY UI
            bool isFromHowToPlayOrTutorialOrSettingsOrInGame = false;
            if (UIManager.Instance.ActiveUI.Name == UIManager.Instance.howToPlayUI.Name 
                || UIManager.Instance.ActiveUI.Name == UIManager.Instance.tutorialUI.Name
                || UIManager.Instance.ActiveUI.Name == UIManager.Instance.inGameUI.Name
                || UIManager.Instance.ActiveUI.Name == UIManager.Instance.settingsUI.Name)
            {
                isFromHowToPlayOrTutorialOrSettingsOrInGame = true;
            }
            #endregion
            // Process premium bunny purchase
            if (bunnyId != BunniesManager.BunnyId.FATBUNNY) // indicates that a premium bunny was purchased
            {
                PlayerDataManager.Instance.SetBunnyOwnership(bunnyId, true);
                if (BunniesManager.Instance != null)
                    AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(bunnyId).BunnyName);

                AnalyticsManager.Instance.InAppPurchase(productID, false, 99); // premium bunny is 99 dlls

                if (UIManager.Instance != null && ! isFromHowToPlayOrTutorialOrSettingsOrInGame)
                {
                    UIManager.Instance.bunniesUI.OnPurchaseCompleted();
                }
            }

            else
            {
                #region TRIAL BUNNY
                if (bunnyId.Equals(PlayerDataManager.Instance.LastUsedTrialBunnyId) && PlayerDataManager.Instance.IsBunnyTrialActive)
                {
                    AnalyticsManager.Instance.TrialBunnyPurchased(BunniesManager.Instance.GetBunny(bunnyId).BunnyName);
                }
                #endregion
                #region BUNDLES
                // Bundle purchases
                else if (!string.IsNullOrEmpty(bundleId))
                {
                    if (bundleId.Equals("bundle1"))
                    {
                        BunniesManager.BunnyId requiredBunny1 = BunniesManager.BunnyId.EASTERBUNNY;
                        BunniesManager.BunnyId requiredBunny2 = BunniesManager.BunnyId.GROOVYBUNNY;
                        BunniesManager.BunnyId requiredBunny3 = BunniesManager.BunnyId.SUPERBUNNY;
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny1, true);
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny2, true);
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny3, true);
                        if (BunniesManager.Instance != null)
                        {
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny1).BunnyName);
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny2).BunnyName);
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny3).BunnyName);
                        }

                        AnalyticsManager.Instance.InAppPurchase(productID, false, 99); // bunny pack is 99 dlls

                        if (UIManager.Instance != null && !isFromHowToPlayOrTutorialOrSettingsOrInGame)
                        {
                            UIManager.Instance.mainMenuUI.HidePopup();
                            UIManager.Instance.bunniesUI.OnPurchaseCompleted();
                            UIManager.Instance.ShowBunniesUI(true);
                        }
                    }
                    else if (bundleId.Equals("bundle2"))
                    {
                        BunniesManager.BunnyId requiredBunny1 = BunniesManager.BunnyId.GIRLBUNNY;
                        BunniesManager.BunnyId requiredBunny2 = BunniesManager.BunnyId.BOYBUNNY;
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny1, true);
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny2, true);
                        if (BunniesManager.Instance != null)
                        {
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny1).BunnyName);
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny2).BunnyName);
                        }

                        AnalyticsManager.Instance.InAppPurchase(productID, false, 99); // bunny pack is 99 dlls
                        if (UIManager.Instance != null && !isFromHowToPlayOrTutorialOrSettingsOrInGame)
                        {
                            UIManager.Instance.mainMenuUI.HidePopup();
                            UIManager.Instance.bunniesUI.OnPurchaseCompleted();
                            UIManager.Instance.ShowBunniesUI(true);
                        }
                    }
                    else if (bundleId.Equals("bundle3"))
                    {
                        BunniesManager.BunnyId requiredBunny1 = BunniesManager.BunnyId.REFEREEBUNNY;
                        BunniesManager.BunnyId requiredBunny2 = BunniesManager.BunnyId.CHEERLEADERBUNNY;
                        BunniesManager.BunnyId requiredBunny3 = BunniesManager.BunnyId.FOOTBALLBUNNY;
                        BunniesManager.BunnyId requiredBunny4 = BunniesManager.BunnyId.MATRYOSHKABUNNY;
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny1, true);
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny2, true);
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny3, true);
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny4, true);
                        if (BunniesManager.Instance != null)
                        {
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny1).BunnyName);
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny2).BunnyName);
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny3).BunnyName);
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny4).BunnyName);
                        }

                        AnalyticsManager.Instance.InAppPurchase(productID, false, 99); // bunny pack is 99 dlls
                        if (UIManager.Instance != null && !isFromHowToPlayOrTutorialOrSettingsOrInGame)
                        {
                            UIManager.Instance.mainMenuUI.HidePopup();
                            UIManager.Instance.bunniesUI.OnPurchaseCompleted();
                            UIManager.Instance.ShowBunniesUI(true);
                        }
                    }
                    else if (bundleId.Equals("bundle4"))
                    {
                        BunniesManager.BunnyId requiredBunny1 = BunniesManager.BunnyId.STARBEAR;
                        BunniesManager.BunnyId requiredBunny2 = BunniesManager.BunnyId.COWBOYBEAR;

                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny1, true);
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny2, true);

                        if (BunniesManager.Instance != null)
                        {
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny1).BunnyName);
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny2).BunnyName);
                        }

                        AnalyticsManager.Instance.InAppPurchase(productID, false, 99); // bunny pack is 99 dlls
                        if (UIManager.Instance != null && !isFromHowToPlayOrTutorialOrSettingsOrInGame)
                        {
                            UIManager.Instance.mainMenuUI.HidePopup();
                            UIManager.Instance.bunniesUI.OnPurchaseCompleted();
                            UIManager.Instance.ShowBunniesUI(true);
                        }
                    }
                    else if (bundleId.Equals("bundle5"))
                    {
                        BunniesManager.BunnyId requiredBunny1 = BunniesManager.BunnyId.TEACHERBUNNY;
                        BunniesManager.BunnyId requiredBunny2 = BunniesManager.BunnyId.STUDENTBUNNY;
                        BunniesManager.BunnyId requiredBunny3 = BunniesManager.BunnyId.PROFESSORBUNNY;
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny1, true);
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny2, true);
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny3, true);
                        if (BunniesManager.Instance != null)
                        {
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny1).BunnyName);
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny2).BunnyName);
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny3).BunnyName);
                        }

                        AnalyticsManager.Instance.InAppPurchase(productID, false, 99); // bunny pack is 99 dlls
                        if (UIManager.Instance != null && !isFromHowToPlayOrTutorialOrSettingsOrInGame)
                        {
                            UIManager.Instance.mainMenuUI.HidePopup();
                            UIManager.Instance.bunniesUI.OnPurchaseCompleted();
                            UIManager.Instance.ShowBunniesUI(true);
                        }
                    }
                    else if (bundleId.Equals("bundle6"))
                    {
                        BunniesManager.BunnyId requiredBunny1 = BunniesManager.BunnyId.ZOMBIEBUNNY;
                        BunniesManager.BunnyId requiredBunny2 = BunniesManager.BunnyId.PUMPKINBUNNY;
                        BunniesManager.BunnyId requiredBunny3 = BunniesManager.BunnyId.VAMPIREBUNNY;
                        BunniesManager.BunnyId requiredBunny4 = BunniesManager.BunnyId.GHOSTBUNNY;
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny1, true);
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny2, true);
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny3, true);
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny4, true);
                        PlayerDataManager.Instance.SetBunnyTries(requiredBunny1, false);
                        PlayerDataManager.Instance.SetBunnyTries(requiredBunny2, false);
                        PlayerDataManager.Instance.SetBunnyTries(requiredBunny3, false);
                        PlayerDataManager.Instance.SetBunnyTries(requiredBunny4, false);
                        if (BunniesManager.Instance != null)
                        {
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny1).BunnyName);
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny2).BunnyName);
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny3).BunnyName);
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny4).BunnyName);
                        }

                        AnalyticsManager.Instance.InAppPurchase(productID, false, 99); // bunny pack is 99 dlls
                        if (UIManager.Instance != null && !isFromHowToPlayOrTutorialOrSettingsOrInGame)
                        {
                            UIManager.Instance.mainMenuUI.HidePopup();
                            UIManager.Instance.bunniesUI.OnPurchaseCompleted();
                            UIManager.Instance.ShowBunniesUI(true);
                        }
                    }
                    else if (bundleId.Equals("bundle7"))
                    {
                        BunniesManager.BunnyId requiredBunny1 = BunniesManager.BunnyId.SANTABUNNY;
                        BunniesManager.BunnyId requiredBunny2 = BunniesManager.BunnyId.REINDEERBUNNY;
                        BunniesManager.BunnyId requiredBunny3 = BunniesManager.BunnyId.GROUCHBUNNY;
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny1, true);
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny2, true);
                        PlayerDataManager.Instance.SetBunnyOwnership(requiredBunny3, true);
                        PlayerDataManager.Instance.SetBunnyTries(requiredBunny1, false);
                        PlayerDataManager.Instance.SetBunnyTries(requiredBunny2, false);
                        PlayerDataManager.Instance.SetBunnyTries(requiredBunny3, false);
                        if (BunniesManager.Instance != null)
                        {
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny1).BunnyName);
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny2).BunnyName);
                            AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(requiredBunny3).BunnyName);
                        }

                        AnalyticsManager.Instance.InAppPurchase(productID, false, 99); // bunny pack is 99 dlls
                        if (UIManager.Instance != null && !isFromHowToPlayOrTutorialOrSettingsOrInGame)
                        {
                            UIManager.Instance.mainMenuUI.HidePopup();
                            UIManager.Instance.bunniesUI.OnPurchaseCompleted();
                            UIManager.Instance.ShowBunniesUI(true);
                        }
                    }

                }
                #endregion
            }

           
        }
    }

    
    public void HandleFailedPurchase(Product product, PurchaseFailureReason reason)
    {
        if (reason != PurchaseFailureReason.DuplicateTransaction)
            return;

        if (product.definition.type == ProductType.NonConsumable)
        {
            FullfillPurchase(product);
        }
    }

    #region RESTORE PURCHASES
    public void OnRestorePurchases()
    {
        if (UIManager.Instance != null && UIManager.Instance.ActiveUI.Name == UIManager.Instance.settingsUI.Name)
        {
            UIManager.Instance.settingsUI.ShowRestorePurchasesPopup();
        }
    }
    #endregion
    #endregion
}
