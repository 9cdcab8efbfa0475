/*
 * Keeps the catalogue of bunny skins and decides which one is shown. Awake builds the pool of
 * playable ids and the pool of trial ids from the publisher's premium list plus the mountain and
 * bingo lists. It then maps each scene Bunny in the bunnies array to its index so GetBunny can
 * look ids up, and Start enables the bunny saved in PlayerDataManager. ActivateBunny writes the id
 * to PlayerDataManager first and reads it back through ActiveBunny, so the saved id and the
 * enabled skin stay in step. The random pickers draw ids without repeats and skip ids with no
 * scene Bunny, and AddTrialBunnyPrice fills the price labels of the timer and game-over screens
 * from a bunny's shop controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class BunniesManager : MonoBehaviour {

    public enum BunnyId {
        FATBUNNY,
        MANIACBUNNY,
        BONEBUNNY,
        FROSTYBUNNY,
        BOSSBUNNY,
        PRINCESSBUNNY,
        POOBUNNY,
        CLOWNBUNNY,
        BADBUNNY,
        GHOSTBUNNY,
        KUNGFUBUNNY,
        MIMEBUNNY,
        SHINYBUNNY,
        ROBOBUNNY,
        SPOOKYBUNNY,
        ASTROBUNNY,
        DUMMYBUNNY,
        SHADOWBUNNY,
        SAUDIGAMERBUNNY,
        RETROBUNNY,
        ZOMBIEBUNNY,
        CAVEBUNNY,
        ALIENBUNNY,
        GOTHBUNNY,
        GROOVYBUNNY,
        SIRBUNNY,
        SAMURAIBUNNY,
        GLADIATORBUNNY,
        FAKEBUNNY, 
        PIRATEBUNNY,
        UNICORNBUNNY,
        PLUMBERBUNNY,
        PUMPKINBUNNY,
        SENIORBUNNY,
        CATGIRLBUNNY,
        CATBOYBUNNY,
        SHIBABUNNY,
        CHINESEPRINCESSBUNNY,
        EMPERORBUNNY,
        MONKEYKINGBUNNY,
        MONEYGODBUNNY,
        VIKINGBUNNY,
        RUSKIBUNNY,
        VAMPIREBUNNY,
        SUPERBUNNY,
        POLICEBUNNY,
        EASTERBUNNY,
        CACTUSBUNNY,
        FARMERBUNNY,
        CHEFBUNNY,
        IDOLBUNNY,
        BOYBUNNY,
        GIRLBUNNY,
        REFEREEBUNNY,
        CHEERLEADERBUNNY,
        FOOTBALLBUNNY,
        MATRYOSHKABUNNY,
        STARBEAR,
        COWBOYBEAR,
        PROFESSORBUNNY,
        TEACHERBUNNY,
        STUDENTBUNNY,
        SANTABUNNY,
        REINDEERBUNNY,
        GROUCHBUNNY,
        GROOMBUNNY,
        BRIDEBUNNY,
        FATPIG,
        FAIRYBUNNY,
        MONKBUNNY,
        MOCHICAT,
    }
    
    //Premium bunnies
    public List<BunnyId> PremiumBunnies;
    /// <summary>
    /// Premium list used when the active publisher is VELVEZO; Awake assigns it to PremiumBunnies,
    /// so it also feeds ActiveBunnies and TrialBunnies.
    /// </summary>
    private List<BunnyId> PremiumBunnies_VelveZo = new List<BunnyId>()
    {BunnyId.GROOVYBUNNY, BunnyId.POLICEBUNNY, BunnyId.RUSKIBUNNY, BunnyId.CHEFBUNNY, BunnyId.FARMERBUNNY, BunnyId.CACTUSBUNNY, BunnyId.VIKINGBUNNY, BunnyId.VAMPIREBUNNY, BunnyId.SUPERBUNNY,
    BunnyId.MATRYOSHKABUNNY, BunnyId.BOYBUNNY, BunnyId.GIRLBUNNY, BunnyId.CATGIRLBUNNY, BunnyId.CATBOYBUNNY, BunnyId.SHIBABUNNY, BunnyId.PROFESSORBUNNY, BunnyId.TEACHERBUNNY, BunnyId.STUDENTBUNNY,
    BunnyId.CHEERLEADERBUNNY, BunnyId.IDOLBUNNY, BunnyId.FATPIG, BunnyId.SPOOKYBUNNY, BunnyId.POOBUNNY, BunnyId.SHINYBUNNY, BunnyId.RETROBUNNY, BunnyId.GHOSTBUNNY, BunnyId.SENIORBUNNY,
    BunnyId.UNICORNBUNNY, BunnyId.PIRATEBUNNY, BunnyId.FROSTYBUNNY, BunnyId.CAVEBUNNY, BunnyId.PRINCESSBUNNY, BunnyId.BOSSBUNNY, BunnyId.GLADIATORBUNNY, BunnyId.ASTROBUNNY, BunnyId.SIRBUNNY};
    
    /// <summary>
    /// Premium list used when the active publisher is DORSALIO.
    /// </summary>
    private List<BunnyId> PremiumBunnies_DORSALIO = new List<BunnyId>()
    {   BunnyId.VAMPIREBUNNY, BunnyId.SUPERBUNNY, BunnyId.UNICORNBUNNY, BunnyId.EMPERORBUNNY, BunnyId.MONKEYKINGBUNNY, BunnyId.FAIRYBUNNY,
        BunnyId.RUSKIBUNNY, BunnyId.FARMERBUNNY, BunnyId.CHEFBUNNY, BunnyId.VIKINGBUNNY, BunnyId.CACTUSBUNNY, BunnyId.MATRYOSHKABUNNY, BunnyId.POLICEBUNNY,
        BunnyId.IDOLBUNNY, BunnyId.SHIBABUNNY, BunnyId.SIRBUNNY, BunnyId.ASTROBUNNY, BunnyId.CATGIRLBUNNY, BunnyId.CATBOYBUNNY, BunnyId.FATPIG,
        BunnyId.GROOMBUNNY, BunnyId.BRIDEBUNNY, BunnyId.REFEREEBUNNY, BunnyId.RETROBUNNY, BunnyId.GHOSTBUNNY, BunnyId.FROSTYBUNNY, BunnyId.GLADIATORBUNNY,
        BunnyId.CAVEBUNNY, BunnyId.PRINCESSBUNNY, BunnyId.BOYBUNNY, BunnyId.GIRLBUNNY, BunnyId.SPOOKYBUNNY, BunnyId.TEACHERBUNNY, BunnyId.STUDENTBUNNY,
        BunnyId.PROFESSORBUNNY, BunnyId.POOBUNNY, BunnyId.CHEERLEADERBUNNY, BunnyId.BOSSBUNNY, BunnyId.PIRATEBUNNY, BunnyId.SENIORBUNNY,
        BunnyId.SHINYBUNNY, BunnyId.CHINESEPRINCESSBUNNY, BunnyId.MONEYGODBUNNY, BunnyId.MONKBUNNY, BunnyId.EASTERBUNNY, BunnyId.FOOTBALLBUNNY,
        BunnyId.PUMPKINBUNNY, BunnyId.SANTABUNNY, BunnyId.REINDEERBUNNY, BunnyId.GROUCHBUNNY
    };
    
    /// <summary>
    /// Empty, so under CALMERO no premium ids enter ActiveBunnies or TrialBunnies, and
    /// GetRandomUnownedTrialBunnyId falls straight through to its default.
    /// </summary>
    private List<BunnyId> PremiumBunnies_Calmero = new List<BunnyId>();
    
    //Shop bunnies
    private List<BunnyId> ShopBunnies = new List<BunnyId>()
    {BunnyId.SPOOKYBUNNY, BunnyId.POOBUNNY, BunnyId.SHINYBUNNY, BunnyId.RETROBUNNY, BunnyId.GHOSTBUNNY, BunnyId.SENIORBUNNY, BunnyId.UNICORNBUNNY, BunnyId.PIRATEBUNNY,
        BunnyId.FROSTYBUNNY, BunnyId.CAVEBUNNY, BunnyId.PRINCESSBUNNY, BunnyId.BOSSBUNNY, BunnyId.GLADIATORBUNNY, BunnyId.ASTROBUNNY, BunnyId.SIRBUNNY};

    //Mountain bunnies
    private List<BunnyId> MountainBunnies = new List<BunnyId>()
    {BunnyId.MANIACBUNNY, BunnyId.DUMMYBUNNY, BunnyId.CLOWNBUNNY, BunnyId.KUNGFUBUNNY, BunnyId.BADBUNNY, BunnyId.BONEBUNNY};
    
    //Bingo bunnies
    private List<BunnyId> BingoBunnies = new List<BunnyId>() {
        BunnyId.ZOMBIEBUNNY, BunnyId.ALIENBUNNY, BunnyId.MIMEBUNNY, BunnyId.SAMURAIBUNNY, BunnyId.ROBOBUNNY, BunnyId.GOTHBUNNY,
    };
    
    //Active bunnies
    public List<BunnyId> ActiveBunnies = new List<BunnyId>();
    
    //Trial bunnies
    public List<BunnyId> TrialBunnies = new List<BunnyId>();
    
    /// <summary>
    /// Maps each BunnyId to its position in the bunnies array; filled once by LoadBunnies and read
    /// by GetBunny and ToggleBunny.
    /// </summary>
    private Dictionary<BunnyId, int> skinIndices = new Dictionary<BunnyId, int>();
    
    /// <summary>
    /// Rebuilt from the three rarity parents on each call of GetRandomGachaponBunnyId or
    /// AddTrialBunnyPrice.
    /// </summary>
    private List<ShopBunnyController> allBunnies;
    
    /// <summary>
    /// The id is held by PlayerDataManager, not here, so this reflects the saved choice.
    /// </summary>
    public BunnyId ActiveBunnyId {
        get {
            return PlayerDataManager.Instance.ActiveBunnyId;
        }
    }

    /// <summary>
    /// Null when the saved id has no entry in the bunnies array.
    /// </summary>
    public Bunny ActiveBunny {
        get 
        {
            return GetBunny(PlayerDataManager.Instance.ActiveBunnyId);
        }
    }
    
    /// <summary>
    /// Read from PlayerDataManager like ActiveBunnyId, but from the last trial bunny used.
    /// </summary>
    public BunnyId ActiveTrialBunnyId {
        get
        {
            return PlayerDataManager.Instance.LastUsedTrialBunnyId;
        }
    }
    
    /// <summary>
    /// Null when the last trial id has no entry in the bunnies array.
    /// </summary>
    public Bunny ActiveTrialBunny {
        get 
        {
            return GetBunny(PlayerDataManager.Instance.LastUsedTrialBunnyId);
        }
    }

    private static BunniesManager _instance;

    /// <summary>
    /// Lazily finds a GameObject whose name is exactly the class name and caches its
    /// BunniesManager; returns null while no such object exists and the private setter has not run.
    /// </summary>
    public static BunniesManager Instance {
        get {
            if (_instance == null) {
                GameObject go = GameObject.Find(typeof(BunniesManager).Name);

                if (go != null) {
                    _instance = go.GetComponent<BunniesManager>();
                }
            }
            
            return _instance;
        }
        private set {
            _instance = value;
        }
    }

    void Awake() {
        // The getter may already have found a component on a GameObject with the class name; only
        // when it finds none is this instance stored.
        if (Instance == null) {
            Instance = this;
        }
        
        // Selects which premium list feeds the pools below.
        switch (PublisherManager.Instance.ActivePublisher)
        {
            case PublisherManager.Publishers.VELVEZO:
                PremiumBunnies = PremiumBunnies_VelveZo;
                break;
            case PublisherManager.Publishers.CALMERO:
                PremiumBunnies = PremiumBunnies_Calmero;
                break;
            case PublisherManager.Publishers.DORSALIO:
                PremiumBunnies = PremiumBunnies_DORSALIO;
                break;
        }
        
        // ActiveBunnies is the pool for GetRandomUnownedBunnyId: premium ids first, then mountain,
        // then bingo.
        ActiveBunnies.AddRange(PremiumBunnies);
        ActiveBunnies.AddRange(MountainBunnies);
        ActiveBunnies.AddRange(BingoBunnies);
        
        // Trial bunnies come only from the premium list.
        TrialBunnies.AddRange(PremiumBunnies);

        // Must run before anything calls GetBunny; Unity calls Awake before Start, so the
        // ActivateBunny in Start finds the index map ready.
        LoadBunnies();
    }

    void Start() {
        ActivateBunny(ActiveBunnyId);
    }

    /// <summary>
    /// The id must have a Bunny in the bunnies array, since ActiveBunny returns null otherwise and
    /// Enable is then called on null.
    /// </summary>
    public void ActivateBunny(BunnyId id) {
        // Stored before the lookup below, because ActiveBunny reads the id back from
        // PlayerDataManager.
        PlayerDataManager.Instance.ActiveBunnyId = id;

        // Every skin is switched off first so that only the chosen one ends up enabled.
        DeactivateAllBunnies();
        ActiveBunny.Enable();

        // The theme is told only after the new bunny is enabled.
        ThemeManager.Instance.OnNewBunnySelected();

    }

    /// <summary>
    /// Steps to the next element of the bunnies array, wrapping at the end: with 5 bunnies and the
    /// active one at index 4, (4 + 1) % 5 = 0 picks the first. The active id must be in
    /// skinIndices, or the indexer throws.
    /// </summary>
    public void ToggleBunny() {
        BunnyId id = bunnies[(skinIndices[ActiveBunnyId] + 1) % bunnies.Length].bunnyId;
        ActivateBunny(id);
    }

    /// <summary>
    /// Returns null instead of throwing when the id was never loaded, which the random pickers use
    /// to skip ids without a scene object.
    /// </summary>
    public Bunny GetBunny(BunnyId id) {
        Bunny bunny;

        int skinIndex;
        bool result = skinIndices.TryGetValue(id, out skinIndex);

        if (!result) { return null; }

        bunny = bunnies[skinIndex];
        return bunny;
    }

    /// <summary>
    /// Goes through the whole array, including deactivated bunnies.
    /// </summary>
    public void MuteBunnies() {
        foreach (Bunny bunny in bunnies) {
            bunny.Mute();
        }
    }

    public void UnMuteBunnies() {
        foreach (Bunny bunny in bunnies) {
            bunny.UnMute();
        }
    }

    private void DeactivateAllBunnies() {
        foreach (Bunny bunny in bunnies) {
            bunny.Deactivate();
        }
    }
    
    public Bunny[] bunnies;
    
    /// <summary>
    /// Records each bunny's array index under its id.
    /// </summary>
    private void LoadBunnies() {
        for (int i = 0; i < bunnies.Length; i++) {
            Bunny bunny = bunnies[i];
            // Dictionary.Add throws if two entries in bunnies share a bunnyId, so the ids in the
            // array must be unique.
            skinIndices.Add(bunny.bunnyId, i);
        }
    }
    
    /// <summary>
    /// Picks a random id from ActiveBunnies that the player does not own and that has a scene
    /// Bunny, or returns defaultBunny when none qualifies.
    /// </summary>
    public BunnyId GetRandomUnownedBunnyId(BunnyId defaultBunny = BunnyId.FATBUNNY) {
        // Works on a snapshot array, so the pool is not changed while drawing.
        System.Array bunnyIds = ActiveBunnies.ToArray();
        List<int> indices = new List<int>();
        for (int i = 0; i < bunnyIds.Length; i++) {
            indices.Add(i);
        }

        // Draws without replacement: each pass picks one of the remaining positions, and a
        // rejected position is dropped. With 3 ids that are all owned, the loop runs exactly 3
        // times and then returns the default.
        while (indices.Count != 0) {
            int randomIndex =
                indices[Random.Range(0, indices.Count)]; //random index from collection of not yet accessed indexes

            BunnyId randomBunnyId = (BunnyId)bunnyIds.GetValue(randomIndex);

            if (!PlayerDataManager.Instance.GetBunnyOwnership(randomBunnyId)
                && GetBunny(randomBunnyId) != null) {
                return randomBunnyId;
            }

            // Removes by value, not by position; this works because each index was added once.
            indices.Remove(randomIndex);
        }
        
        return defaultBunny;
    }
    
    /// <summary>
    /// Same draw as GetRandomUnownedBunnyId, but over TrialBunnies, which holds only premium ids.
    /// </summary>
    public BunnyId GetRandomUnownedTrialBunnyId(BunnyId defaultBunny = BunnyId.FATBUNNY) {
        System.Array bunnyIds = TrialBunnies.ToArray();
        List<int> indices = new List<int>();
        for (int i = 0; i < bunnyIds.Length; i++) {
            indices.Add(i);
        }

        while (indices.Count != 0) {
            int randomIndex =
                indices[Random.Range(0, indices.Count)]; //random index from collection of not yet accessed indexes

            BunnyId randomBunnyId = (BunnyId)bunnyIds.GetValue(randomIndex);

            if (!PlayerDataManager.Instance.GetBunnyOwnership(randomBunnyId)
                && GetBunny(randomBunnyId) != null) {
                return randomBunnyId;
            }

            indices.Remove(randomIndex);
        }
        
        return defaultBunny;
    }

    /// <summary>
    /// Picks a rarity tier by weighted chance, then a random id within that tier; ownership is not
    /// checked, only that the id has a scene Bunny.
    /// </summary>
    public BunnyId GetRandomGachaponBunnyId(BunnyId defaultBunny = BunnyId.FATBUNNY)
    {
        List<ShopBunnyController> epicBunnies =
            new List<ShopBunnyController>(UIManager.Instance.bunniesUI.epicBunniesParent
                .GetComponentsInChildren<ShopBunnyController>());
        List<ShopBunnyController> rareBunnies =
            new List<ShopBunnyController>(UIManager.Instance.bunniesUI.rareBunniesParent
                .GetComponentsInChildren<ShopBunnyController>());
        List<ShopBunnyController> commonBunnies =
            new List<ShopBunnyController>(UIManager.Instance.bunniesUI.commonBunniesParent
                .GetComponentsInChildren<ShopBunnyController>());


        // Epic, rare and common controllers are merged, then filtered by the chosen tier below.
        allBunnies = new List<ShopBunnyController>();
        allBunnies.AddRange(epicBunnies);
        allBunnies.AddRange(rareBunnies);
        allBunnies.AddRange(commonBunnies);

        // ChoiceRandom returns an index into BunnyRarities, which is used again to read that
        // entry's ID.
        int rarity = ProbabilityController.ChoiceRandom(UIManager.Instance.bunniesUI.BunnyRarities);

        List<ShopBunnyController> rarityBunnies = allBunnies.FindAll(bunny =>
        {
            return bunny.rarity == UIManager.Instance.bunniesUI.BunnyRarities[rarity].ID;
        });

        List<BunnyId> bunniesIds = new List<BunnyId>();
        foreach (ShopBunnyController bunny in rarityBunnies)
        {
            bunniesIds.Add(bunny.bunnyId);
        }

        System.Array rarityBunnyIds = bunniesIds.ToArray();

        List<int> bunniesIndices = new List<int>();
        for (int i = 0; i < rarityBunnyIds.Length; i++)
        {
            bunniesIndices.Add(i);
        }

        while (bunniesIndices.Count != 0)
        {
            int randomIndex =
                bunniesIndices[Random.Range(0, bunniesIndices.Count)]; //random index from collection of not yet accessed indexes
            BunnyId randomBunnyId = (BunnyId) rarityBunnyIds.GetValue(randomIndex);

            // An id without a scene Bunny is skipped and the next random one is tried.
            if (GetBunny(randomBunnyId) != null)
            {
                return randomBunnyId;
            }

            bunniesIndices.Remove(randomIndex);
        }
        
        // Reached when the chosen tier has no controllers or none of them has a scene Bunny; the
        // draw does not fall back to another tier.
        return defaultBunny;
    }
    
    /// <summary>
    /// Walks every BunnyId value in declaration order and keeps the owned ones, so the result
    /// follows enum order, not purchase order.
    /// </summary>
    public List<BunnyId> GetListOfOwnedBunnies() {
        // 30 is only the initial capacity; the list grows past it as needed.
        List<BunnyId> ownedBunnies = new List<BunnyId>(30);
        var bunnyIds = System.Enum.GetValues(typeof(BunnyId));
        for (int i = 0; i < bunnyIds.Length; i++) {
            BunnyId bunnyId = (BunnyId)bunnyIds.GetValue(i);
            if (PlayerDataManager.Instance.GetBunnyOwnership(bunnyId)) {
                ownedBunnies.Add(bunnyId);
            }
        }
        return ownedBunnies;
    }

    /// <summary>
    /// Counts the same ids that GetListOfOwnedBunnies would return, without building the list.
    /// </summary>
    public int GetNumOwnedBunnies() {
        int ownedCount = 0;
        var bunnyIds = System.Enum.GetValues(typeof(BunnyId)); 
        for (int i = 0; i < bunnyIds.Length; i++) {
            if (PlayerDataManager.Instance.GetBunnyOwnership((BunnyId)bunnyIds.GetValue(i))) {
                ownedCount++;
            }
        }
        return ownedCount;
    }
    
    /// <summary>
    /// Sets the price labels shown on both the timer UI and the game-over UI for the given bunny.
    /// The bunnyId must belong to a ShopBunnyController under one of the three rarity parents,
    /// because Find returns null otherwise and reading its category then throws.
    /// </summary>
    public void AddTrialBunnyPrice(BunnyId bunnyId)
    {
        // Both carrot icons start hidden, so only the SHOP branch shows them again.
        UIManager.Instance.gameOverUI.carrotIcon.SetActive(false);
        UIManager.Instance.timerUI.carrotIcon.SetActive(false);
        
        List<ShopBunnyController> epicBunnies =
            new List<ShopBunnyController>(UIManager.Instance.bunniesUI.epicBunniesParent.GetComponentsInChildren<ShopBunnyController>());
        List<ShopBunnyController> rareBunnies =
            new List<ShopBunnyController>(UIManager.Instance.bunniesUI.rareBunniesParent.GetComponentsInChildren<ShopBunnyController>());
        List<ShopBunnyController> commonBunnies =
            new List<ShopBunnyController>(UIManager.Instance.bunniesUI.commonBunniesParent.GetComponentsInChildren<ShopBunnyController>());
        

        allBunnies = new List<ShopBunnyController>();
        allBunnies.AddRange(epicBunnies);
        allBunnies.AddRange(rareBunnies);
        allBunnies.AddRange(commonBunnies);
        
        ShopBunnyController shopBunny 
            = allBunnies.Find(bunny =>
            {
                return bunny.bunnyId == bunnyId;
            });
        
        // SHOP bunnies are priced in carrots; every other category shows a premium, real-money
        // price.
        switch (shopBunny.category)
        {
            // The premium texts are hidden and the carrot price is written and shown on both
            // screens.
            case ShopBunnyController.Category.SHOP:

                UIManager.Instance.timerUI.premiumPriceText.gameObject.SetActive(false);
                UIManager.Instance.gameOverUI.premiumPriceText.gameObject.SetActive(false);
                
                UIManager.Instance.gameOverUI.carrotPriceText.text = shopBunny.carrotPrice.ToString();
                UIManager.Instance.gameOverUI.carrotIcon.SetActive(true);
                UIManager.Instance.gameOverUI.carrotPriceText.gameObject.SetActive(true);
        
                UIManager.Instance.timerUI.carrotPriceText.text = shopBunny.carrotPrice.ToString();
                UIManager.Instance.timerUI.carrotIcon.SetActive(true);
                UIManager.Instance.timerUI.carrotPriceText.gameObject.SetActive(true);
                break;
            
            // The carrot labels are hidden and the premium text gets a localized fallback price by
            // rarity, which the store price may replace below.
            default:
                
                UIManager.Instance.timerUI.carrotPriceText.gameObject.SetActive(false);
                UIManager.Instance.timerUI.carrotIcon.SetActive(false);
                UIManager.Instance.gameOverUI.carrotIcon.SetActive(false);
                UIManager.Instance.gameOverUI.carrotPriceText.gameObject.SetActive(false);
                
                switch (shopBunny.rarity)
                {
                    case ShopBunnyController.BunnyRarity.EPIC:
                        UIManager.Instance.gameOverUI.premiumPriceText.text = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.PremiumEpicBunnyPrice); 
                        UIManager.Instance.gameOverUI.premiumPriceText.gameObject.SetActive(true);
                
                        UIManager.Instance.timerUI.premiumPriceText.text = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.PremiumEpicBunnyPrice);
                        UIManager.Instance.timerUI.premiumPriceText.gameObject.SetActive(true);
                        break;
                    case ShopBunnyController.BunnyRarity.RARE:
                        UIManager.Instance.gameOverUI.premiumPriceText.text = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.PremiumRareBunnyPrice);
                        UIManager.Instance.gameOverUI.premiumPriceText.gameObject.SetActive(true);
                
                        UIManager.Instance.timerUI.premiumPriceText.text = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.PremiumRareBunnyPrice);
                        UIManager.Instance.timerUI.premiumPriceText.gameObject.SetActive(true);
                        break;
                    
                    case ShopBunnyController.BunnyRarity.COMMON:
                        UIManager.Instance.gameOverUI.premiumPriceText.text = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.PremiumCommonBunnyPrice);
                        UIManager.Instance.gameOverUI.premiumPriceText.gameObject.SetActive(true);
                
                        UIManager.Instance.timerUI.premiumPriceText.text = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.PremiumCommonBunnyPrice);
                        UIManager.Instance.timerUI.premiumPriceText.gameObject.SetActive(true);
                        break;
                }
                
                // Stays null when there is no IAP object or no matching product, leaving the
                // localized fallback price in place.
                string receivedLocalizedPrice = null;
                var iap = MonetizationManager.Instance.IAP;
                if (iap != null)
                {
                    // The regular expression strips every non-digit from the category name, so a
                    // category named X2 gives IapPrefix + ".premiumbunny2", and a name with no
                    // digits gives IapPrefix + ".premiumbunny".
                    var prod = iap.GetProduct(MonetizationManager.Instance.IapPrefix + ".premiumbunny" + System.Text.RegularExpressions.Regex.Replace(shopBunny.category.ToString(), "[^0-9]", string.Empty));
                    if (prod != null)
                        receivedLocalizedPrice = prod.metadata.localizedPriceString;
                }
                // An empty store price string is treated like a missing one, so the fallback text
                // stays.
                if (!string.IsNullOrEmpty(receivedLocalizedPrice))
                {
                    UIManager.Instance.gameOverUI.premiumPriceText.text = receivedLocalizedPrice;
                    UIManager.Instance.timerUI.premiumPriceText.text = receivedLocalizedPrice;
                }
                
                break;
            
        }
    }
}
