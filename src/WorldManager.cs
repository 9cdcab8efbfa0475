/*
 * Builds and tracks the run of landforms (cliff, hill, numbered mountains) that the bunny hops
 * across, and reskins them for the active theme and bunny. Reset clears state and makes a fresh
 * terrain container. GenerateTutorialWorld or GenerateNormalWorld then lays out the opening
 * landforms, and FixedUpdate appends mountains once the player passes the newest one's trigger x.
 * Landforms is the shared ordered list, and ArrayIndexOfCurrentLandformInPlay points into it,
 * moving forward on landings and back on revives. A ring of four reused waterfalls fills the gaps
 * between neighbours, and scoring and carrot planting find platforms by list position, crossing
 * into adjacent landforms at boundaries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections;
using System;
using DG.Tweening;
using UnityEngine.Purchasing;

public class WorldManager : MonoBehaviour
{
    /// <summary>
    /// Base horizontal gap between one landform's right anchor and the next one's left anchor.
    /// After a mountain, an extra share that depends on the mountain's index is added on top.
    /// </summary>
    private const float MIN_OFFSET_BETWEEN_MOUNTAINS = 3f;
    /// <summary>
    /// Size of the waterfall ring. GetWaterfall cycles through these, so the fifth waterfall placed
    /// reuses and moves the first instance.
    /// </summary>
    private const int NUM_WATERFALL_INSTANCES = 4;

    public GameObject platformPrefab, terrainContainer, terrainContainerPrefab;
    public Camera camera;
    public GameObject smallCarrotPrefab, bigCarrotPrefab, bigCarrotBase;
    public GameObject waterfallPrefab;
    public GameObject bushPrefab, grass1Prefab, grass2Prefab;
    public GameObject springPrefab, bigDirtPatchPrefab, smallDirtPatchPrefab;
    public GameObject propPrefab;
    public GameObject mountainSignPrefab, flagPolePrefab, spikeStripPrefab;
    public GameObject cagedBunnyPrefab, cagedBreakPrefab;

    public ParticleSystem clouds1, clouds2;
    public Material normalCloudMaterial;
    public Material chineseCloudMaterial;
    /// <summary>
    /// Built in Awake as a tinted copy of chineseCloudMaterial, so the shared asset keeps its own
    /// colour. It is used only on clouds1 for the MONKEYKINGBUNNY.
    /// </summary>
    private Material goldenChineseCloudMaterial;

    /// <summary>
    /// Sprites that GetRandomEggSprite picks from uniformly under the Easter theme.
    /// </summary>
    [SerializeField]
    private Sprite[] eggSprites;

    [SerializeField]
    private GameObject snowFX;

    [SerializeField]
    private GameObject discoBallFX;

    [SerializeField]
    private GameObject whiteOverlay;

    [SerializeField]
    private GameObject idolDiscoBallFX;

    [SerializeField]
    private GameObject idolBeamsLeft;

    [SerializeField]
    private GameObject idolBeamsRight;

    public GameObject fireworks1, fireworks2, fireworks3;

    public GameObject chineseNewYearVisuals;
    public GameObject easterVisuals;
    public GameObject childrensDayVisuals;
    public GameObject taotaoVisuals;
    public GameObject worldCupVisuals;
    public GameObject teachersDayVisuals;
    public GameObject halloweenVisuals;
    public GameObject christmasVisuals;
    public GameObject chineseNewYear2019Visuals;

    /// <summary>
    /// Fixed pool filled by CreateWaterfallInstances. Its entries are reused in turn rather than
    /// created per gap.
    /// </summary>
    private List<GameObject> waterfallInstances;
    /// <summary>
    /// Index of the waterfall last handed out by GetWaterfall. CreateWaterfallInstances sets it to
    /// -1, so the first call returns entry 0.
    /// </summary>
    private int indexOfLastUsedWaterfall;
    /// <summary>
    /// Position in Landforms of the landform the bunny is on. Setting it also refreshes the in-game
    /// multiplier label when that landform is a mountain, showing Index + 1 (mountain index 2 shows
    /// "x 3"); cliffs and hills leave the label as it was. The setter does no range check, so
    /// callers must keep the value inside Landforms.
    /// </summary>
    public int ArrayIndexOfCurrentLandformInPlay {
        get => _arrayIndexOfCurrentLandformInPlay;
        set {
            _arrayIndexOfCurrentLandformInPlay = value;
            if (CurrentLandformInPlay is Mountain mountain) {
                UIManager.Instance.inGameUI.multiplierText.text = "x " + (mountain.Index + 1).ToString();
            }
        }
    }
    public List<Landform> Landforms {
        get;
        private set;
    }
    /// <summary>
    /// Null only while Landforms is empty. Otherwise it indexes Landforms directly, so an
    /// out-of-range ArrayIndexOfCurrentLandformInPlay throws here.
    /// </summary>
    public Landform CurrentLandformInPlay {
        get {
            return Landforms.Count == 0 ? null : Landforms[ArrayIndexOfCurrentLandformInPlay];
        }
    }
    /// <summary>
    /// Last landform reached that was a mountain, set in OnNewLandformInPlay and cleared by Reset.
    /// Unlike CurrentLandformInPlay, it stays on that mountain while a cliff or hill is current,
    /// and GenerateMountain treats null as meaning the next mountain is the first.
    /// </summary>
    public Mountain CurrentMountainInPlay {
        get;
        private set;
    }
    /// <summary>
    /// Peak platform position of the landform that most recently became current, captured in
    /// OnNewLandformInPlay.
    /// </summary>
    public Vector3 PositionOfCurrentPeak {
        get;
        private set;
    }
    /// <summary>
    /// Sprite for the collectible currency, chosen in OnThemeChanged_Coroutine from the active
    /// bunny or the theme.
    /// </summary>
    public Sprite currencyIcon;
    /// <summary>
    /// Keeps ActivateHeadStart to one run per game; Reset clears it.
    /// </summary>
    bool IsHeadStartActivated = false;
    /// <summary>
    /// Set on head start to the checkpoint mountain index minus one, and cleared by Reset. In this
    /// class it only feeds the index of the mountain that head start generates.
    /// </summary>
    int multiplierOffset;

    private int _arrayIndexOfCurrentLandformInPlay;
    private static WorldManager _instance;

    /// <summary>
    /// Returns the same Landforms list, cliffs and hills included.
    /// </summary>
    public List<Landform> Mountains {
        get {
            return Landforms;
        }
    }
    /// <summary>
    /// Starting platform of whichever landform is current; this needs Landforms to be non-empty.
    /// </summary>
    public GameObject InitialJumpTargetPlatform {
        get {
            return CurrentLandformInPlay.StartingPlatform;
        }
    }
    /// <summary>
    /// Counts waterfalls placed since the component was created; Reset does not clear it. Each
    /// placement moves the waterfall a further 0.01 along negative z, so no two placed waterfalls
    /// share a z value.
    /// </summary>
    private int numWaterfallsPlaced = 0;

	/// <summary>
	/// Property that returns an instance of this system
	/// </summary>
	public static WorldManager Instance { 
		// Resolves the singleton lazily by finding a scene object named exactly "WorldManager" and
		// taking its component, logging each time the cache is empty. Returns null if neither
		// Awake nor that lookup has set it.
		get {
			if(_instance == null) {
				GameObject container = GameObject.Find (typeof(WorldManager).Name);
				Debug.Log ("Finding: " + typeof(WorldManager).Name);
				if (container != null) {
					_instance = container.GetComponent<WorldManager> ();
				}
			}
			return _instance;
		}
		private set{ _instance = value; }
	}

    /// <summary>
    /// Waterfall most recently taken from the ring. Reading it before the first GetWaterfall call
    /// uses index -1 and throws.
    /// </summary>
    public GameObject LastUsedWaterfall {
        get {
            return waterfallInstances[indexOfLastUsedWaterfall];
        }
    }

    /// <summary>
    /// Registers the singleton, creates the empty collections, and shows or hides each optional
    /// promo visuals root from its MonetizationManager flag. Roots left unassigned are skipped, but
    /// both idol beams must be assigned.
    /// </summary>
    void Awake()
    {
		// Reading Instance may already resolve this same object by name through the getter, in
		// which case the assignment is skipped.
		if (Instance == null)
			Instance = this;

        Landforms = new List<Landform>();

        // Copying the material means recolouring the copy leaves chineseCloudMaterial itself
        // untouched.
        goldenChineseCloudMaterial = new Material(chineseCloudMaterial);

        goldenChineseCloudMaterial.color = new Color32(0xf2, 0xc3, 0x39, 0xFF);

        if (chineseNewYearVisuals != null) {
            chineseNewYearVisuals.SetActive(MonetizationManager.isChineseNewYearPromo);
        }

        if (easterVisuals != null) {
            easterVisuals.SetActive(MonetizationManager.isEasterPromo);
        }

        if (childrensDayVisuals != null) {
            childrensDayVisuals.SetActive(MonetizationManager.isChildrensDayPromo);
        }

        if (taotaoVisuals != null) {
            taotaoVisuals.SetActive(MonetizationManager.isTaotaoPromo);
        }

        if (worldCupVisuals != null) {
            worldCupVisuals.SetActive(MonetizationManager.isWorldCupPromo);
        }

        if (teachersDayVisuals != null) {
            teachersDayVisuals.SetActive(MonetizationManager.isTeachersDayPromo);
        }

        if (halloweenVisuals != null) {
            halloweenVisuals.SetActive(MonetizationManager.isHalloweenPromo);
        }

        if(christmasVisuals != null) {
            christmasVisuals.SetActive(MonetizationManager.isChristmasPromo);
        }

        if (chineseNewYear2019Visuals != null) {
            chineseNewYear2019Visuals.SetActive(MonetizationManager.isChineseNewYear2019Promo);
        }

        // The left and right idol beam animators run at different speeds, 0.5 and 0.6.
        idolBeamsLeft.GetComponent<Animator>().speed = 0.5f;
        idolBeamsRight.GetComponent<Animator>().speed = 0.6f;

        // Only the list is created here; CreateWaterfallInstances fills it once a terrain
        // container exists.
        waterfallInstances = new List<GameObject>();
    }

    // Called by the GameManager at the start of the game.
    public void Reset()
    {
        // Stops any theme-change coroutine still walking Landforms before the list is cleared
        // below.
        StopAllCoroutines();

        PoolManager.Instance.Reset();

        // The waterfall objects are children of the old terrain container and are destroyed with
        // it, so only the list's references are dropped here.
        Landforms.Clear();
        waterfallInstances.Clear();

        // This goes through the property setter. With Landforms now empty, CurrentLandformInPlay
        // is null and the multiplier label is left alone.
        ArrayIndexOfCurrentLandformInPlay = 0;
        multiplierOffset = 0;
        CurrentMountainInPlay = null;
        IsHeadStartActivated = false;

        // Delete the Terrain Container from the last game... (that's why they're called Containers!)
        // Then instantiate a new Terrain Container and assign its animation creator.
        DestroyImmediate(terrainContainer);

        // Anything parented to terrainContainer, including the waterfalls from
        // CreateWaterfallInstances, must be built after this line.
        terrainContainer = Instantiate (terrainContainerPrefab);
        terrainContainer.name = "TerrainContainer";
        TerrainIllustrator.Instance.terrainContainer = terrainContainer;
    }

    /// <summary>
    /// Lays out a fixed tutorial run: a cliff at the origin, a hill, then mountain 0, each anchored
    /// off the previous one's right edge, with waterfalls in both gaps. Generation is synchronous.
    /// The waterfalls are placed only after all three exist because each reads the anchors of both
    /// neighbours. Call after Reset so Landforms starts empty.
    /// </summary>
    public void GenerateTutorialWorld()
    {
        CreateWaterfallInstances();
        Cliff firstCliff = new Cliff(Vector3.zero);
        firstCliff.Generate(false);
        Landforms.Add(firstCliff);

        var firstHill = new Hill(CalculateNextLandformAnchor());
        firstHill.Generate(false);
        Landforms.Add(firstHill);

        // The third argument is the one GenerateMountain passes as isFirstMountain; it is false
        // here, and the current index stays at 0 on the cliff.
        var firstMountain = new Mountain(0, CalculateNextLandformAnchor(), false);
        firstMountain.Generate(false);
        Landforms.Add(firstMountain);

        InsertWaterfall(firstCliff, firstHill);
        InsertWaterfall(firstHill, firstMountain);
    }
	
    /// <summary>
    /// Starts a normal run at the mountain matching the saved checkpoint. There are two checkpoints
    /// per mountain, so checkpoint 5 gives mountain index 2 by integer division. Because
    /// CurrentMountainInPlay is null after Reset, GenerateMountain treats this as the first
    /// mountain and makes it current.
    /// </summary>
    public void GenerateNormalWorld()
    {
        CreateWaterfallInstances();
        
        var index = PlayerDataManager.Instance.Checkpoint / 2;
        GenerateMountain(false, index);
    }

    /// <summary>
    /// Fills the ring with four inactive waterfalls parented to the current terrain container, then
    /// rewinds the ring cursor to -1.
    /// </summary>
    private void CreateWaterfallInstances()
    {
        waterfallInstances.Clear();
        for (int i = 0; i < NUM_WATERFALL_INSTANCES; ++i)
        {
            waterfallInstances.Add(Instantiate(waterfallPrefab, terrainContainer.transform));
            waterfallInstances[i].gameObject.SetActive(false);
        }
        indexOfLastUsedWaterfall = -1;
    }

    /// <summary>
    /// The reskin runs as a coroutine because dirt patches on existing mountains are rebuilt by
    /// coroutines awaited one after another.
    /// </summary>
    public void OnThemeChanged() {
        StartCoroutine(OnThemeChanged_Coroutine());
    }

    /// <summary>
    /// Reskins prefabs and live objects for the current theme and active bunny. Prefab edits (bush,
    /// grass, carrot, dirt patches) affect objects spawned later, while the scene effect toggles
    /// apply at once. Dirt patches already on mountains have their sprites rewritten, are recycled,
    /// and are then reinserted one mountain at a time.
    /// </summary>
    IEnumerator OnThemeChanged_Coroutine() {
        var currentTheme = ThemeManager.Instance.CurrentTheme;

        bushPrefab.GetComponent<SpriteRenderer>().color = currentTheme.SecondTerrainColor;

        Transform bushTransform = bushPrefab.transform;
        // The bush prefab's children at indexes 1 and 2 are shown only for the Easter theme, so
        // the prefab needs at least three children.
        if(currentTheme.Id == ThemeId.Easter) {
            bushTransform.GetChild(1).gameObject.SetActive(true);
            bushTransform.GetChild(2).gameObject.SetActive(true);
        } else {
            bushTransform.GetChild(1).gameObject.SetActive(false);
            bushTransform.GetChild(2).gameObject.SetActive(false);
        }

        // Snow is on for Frosty, Ruski, Viking and Matryoshka. The white overlay below uses the
        // same list without Frosty.
        if (currentTheme.Id == ThemeId.Frosty ||currentTheme.Id == ThemeId.Ruski || currentTheme.Id == ThemeId.Viking || currentTheme.Id == ThemeId.Matryoshka) {
            snowFX.SetActive(true);
        } else {
            snowFX.SetActive(false);
        }

        if (currentTheme.Id == ThemeId.Disco) {
            discoBallFX.SetActive(true);
        } else {
            discoBallFX.SetActive(false);
        }

        if (currentTheme.Id == ThemeId.Idol) {
            idolDiscoBallFX.SetActive(true);
            idolBeamsLeft.SetActive(true);
            idolBeamsRight.SetActive(true);
        } else {
            idolDiscoBallFX.SetActive(false);
            idolBeamsLeft.SetActive(false);
            idolBeamsRight.SetActive(false);
        }

        if(currentTheme.Id == ThemeId.Ruski || currentTheme.Id == ThemeId.Viking || currentTheme.Id == ThemeId.Matryoshka) {
            whiteOverlay.SetActive(true);
        } else {
            whiteOverlay.SetActive(false);
        }

        grass1Prefab.GetComponent<SpriteRenderer>().color = currentTheme.SecondTerrainColor;
        grass2Prefab.GetComponent<SpriteRenderer>().color = currentTheme.SecondTerrainColor;

        bigCarrotBase.GetComponent<SpriteRenderer>().color = currentTheme.SecondTerrainColor;

        var bigDirtPatchSprite = bigDirtPatchPrefab.GetComponent<SpriteRenderer>();
        var smallDirtPatchSprite = smallDirtPatchPrefab.GetComponent<SpriteRenderer>();

        // The bunny choice outranks the theme. Each listed bunny sets its own pickup sprite,
        // currency icon and cloud materials. The Easter egg case is reached only when none of
        // those bunnies is active, and everything else falls back to carrots. The pickup sprite
        // sits at the first child of the first child of the small carrot prefab.
        if (BunniesManager.Instance.ActiveBunnyId == BunniesManager.BunnyId.CHINESEPRINCESSBUNNY)
        {
            smallCarrotPrefab.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = ThemeManager.Instance.bellSprite;
            currencyIcon = ThemeManager.Instance.bellSprite;

            clouds1.GetComponent<Renderer>().material = normalCloudMaterial;
            clouds2.GetComponent<Renderer>().material = normalCloudMaterial;

        }
        else if (BunniesManager.Instance.ActiveBunnyId == BunniesManager.BunnyId.MONEYGODBUNNY)
        {
            smallCarrotPrefab.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = ThemeManager.Instance.ingotSprite;
            currencyIcon = ThemeManager.Instance.ingotSprite;

            clouds1.GetComponent<Renderer>().material = chineseCloudMaterial;
            clouds2.GetComponent<Renderer>().material = chineseCloudMaterial;
        }
        else if (BunniesManager.Instance.ActiveBunnyId == BunniesManager.BunnyId.MONKEYKINGBUNNY)
        {
            smallCarrotPrefab.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = ThemeManager.Instance.peachSprite;
            currencyIcon = ThemeManager.Instance.peachSprite;

            // Only this bunny mixes materials: the tinted copy goes on the first cloud layer and
            // its source material on the second.
            clouds1.GetComponent<Renderer>().material = goldenChineseCloudMaterial;
            clouds2.GetComponent<Renderer>().material = chineseCloudMaterial;
        }
        else if (BunniesManager.Instance.ActiveBunnyId == BunniesManager.BunnyId.EMPERORBUNNY)
        {
            smallCarrotPrefab.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = ThemeManager.Instance.coinSprite;
            currencyIcon = ThemeManager.Instance.coinSprite;

            clouds1.GetComponent<Renderer>().material = normalCloudMaterial;
            clouds2.GetComponent<Renderer>().material = normalCloudMaterial;
        }
        else if (BunniesManager.Instance.ActiveBunnyId == BunniesManager.BunnyId.GIRLBUNNY)
        {
            smallCarrotPrefab.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = ThemeManager.Instance.candyGirlSprite;
            currencyIcon = ThemeManager.Instance.candyGirlSprite;

            clouds1.GetComponent<Renderer>().material = normalCloudMaterial;
            clouds2.GetComponent<Renderer>().material = normalCloudMaterial;
        }
        else if (BunniesManager.Instance.ActiveBunnyId == BunniesManager.BunnyId.BOYBUNNY)
        {
            smallCarrotPrefab.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = ThemeManager.Instance.candyBoySprite;
            currencyIcon = ThemeManager.Instance.candyBoySprite;

            clouds1.GetComponent<Renderer>().material = normalCloudMaterial;
            clouds2.GetComponent<Renderer>().material = normalCloudMaterial;
        }
        else if (BunniesManager.Instance.ActiveBunnyId == BunniesManager.BunnyId.TEACHERBUNNY)
        {
            smallCarrotPrefab.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = ThemeManager.Instance.chalkSprite;
            currencyIcon = ThemeManager.Instance.chalkSprite;

            clouds1.GetComponent<Renderer>().material = normalCloudMaterial;
            clouds2.GetComponent<Renderer>().material = normalCloudMaterial;
        }
        else if (BunniesManager.Instance.ActiveBunnyId == BunniesManager.BunnyId.STUDENTBUNNY)
        {
            smallCarrotPrefab.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = ThemeManager.Instance.bookSprite;
            currencyIcon = ThemeManager.Instance.bookSprite;

            clouds1.GetComponent<Renderer>().material = normalCloudMaterial;
            clouds2.GetComponent<Renderer>().material = normalCloudMaterial;
        }
        else if (BunniesManager.Instance.ActiveBunnyId == BunniesManager.BunnyId.PROFESSORBUNNY)
        {
            smallCarrotPrefab.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = ThemeManager.Instance.beakerSprite;
            currencyIcon = ThemeManager.Instance.beakerSprite;

            clouds1.GetComponent<Renderer>().material = normalCloudMaterial;
            clouds2.GetComponent<Renderer>().material = normalCloudMaterial;
        }
        else if (ThemeManager.Instance.CurrentTheme.Id == ThemeId.Easter)
        {
            // These are two separate random picks, so the pickup sprite and the currency icon can
            // be different eggs.
            smallCarrotPrefab.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = GetRandomEggSprite();
            currencyIcon = GetRandomEggSprite();

            clouds1.GetComponent<Renderer>().material = normalCloudMaterial;
            clouds2.GetComponent<Renderer>().material = normalCloudMaterial;
        }
        else
        {
            smallCarrotPrefab.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = ThemeManager.Instance.carrotSprite;
            // The pickup uses carrotSprite, but the icon uses the separate carrotCurrencyIcon.
            currencyIcon = ThemeManager.Instance.carrotCurrencyIcon;

            clouds1.GetComponent<Renderer>().material = normalCloudMaterial;
            clouds2.GetComponent<Renderer>().material = normalCloudMaterial;
        }

        // This prefab branch depends on the MONEYGODBUNNY bunny, while the loop over existing
        // patches below depends on the MoneyGod theme.
        if (BunniesManager.Instance.ActiveBunnyId == BunniesManager.BunnyId.MONEYGODBUNNY)
        {
            bigDirtPatchPrefab.GetComponent<SpriteRenderer>().sprite = ThemeManager.Instance.bigGem;
            smallDirtPatchPrefab.GetComponent<SpriteRenderer>().sprite = ThemeManager.Instance.smallGem;

            // White leaves the gem sprites untinted, whereas dirt sprites take the theme's fourth
            // terrain colour.
            bigDirtPatchSprite.color = Color.white;
            smallDirtPatchSprite.color = Color.white;

            fireworks1.SetActive(true);
            fireworks2.SetActive(true);
            fireworks3.SetActive(true);
        }
        else
        {
            bigDirtPatchPrefab.GetComponent<SpriteRenderer>().sprite = ThemeManager.Instance.bigDirtPatchSprite;
            smallDirtPatchPrefab.GetComponent<SpriteRenderer>().sprite = ThemeManager.Instance.smallDirtPatchSprite;

            bigDirtPatchSprite.color = currentTheme.FourthTerrainColor;
            smallDirtPatchSprite.color = currentTheme.FourthTerrainColor;

            fireworks1.SetActive(false);
            fireworks2.SetActive(false);
            fireworks3.SetActive(false);
        }

        // Rewrites every dirt patch already on a mountain, then passes them to RecycleDirtPatches
        // before new ones are inserted further down.
        foreach (var landform in Landforms) {
            if (landform is Mountain) {
                Mountain mountain = (Mountain)landform;
                foreach (var patch in mountain.BigDirtPatches) {
                    var bigDirtPatchSpriteRenderer = patch.GetComponent<SpriteRenderer>();
                    if (currentTheme.Id == ThemeId.MoneyGod) {
                        bigDirtPatchSpriteRenderer.sprite = ThemeManager.Instance.bigGem;
                        bigDirtPatchSpriteRenderer.color = Color.white;
                    } else {
                        bigDirtPatchSpriteRenderer.sprite = ThemeManager.Instance.bigDirtPatchSprite;
                        bigDirtPatchSpriteRenderer.color = currentTheme.FourthTerrainColor;
                    }
                }

                foreach (var patch in mountain.SmallDirtPatches) {
                    var smallDirtPatchSpriteRenderer = patch.GetComponent<SpriteRenderer>();
                    if (currentTheme.Id == ThemeId.MoneyGod) {
                        smallDirtPatchSpriteRenderer.sprite = ThemeManager.Instance.smallGem;
                        smallDirtPatchSpriteRenderer.color = Color.white;
                    } else {
                        smallDirtPatchSpriteRenderer.sprite = ThemeManager.Instance.smallDirtPatchSprite;
                        smallDirtPatchSpriteRenderer.color = currentTheme.FourthTerrainColor;
                    }
                }

                mountain.RecycleDirtPatches();
            }
        }

        // Called after every mountain has recycled its patches and before any patches are
        // reinserted.
        PoolManager.Instance.OnThemeChanged();

        // we create dirt patches that match all existing ones
        foreach (var landform in Landforms) {
            if(landform is Mountain) {
                // Each mountain's insertion finishes before the next mountain starts, in Landforms
                // order.
                yield return StartCoroutine(((Mountain)landform).InsertDirtPatchesCoroutine(false));
            }
        }
    }

    /// <summary>
    /// Moves the next ring waterfall into the gap between two adjacent landforms. It sits at the
    /// gap's x midpoint, 4.2 units below the left landform's right anchor, at the prefab's z minus
    /// 0.01 per waterfall placed so far. Its collider box spans 80% of the gap and is 10.7 tall.
    /// For example, a right anchor at x 10 and a next left anchor at x 16 give x 13 and a box 4.8
    /// wide.
    /// </summary>
    private void InsertWaterfall(Landform leftMountain , Landform rightMountain) {
        var placedWaterfall = GetWaterfall();
        placedWaterfall.SetActive(true);

        float x = (leftMountain.RightAnchor.x + rightMountain.LeftAnchor.x) / 2f;
        Vector3 position = new Vector3(
            x,
            leftMountain.RightAnchor.y - 4.2f,
            waterfallPrefab.transform.position.z - ((numWaterfallsPlaced += 1) * 0.01f));
        placedWaterfall.transform.position = position;

        placedWaterfall.GetComponent<BoxCollider2D>().size = new Vector2((rightMountain.LeftAnchor.x - leftMountain.RightAnchor.x) * 0.8f, 10.7f);

        WaterfallSFXController.instance.OnWaterfallRepositioned(position);
    }

    /// <summary>
    /// Appends one mountain after the last landform; async is passed straight to Mountain.Generate.
    /// A mountain counts as first when the caller says so or when no mountain is current yet. A
    /// first mountain becomes current at array index 0 and triggers the camera and analytics
    /// update. Any later mountain instead gets a waterfall between it and the landform before it.
    /// </summary>
    public void GenerateMountain(bool async = true, int index = -1, bool isFirstMountain = false)
    {
        isFirstMountain = isFirstMountain || CurrentMountainInPlay == null;

        // An index of -1 means the mountain after the current one, or 0 for a first mountain. For
        // example, current Index 3 gives 4. Any other value is used as given.
        var nextMountainIndex = index == -1 ? (isFirstMountain ? 0 : CurrentMountainInPlay.Index + 1) : index;
        var newMountain = new Mountain(nextMountainIndex, CalculateNextLandformAnchor(), isFirstMountain);
        newMountain.Generate(async);
        Landforms.Add(newMountain);

        if (!isFirstMountain)
        {
            InsertWaterfall(
                Landforms[Landforms.Count - 2],
                Landforms[Landforms.Count - 1]);
        }
        else
        {
            ArrayIndexOfCurrentLandformInPlay = 0; // Bunny is on the first mountain
            OnNewLandformInPlay(applyCameraPeakZoomOut: true);

            // Under the MoneyGod theme, the first mountain's base sign is hidden right after it is
            // built.
            if (ThemeManager.Instance.CurrentTheme.Id == ThemeId.MoneyGod) {
                HideFirstMountainSign();
            }
        }
    }

    /// <summary>
    /// Advances the ring cursor with wrap-around: -1 becomes 0, and 3 wraps to 0 again, so each
    /// waterfall handed out is the one used four placements earlier.
    /// </summary>
    private GameObject GetWaterfall()
    {
        var index = indexOfLastUsedWaterfall + 1;
        index %= NUM_WATERFALL_INSTANCES;

        indexOfLastUsedWaterfall = index;
        return waterfallInstances[index];
    }

    /// <summary>
    /// Starts from the last landform's right anchor, keeps its y and z, and pushes x right by a
    /// gap. After a cliff or hill the gap is the 3-unit minimum. After a mountain it is the minimum
    /// plus a share of a camera-based figure beyond the minimum. That share grows with the current
    /// mountain's index: 0.2 up to index 0, 0.33 up to 4, 0.67 up to 7, and 0.8 beyond. Index -1
    /// gets only the minimum.
    /// </summary>
    private Vector3 CalculateNextLandformAnchor()
    {
        if (Landforms.Count == 0)
        {
            // This case should never happen though
            return new Vector3(-32f, 0, 0);
        }

        var previousLandform = Landforms[Landforms.Count - 1];
        var anchor = previousLandform.RightAnchor;
        if(previousLandform is Cliff || previousLandform is Hill) {
            anchor.x += MIN_OFFSET_BETWEEN_MOUNTAINS;
        } else {
            // This figure is the camera's minimum width less 0.67 times the sum of the ending
            // platform's length, 2.5, and the camera's default downhill x offset. For example, if
            // it comes to 13 and the current mountain index is 2, x grows by 3 + (13 - 3) * 0.33 =
            // 6.3.
            var cameraTargetPositionWhenPeakIsInPlay = CameraController.Instance.MinimumWidth - ((Landform.GetLengthOfPlatform(previousLandform.EndingPlatform) + 2.5f + CameraController.DefaultDownhillOffsetFromBunny.x) * 0.67f);

            // Requires CurrentMountainInPlay to be set whenever the previous landform is a
            // mountain.
            if (CurrentMountainInPlay.Index == -1) {
                anchor.x += MIN_OFFSET_BETWEEN_MOUNTAINS;
            } else if (CurrentMountainInPlay.Index <= 0) {
                anchor.x += MIN_OFFSET_BETWEEN_MOUNTAINS + ((cameraTargetPositionWhenPeakIsInPlay - MIN_OFFSET_BETWEEN_MOUNTAINS) * 0.2f);
            } else if (CurrentMountainInPlay.Index <= 4) {
                anchor.x += MIN_OFFSET_BETWEEN_MOUNTAINS + ((cameraTargetPositionWhenPeakIsInPlay - MIN_OFFSET_BETWEEN_MOUNTAINS) * 0.33f);
            } else if (CurrentMountainInPlay.Index <= 7) {
                anchor.x += MIN_OFFSET_BETWEEN_MOUNTAINS + ((cameraTargetPositionWhenPeakIsInPlay - MIN_OFFSET_BETWEEN_MOUNTAINS) * 0.67f);
            } else {
                anchor.x += MIN_OFFSET_BETWEEN_MOUNTAINS + ((cameraTargetPositionWhenPeakIsInPlay - MIN_OFFSET_BETWEEN_MOUNTAINS) * 0.8f);
            }
        }

        return anchor;
    }
    
    /// <summary>
    /// Returns the platform offset steps from basePlatform within one landform's Platforms list, or
    /// null when that lands outside the list. The current landform is searched first; if
    /// basePlatform is not there, the next landform is used, which must exist. The offset does not
    /// carry across the boundary: index 5 plus offset 4 in a 7-platform list gives null.
    /// </summary>
    public GameObject GetPlatformRelativeToThisPlatform(GameObject basePlatform, int offset) {
        var platformList = CurrentLandformInPlay.Platforms;
        if(!platformList.Contains(basePlatform)) {
            platformList = Landforms[ArrayIndexOfCurrentLandformInPlay + 1].Platforms;
        }

        var baseIndex = platformList.FindIndex((platformToFind) => { return platformToFind == basePlatform; });
        var resultIndex = baseIndex + offset;

        return (resultIndex >= 0 && resultIndex < platformList.Count) ? platformList[resultIndex] : null;
    }

    /// <summary>
    /// Skips the player ahead to the checkpoint mountain once per run. Checkpoint 5 gives mountain
    /// index 2, multiplierOffset 1, and a new mountain of index 2. The spring is planted on the
    /// mountain still in play, because the new one only becomes current when the index steps
    /// forward at the end. Odd checkpoints also uproot the big carrot of Landforms[1].
    /// </summary>
    public void ActivateHeadStart()
    {
        var checkpointMountainIndex = Mathf.FloorToInt(PlayerDataManager.Instance.Checkpoint / 2f);
        if (!IsHeadStartActivated) {
            multiplierOffset = checkpointMountainIndex - 1;
            GenerateMountain(false, multiplierOffset + 1);
            CurrentMountainInPlay.PlantSpring();

            if (PlayerDataManager.Instance.Checkpoint % 2 == 1)
            {
                Landforms[1].UprootBigCarrot();
            }

            IsHeadStartActivated = true;

            ArrayIndexOfCurrentLandformInPlay++;
            OnNewLandformInPlay(applyCameraPeakZoomOut: true);
        }
    }

    /// <summary>
    /// Does nothing when no mountain is current.
    /// </summary>
    public void LowerSpring()
    {
        if (CurrentMountainInPlay != null)
        {
            CurrentMountainInPlay.LowerSpring();
        }
    }

    /// <summary>
    /// Hides the base sign of Landforms[0] only when it is a mountain. An empty list or a leading
    /// cliff leaves everything unchanged.
    /// </summary>
    public void HideFirstMountainSign()
    {
        if (Landforms.Count == 0)
        {
            return;
        }

        var mountain = Landforms[0] as Mountain;
        if (mountain != null)
        {
            mountain.BaseMountainSign.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Mirror of HideFirstMountainSign, with the same guards.
    /// </summary>
    public void ShowFirstMountainSign()
    {
        if (Landforms.Count == 0)
        {
            return;
        }

        var mountain = Landforms[0] as Mountain;
        if (mountain != null)
        {
            mountain.BaseMountainSign.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Scores a hop from the last credited platform to the one just landed on. Cliffs and hills
    /// score 0. When the second-to-last landform is a hill and a mountain is current, the result is
    /// a flat 1 with no super hop. Otherwise the platform index distance is halved (two list steps
    /// per hop) and multiplied by the current mountain's Index + 1. Any count other than 1 is a
    /// super hop. For example, indexes 4 to 8 on mountain 2 give 2 hops, a super hop, and a score
    /// of 6.
    /// </summary>
    public int CalculateScore(GameObject lastCreditedPlatform, GameObject lastPlatformLandedOn, out bool isSuperHop)
    {
        if (CurrentLandformInPlay is Cliff || CurrentLandformInPlay is Hill) {
            isSuperHop = false;
            return 0;
        }

        if(Landforms.Count >= 2) {
            var possibleHill = Landforms[Landforms.Count - 2];
            if (possibleHill is Hill && CurrentLandformInPlay is Mountain) {
                isSuperHop = false;
                return 1;
            }
        }

        int score = -1;
        if (CurrentLandformInPlay.Platforms.Contains(lastCreditedPlatform))
        {
            score = (CurrentLandformInPlay.Platforms.IndexOf(lastPlatformLandedOn) -
                    CurrentLandformInPlay.Platforms.IndexOf(lastCreditedPlatform)) / 2;
        }
        else
        {
            // The credited platform lies on the previous landform, so its index is shifted to
            // count back from the current list's start. Credited index 9 of 10 becomes -1, and
            // landing on index 1 then gives (1 - (-1)) / 2 = 1.
            var droppedMountain = Landforms[ArrayIndexOfCurrentLandformInPlay - 1];
            // - res becuase to get the proper index of that platform in the PREVIOUS mount,
            // we subtract the res from the current count.
            // when we subtract a positive number, we get a negative value, which is then added to the current count,
            // thereby "subtracting" the res.
            score = (CurrentLandformInPlay.Platforms.IndexOf(lastPlatformLandedOn) -
                     (droppedMountain.Platforms.IndexOf(lastCreditedPlatform) - droppedMountain.Platforms.Count)) / 2;
        }

        isSuperHop = score != 1;

        return score * (CurrentMountainInPlay.Index + 1);
    }

    /// <summary>
    /// Compares by reference against the current landform's peak platform.
    /// </summary>
    public bool IsPlatformPeakOfCurrentMountain(GameObject platform)
    {
        return CurrentLandformInPlay.PeakPlatform == platform;
    }

    /// <summary>
    /// If the revive platform is not on the current landform, the index steps back one to the
    /// previous landform. OnNewLandformInPlay is not called, so the peak position and
    /// CurrentMountainInPlay keep their values.
    /// </summary>
    public void OnBunnyRevived(GameObject platformRevivedOn)
    {
        if (!CurrentLandformInPlay.Platforms.Contains(platformRevivedOn))
        {
            --ArrayIndexOfCurrentLandformInPlay;
        }
    }

    /// <summary>
    /// A landing off the current landform's list moves the index forward one, clamped to the last
    /// landform, and runs the new-landform update. It does not check which landform the platform is
    /// actually on. Mountain progress is then reported to the meter when one exists.
    /// </summary>
    public void OnBunnyLandedOnPlatform(GameObject platform)
    {
        if (!CurrentLandformInPlay.Platforms.Contains(platform))
        {
            // The ++ writes the incremented value through the setter before Clamp's result is
            // written again, so the multiplier label is set twice.
            ArrayIndexOfCurrentLandformInPlay =
                Mathf.Clamp(++ArrayIndexOfCurrentLandformInPlay, 0, Landforms.Count - 1);

            OnNewLandformInPlay(applyCameraPeakZoomOut: true);
        }

        if (CurrentLandformInPlay is Mountain && MeterController.Instance != null)
        {
            MeterController.Instance.OnProgressUpdate(((Mountain)CurrentLandformInPlay).GetProgress(platform));
        }
    }

    /// <summary>
    /// Looks three flat platforms ahead (six list steps) of a newly credited platform and asks the
    /// owning mountain to try planting carrots there. This runs only while a mountain is current. A
    /// target on the next landform is used only if that landform exists and is a mountain.
    /// </summary>
    public void OnNewPlatformCredited(GameObject platform)
    {
        if (CurrentLandformInPlay is Mountain)
        {
            // search for appropriate plot platform to reveal dirt patches if applicable
            bool isOnNextMountain;
            var platformToReveal = GetNextFlatPlatform(platform, out isOnNextMountain, 3);
            if (platformToReveal != null)
            {
                if (!isOnNextMountain)
                {
                    CurrentMountainInPlay.AttemptToPlantCarrots(platformToReveal);
                }
                else if (Landforms.Count > ArrayIndexOfCurrentLandformInPlay + 1)
                {
                    var mountain = Landforms[ArrayIndexOfCurrentLandformInPlay + 1] as Mountain;
                    if (mountain != null)
                    {
                        mountain.AttemptToPlantCarrots(platformToReveal);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns flat platform three-indices away from the given flat platofrm.
    /// NOTE: given platform MUST be a flat platform.
    /// </summary>
    /// <param name="offset">Offset from the given flat platform. Example, if the given flat platform has index 2, and we pass 3 as the offset, it will return platform at index 2 + 3 * 2 = 8.</param>
    private GameObject GetNextFlatPlatform(GameObject baseFlatPlatform, out bool isOnNextMountain, int offset = 1)
    {
        // returns third flat platform away
        var platformList = CurrentLandformInPlay.Platforms;
        var baseIndex =
            platformList.FindIndex((platformToFind) => { return platformToFind == baseFlatPlatform; });
        var resultIndex = baseIndex + offset * 2; // amount of in-between jump target platforms plus 1

        // isOnNextMountain is false for every null result and for hits on the current landform.
        isOnNextMountain = false;
        if (resultIndex >= 0 && resultIndex < platformList.Count)
        {
            var result = platformList[resultIndex];
            isOnNextMountain = false;
            return result;
        }

        // Returns null when there is no landform after the current one.
        var nextMountainIndex = ArrayIndexOfCurrentLandformInPlay + 1;
        if (nextMountainIndex >= Landforms.Count)
        {
            return null;
        }

        var nextMountain = Landforms[nextMountainIndex];
        var nextMountainPlatformsList = nextMountain.Platforms;   
        // Overflow carries into the next landform. With base index 6 in a 10-platform list and
        // offset 3, 6 + 6 = 12 is past the end, so the next landform's index is 12 - 10 + 1 = 3.
        resultIndex = offset * 2 + baseIndex - platformList.Count + 1;

        if (resultIndex >= 0 && resultIndex < nextMountainPlatformsList.Count)
        {
            var result = nextMountainPlatformsList[resultIndex];
            isOnNextMountain = true;
            return result;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Should get called after every mountain generation.
    /// </summary>
    private void OnNewLandformInPlay(bool applyCameraPeakZoomOut = true)
    {
        // Update current variables
        PositionOfCurrentPeak = CurrentLandformInPlay.PeakPlatform.transform.position;

        // Inform camera of new peak position
        if (applyCameraPeakZoomOut) {
            // The camera is told only when asked, and every caller in this class passes true.
            CameraController.Instance.OnNewMountainInPlay(CurrentLandformInPlay);
        }

        // CurrentMountainInPlay changes only here, so it stays on the last mountain while a cliff
        // or hill is current.
        if (CurrentLandformInPlay is Mountain)
        {
            // Inform managers of new mountain
            CurrentMountainInPlay = CurrentLandformInPlay as Mountain;
            var checkpoint = PlayerDataManager.Instance.Checkpoint;
            var indexOfMultiplierWhenCurrentPeakWasCredited = CurrentMountainInPlay.Index * 2;

            // With two checkpoints per mountain, an index * 2 above the saved checkpoint means
            // this mountain is past saved progress. Mountain 3 (6) against checkpoint 5 reports
            // mountain 3 complete and mountain 4 started, while checkpoint 6 sends nothing.
            if (indexOfMultiplierWhenCurrentPeakWasCredited > checkpoint)
            {   
                GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Mountain "+CurrentMountainInPlay.Index);
                GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Mountain "+(CurrentMountainInPlay.Index+1));
                AnalyticsManager.Instance.MountainReached(CurrentMountainInPlay.Index + 1);
            }
            
        }
    }

    /// <summary>
    /// Streams terrain: once the player's x passes the newest landform's trigger x, the landform
    /// before it is recycled and a mountain is generated with the default async setting. This is
    /// skipped while Landforms is empty, after a loss, in rounds where the carrot hoarder was
    /// active, and while the newest landform's PeakPlatform is null.
    /// </summary>
    void FixedUpdate()
    {
        if(CurrentLandformInPlay != null && !PlayerController.instance.Lost && !GameManager.Instance.wasCarrotHoarderActiveForRound && Landforms[Landforms.Count - 1].PeakPlatform != null)
        {            
            if (PlayerController.instance.transform.position.x > Landforms[Landforms.Count - 1].TriggerToGenerateNextMountain)
            {
                if (Landforms.Count > 1)
                {
                    // With a single landform nothing is recycled. The recycled landform keeps its
                    // entry in Landforms here.
                    Landforms[Landforms.Count - 2].Recycle();
                }
                
                GenerateMountain();
            }
        }
    }

    /// <summary>
    /// A uniform pick; the int overload of Random.Range excludes the upper bound, so the index is
    /// always in range.
    /// </summary>
    public Sprite GetRandomEggSprite() {
        return eggSprites[UnityEngine.Random.Range(0, eggSprites.Length)];
    }
}
