/*
 * Builds one mountain as a chain of platforms laid end to end, each new one anchored at the
 * upper-right corner of the last. The chain runs from a left wall and a flat start, through
 * alternating slope and flat pairs climbing to the mountain's elevation, over a fixed peak, and
 * ends at a waterfall flat and a right wall. Generate clears the platform list and runs
 * Generate_Coroutine on WorldManager's coroutine host, which builds the head, uphill part, peak,
 * base sign and tail in that order, then illustrates, decorates the flat platforms and scatters
 * dirt patches. Difficulty and elevation are fixed in the constructor from the mountain index and
 * drive every random length and angle. Carrots are placed later through AttemptToPlantCarrots,
 * either singly or as an arc traced along the player's jump parabola.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Landform subclass whose platforms, LastGeneratedPlatform and decoration lists come from the
/// base. StartingPlatform, PeakPlatform and EndingPlatform are positions in that list, so they
/// depend on the exact order in which GenerateHead, GenerateUphillPartCoroutine, GeneratePeak and
/// GenerateTail add platforms.
/// </summary>
public class Mountain : Landform {

    // - - - CONSTANTS - - -

    public const float MIN_FLAT_PLATFORM_LENGTH = 2.5f;
    public const float MAX_FLAT_PLATFORM_LENGTH = 6f;

    /// <summary>
    /// Slope angles in degrees. GetRandomSlopeAngle maps a biased random value in [0,1] onto 40 to
    /// 62.5.
    /// </summary>
    public const float MIN_SLOPED_PLATFORM_ANGLE = 40f;
    public const float MAX_SLOPED_PLATFORM_ANGLE = 62.5f;

    /// <summary>
    /// The peak is always a 2.75-long slope up at 42 degrees, a 6-long flat, and a matching slope
    /// down at -42 degrees.
    /// </summary>
    public const float PEAK_SLOPE_LENGTH = 2.75f;
    public const float PEAK_SLOPE_ANGLE = 42f;
    public const float PEAK_PLATFORM_LENGTH = 6f;

    private const float INSTRUCTIONS_SIGN_PLATFORM_LENGTH = 6f;

    /// <summary>
    /// Vertical tweaks added after half the sprite height when bushes and grass are seated on a
    /// platform top.
    /// </summary>
    private const float BUSH_Y_OFFSET = -0.271795f;
    private const float GRASS1_Y_OFFSET = -0.143246f;
    private const float GRASS2_Y_OFFSET = -0.153998f;
    /// <summary>
    /// Offset from the reward skin clone's position to where the cage and its break effect are
    /// placed.
    /// </summary>
    private const float CAGED_BUNNY_X_OFFSET = .1789f;
    private const float CAGED_BUNNY_Y_OFFSET = -0.89593995f;

    private const float CARROT_ARC_INFLATION = .54f;

    /// <summary>
    /// Inset from a platform's left edge where vegetation starts, and the padding kept from the
    /// right edge.
    /// </summary>
    private const float DECORATION_OFFSET_FROM_EDGES = .2f;
    /// <summary>
    /// Both bounds are equal, so the gap added after each vegetation attempt is always 0.01.
    /// </summary>
    private const float MIN_DECORATION_PADDING = .01f;
    private const float MAX_DECORATION_PADDING = .01f;

    /// <summary>
    /// A pair's angle is drawn from 0 to 360 and then given a random sign, so any direction is
    /// possible.
    /// </summary>
    private const float MIN_DIRT_PATCH_PAIR_ANGLE = 0f;
    private const float MAX_DIRT_PATCH_PAIR_ANGLE = 360f;
    /// <summary>
    /// Distance between the two patches of a pair. The minimum is multiplied by 1.5 for the
    /// MoneyGod theme, giving 0.75 to 1.
    /// </summary>
    private const float MIN_DIRT_PATCH_PAIR_DISTANCE = .5f;
    private const float MAX_DIRT_PATCH_PAIR_DISTANCE = 1f;
    /// <summary>
    /// Random step, along x on the slopes and along y down the waterfall sides, between successive
    /// patch sites.
    /// </summary>
    private const float MIN_DIRT_PATCH_OFFSET = 2f;
    private const float MAX_DIRT_PATCH_OFFSET = 6f;
    /// <summary>
    /// The slope scan stops this far before the peak's upper-left corner and restarts this far
    /// after its upper-right corner.
    /// </summary>
    private const float PEAK_DIRT_PATCH_MARGIN = 2.5f;
    /// <summary>
    /// Horizontal distance of each of the two peak patch clusters from the peak's centre.
    /// </summary>
    private const float PEAK_DIRT_PATCH_PADDING = 1.5f;
    /// <summary>
    /// Pair angles used on the waterfall sides. Near 90 degrees, the two patches of a pair stack
    /// mostly vertically.
    /// </summary>
    private const float MIN_WATERFALL_SIDE_DIRT_PATCH_ANGLE = 70f;
    private const float MAX_WATERFALL_SIDE_DIRT_PATCH_ANGLE = 90f;
    private const float CHANCE_OF_DIRT_PATCH_PAIR = .5f;

    /// <summary>
    /// Chance that AttemptToPlantCarrots plants anything at all.
    /// </summary>
    private const float CHANCE_OF_CARROT = .67f;
    /// <summary>
    /// Set to 1, so Random.value &lt; 1 holds for any draw other than exactly 1, and an arc is
    /// chosen whenever IsCarrotArcPlantableOn allows it.
    /// </summary>
    private const float CHANCE_OF_CARROT_ARC = 1f;
    /// <summary>
    /// Base spacing between arc carrots. PlantCarrotArc multiplies it by a random 1 to 2, giving a
    /// spacing of 2 to 4.
    /// </summary>
    private const float DISTANCE_BETWEEN_CARROTS_IN_ARC = 2f;
    /// <summary>
    /// Tolerance on the carrot spacing, and the largest and smallest time steps of the parabola
    /// search. The step shrinks from the largest toward the smallest each time the search reverses
    /// direction.
    /// </summary>
    private const float CARROT_ARC_MARGIN_OF_ERROR = .01f;
    private const float CARROT_ARC_MAX_TIME_STEP = .01f;
    private const float CARROT_ARC_MIN_TIMESTEP = .001f;
    /// <summary>
    /// A float so that (flips + 1) / this value divides as a float in the Lerp that shrinks the
    /// time step. The search also gives up when the flip count reaches it.
    /// </summary>
    private const float CARROT_ARC_MAX_FLIP_FLOP_TIMES = 10;

    /// <summary>
    /// Number of platform pairs (uphill) or platforms (decoration) handled before a coroutine
    /// yields a frame, when it is allowed to spread work over frames.
    /// </summary>
    private const int PLATFORM_OPTIMIZATION_YIELD = 10;
    /// <summary>
    /// Total x distance the slope dirt scan may advance before it yields a frame.
    /// </summary>
    private const float DIRT_PATCH_OPTIMIZATION_YIELD = 40f;
    /// <summary>
    /// Chance that a decorated platform also gets a foreground prop in its clearing.
    /// </summary>
    private const float CHANCE_OF_PROP = .4f;

    /// <summary>
    /// Capacity of the arc buffers, and so the number of carrots a single arc can hold.
    /// </summary>
    private const int CARROT_ARC_BUFFER_SIZE = 20;

    // - - - ENUMS - - -

    private enum Difficulty {
        VeryEasy,
        Easy,
        Medium,
        Hard,
        VeryHard,
        Impossible
    }

    /// <summary>
    /// Offset from a platform's centre to where a mountain sign stands.
    /// </summary>
    private readonly Vector3 MOUNTAIN_SIGN_OFFSET = new Vector3(0f, .16f, 0f);
    /// <summary>
    /// Offsets from the base sign position to the grass tufts placed around it.
    /// PlantBaseMountainSign uses offsets 2, 3 and 4.
    /// </summary>
    private readonly Vector3 MOUNTAIN_SIGN_GRASS_OFFSET_1 = new Vector3(-.75959f, -1.74791f);
    private readonly Vector3 MOUNTAIN_SIGN_GRASS_OFFSET_2 = new Vector3(-.29559f, -1.693998f);
    private readonly Vector3 MOUNTAIN_SIGN_GRASS_OFFSET_3 = new Vector3(0f, -1.80291f);
    private readonly Vector3 MOUNTAIN_SIGN_GRASS_OFFSET_4 = new Vector3(.33941f, -1.693998f);
    private readonly Vector3 MOUNTAIN_SIGN_GRASS_OFFSET_5 = new Vector3(.81741f, -1.743246f);
    /// <summary>
    /// Only the y part is used. It lowers a prop slightly below the platform's centre height.
    /// </summary>
    private readonly Vector3 PROP_OFFSET = new Vector3(0f, -0.05f, 0f);

    // - - - VARIABLES - - -

    private GameObject[] carrotArcGameObjectBuffer;
    private float[] carrotArcTimeBuffer;

    // - - - PROPERTIES - - -

    public GameObject CagedBunny { get; private set; }
    public GameObject CageBreak { get; private set; }

    // - - - INSPECTOR DATA - - -

    private int index = -1;
    public int Index {
        get {
            return index;
        }
    }

    /// <summary>
    /// The first mountain outside the tutorial has a wall, the bunny's starting platform and a
    /// 4.25-long flat, so the mountain's starting platform is at index 2. Every other mountain has
    /// a wall and a waterfall flat, giving index 1.
    /// </summary>
    private int IndexOfStartingPlatform {
        get {
            if (!IsGenerated) {
                throw new Exception("Generate the mountain first ya stoop.");
            }
            // The condition must match the branch taken in GenerateHead, or StartingPlatform would
            // point at the wrong platform.
            return isFirstMountain && !GameManager.Instance.IsTutorialActive ? 2 : 1;
        }
    }

    /// <summary>
    /// The first flat the climb starts from. The sign, the spring and the uphill decoration are
    /// placed relative to it.
    /// </summary>
    public override GameObject StartingPlatform {
        get {
            if (!IsGenerated) {
                throw new Exception("Generate the mountain first ya stoop.");
            }
            return platforms[IndexOfStartingPlatform];
        }
    }

    private GameObject spring;

    private int elevation;
    private GameObject peakPlatform;
    /// <summary>
    /// The 6-long flat between the two peak slopes, set by GeneratePeak.
    /// </summary>
    public override GameObject PeakPlatform {
        get {
            if (!IsGenerated) {
                throw new Exception("Generate the mountain first ya stoop.");
            }
            return peakPlatform;
        }
    }

    /// <summary>
    /// The platform that last received a carrot or an arc. IsCarrotArcPlantableOn uses it so that
    /// an arc never starts on a platform that has just been planted.
    /// </summary>
    private GameObject lastPlantedPlatform;
    private bool isFirstMountain = false;

    /// <summary>
    /// Returns null instead of throwing before generation, unlike the other platform properties.
    /// </summary>
    public override GameObject LeftWall {
        get {
            return IsGenerated ? platforms[0] : null;
        }
    }

    public override GameObject RightWall {
        get {
            return IsGenerated ? platforms[platforms.Count - 1] : null;
        }
    }

    /// <summary>
    /// Second-last platform, which is the waterfall flat that GenerateTail adds before the right
    /// wall.
    /// </summary>
    public override GameObject EndingPlatform {
        get {
            if (!IsGenerated) {
                throw new Exception("Generate the mountain first ya stoop.");
            }
            return platforms[platforms.Count - 2];
        }
    }

    public float Elevation {
        get {
            return elevation;
        }
    }

    private MountainSign baseMountainSign;
    public MountainSign BaseMountainSign {
        get {
            return baseMountainSign;
        }
    }

    private MountainSign peakMountainSign;
    public MountainSign PeakMountainSign {
        get {
            return peakMountainSign;
        }
    }

    private FlagPole flagPole;
    public FlagPole FlagPole {
        get {
            return flagPole;
        }
    }

    private PeakSkin skinReward;
    public PeakSkin SkinReward {
        get {
            return skinReward;
        }
    }

    /// <summary>
    /// Exponent applied to Random.value in GetRandomSlopeAngle. Larger values push the draw toward
    /// 0 and therefore toward the 40 degree minimum. At a draw of 0.5: VeryEasy gives 0.5^2.5 ≈
    /// 0.18, so about 44 degrees; Medium gives 51.25 degrees; VeryHard gives 0.5^0.5 ≈ 0.71, so
    /// about 55.9 degrees.
    /// </summary>
    private float SlopeAngleBiasFactor {
        get {
            switch (difficulty) {
                case Difficulty.VeryEasy:
                    return 2.5f;
                case Difficulty.Easy:
                    return 1.5f;
                case Difficulty.Medium:
                    return 1f;
                case Difficulty.Hard:
                    return 0.75f;
                case Difficulty.VeryHard:
                    return 0.5f;
                case Difficulty.Impossible:
                    return 0.01f;
                default:
                    return 1f;
            }
        }
    }

    /// <summary>
    /// Set from the index in the constructor, before any generation reads it.
    /// </summary>
    private Difficulty difficulty = Difficulty.VeryEasy;

    // - - - PUBLIC METHODS - - -

    public Mountain(int mountainIndex, Vector3 leftAnchor, bool isFirstMountain) : base(leftAnchor) {
        carrotArcGameObjectBuffer = new GameObject[CARROT_ARC_BUFFER_SIZE];
        carrotArcTimeBuffer = new float[CARROT_ARC_BUFFER_SIZE];
        index = mountainIndex;
        this.isFirstMountain = isFirstMountain;
        ConfigureDifficulty();
        ConfigureElevation();
    }

    /// <summary>
    /// Maps the index to difficulty: 0 is VeryEasy, 1–2 Easy, 3–4 Medium, 5–7 Hard, 8 and above
    /// VeryHard. A negative index is caught by the index &lt;= 2 test and gets Easy.
    /// </summary>
    private void ConfigureDifficulty() {
        if (index == 0) {
            difficulty = Difficulty.VeryEasy;
        }
        else if (index <= 2) {
            difficulty = Difficulty.Easy;
        }
        else if (index <= 4) {
            difficulty = Difficulty.Medium;
        }
        else if (index <= 7) {
            difficulty = Difficulty.Hard;
        }
        else {
            difficulty = Difficulty.VeryHard;
        }
    }

    /// <summary>
    /// Maps index 0–8 onto a table of elevations and uses 23 from index 9 on. A negative index
    /// matches no case and leaves elevation at 0. The uphill loop runs elevation - 2 times, so
    /// elevation 4 gives two slope and flat pairs.
    /// </summary>
    private void ConfigureElevation() {
        if (index < 9) {
            switch (index) {
                case 0:
                    elevation = 4;
                    break;
                case 1:
                    elevation = 7;
                    break;
                case 2:
                    elevation = 10;
                    break;
                case 3:
                    elevation = 7;
                    break;
                case 4:
                    elevation = 11;
                    break;
                case 5:
                    elevation = 15;
                    break;
                case 6:
                    elevation = 13;
                    break;
                case 7:
                    elevation = 16;
                    break;
                case 8:
                    elevation = 20;
                    break;
            }
        }
        else {
            elevation = 23;
        }
    }

    /// <summary>
    /// Fraction of the way from the starting platform to the peak, counted in list positions. With
    /// a start at 1 and the peak at 7, a platform at index 3 gives (3 - 1) / (7 - 1) ≈ 0.33.
    /// Platforms before the start, or not in the list (IndexOf returns -1), clamp to 0, and those
    /// past the peak clamp to 1.
    /// </summary>
    public float GetProgress(GameObject platform) {
        return Mathf.Clamp((platforms.IndexOf(platform) - IndexOfStartingPlatform) / (float)(platforms.IndexOf(peakPlatform) - IndexOfStartingPlatform), 0f, 1f);
    }

    /// <summary>
    /// The platform list is cleared before the coroutine starts, so the list only ever holds this
    /// generation's platforms.
    /// </summary>
    public override void Generate(bool async) {
        platforms.Clear();
        WorldManager.Instance.StartCoroutine(Generate_Coroutine(async));
    }

    /// <summary>
    /// In the synchronous branch, nothing yields: the nested coroutines get false, never reach
    /// their yield, and run to completion inside StartCoroutine. The whole mountain is therefore
    /// built before Generate returns, and each step sees the platforms the previous one added. In
    /// the asynchronous branch, the uphill part, decoration and dirt patches are awaited with yield
    /// return and may spread over frames. The order matters: the peak continues from the uphill's
    /// last platform, and the dirt patches need the peak and the ending platform.
    /// </summary>
    private IEnumerator Generate_Coroutine(bool async) {
        if (!async) {
            GenerateHead();
            WorldManager.Instance.StartCoroutine(GenerateUphillPartCoroutine(false));
            GeneratePeak();
            PlantBaseMountainSign();
            GenerateTail();
            Illustrate(async);
            WorldManager.Instance.StartCoroutine(DecoratePlatform_Coroutine(false));
            
            WorldManager.Instance.StartCoroutine(InsertDirtPatchesCoroutine(false));
        }
        else {
            GenerateHead();
            yield return GenerateUphillPartCoroutine(true);
            GeneratePeak();
            PlantBaseMountainSign();
            GenerateTail();
            Illustrate(async);
            yield return DecoratePlatform_Coroutine();

            yield return InsertDirtPatchesCoroutine();
        }
    }

    /// <summary>
    /// Arcs start at the platform two positions back, the previous flat with the slope between them
    /// skipped. When an arc is not allowed, the else-if still offers a single carrot on the same
    /// platform. The debug option plants arcs wherever they are allowed, with no random roll and no
    /// single-carrot fallback.
    /// </summary>
    public void AttemptToPlantCarrots(GameObject platform) {
        if (DebugOptions.ForceCarrotArcs) {
            if (IsCarrotArcPlantableOn(platform)) {
                WorldManager.Instance.StartCoroutine(PlantCarrotArc(GetPlatformRelativeToThisPlatform(platform, -2), platform));
                lastPlantedPlatform = platform;
            }
        }
        else {
            if (UnityEngine.Random.value < CHANCE_OF_CARROT) {
                if (UnityEngine.Random.value < CHANCE_OF_CARROT_ARC && IsCarrotArcPlantableOn(platform)) {
                    WorldManager.Instance.StartCoroutine(PlantCarrotArc(GetPlatformRelativeToThisPlatform(platform, -2), platform));
                    lastPlantedPlatform = platform;
                }
                else if (IsSingleCarrotPlantableOn(platform)) {
                    PlantCarrot(platform, true);
                    lastPlantedPlatform = platform;
                }
            }
        }
    }

    /// <summary>
    /// Single carrots go anywhere except the starting platform and the peak, which has its own
    /// reward. Reading StartingPlatform throws if the mountain is not generated.
    /// </summary>
    private bool IsSingleCarrotPlantableOn(GameObject flatPlatform) {
        return flatPlatform != StartingPlatform && flatPlatform != PeakPlatform;
    }

    /// <summary>
    /// No arcs on mountain 0 or on a mountain with a negative index. Neither end of the arc may be
    /// the starting platform or the peak, and the source must not be the platform planted last. For
    /// example, after an arc onto platform 5, platform 7 cannot get an arc from 5 and falls back to
    /// a single carrot.
    /// </summary>
    private bool IsCarrotArcPlantableOn(GameObject flatPlatform) {
        if (index <= 0) {
            return false;
        }
        GameObject previousFlatPlatform = GetPlatformRelativeToThisPlatform(flatPlatform, -2);
        return flatPlatform != StartingPlatform &&
            flatPlatform != PeakPlatform &&
            previousFlatPlatform != StartingPlatform &&
            previousFlatPlatform != PeakPlatform &&
            lastPlantedPlatform != previousFlatPlatform;
    }

    // - - - PRIVATE METHODS - - -

    private void GenerateHead() {
        if (isFirstMountain && !GameManager.Instance.IsTutorialActive) {
            GeneratePlatform(WALL_LENGTH, WALL_ANGLE, leftAnchor, PlatformCorner.UpperRight);
            GameObject bunnyStartingPlatform = GeneratePlatform(BUNNY_STARTING_PLATFORM_LENGTH, 0f, leftAnchor, Landform.PlatformCorner.UpperLeft);
            DecorateBunnyStartingPlatform(bunnyStartingPlatform);
            GeneratePlatform(4.25f, 0f, Landform.GetCornerOfPlatform(LastGeneratedPlatform, Landform.PlatformCorner.UpperRight), Landform.PlatformCorner.UpperLeft);
        }
        else {
            GeneratePlatform(WALL_LENGTH, WALL_ANGLE, leftAnchor, PlatformCorner.UpperRight);
            GeneratePlatform(GetRandomWaterfallPlatformLength(), 0f, Landform.GetCornerOfPlatform(LastGeneratedPlatform, Landform.PlatformCorner.UpperRight), Landform.PlatformCorner.UpperLeft);
        }
        // Leaves the left wall untagged; GenerateTail does the same for the right wall.
        platforms[0].tag = "Untagged";
    }

    /// <summary>
    /// Takes a pooled sign, stands it above the starting platform with the mountain's number, and
    /// keeps its flag hidden. Three grass tufts are added around its foot at the terrain
    /// container's depth. Each tuft is recorded in its grass list, for recycling, and in
    /// signGrassDecorations, so PlantSpring can hide them later.
    /// </summary>
    private void PlantBaseMountainSign() {
        GameObject mountainSign = PoolManager.Instance.GetPoolableObject(PoolableObjectId.MountainSign);
        baseMountainSign = mountainSign.GetComponent<MountainSign>();
        Vector3 position = StartingPlatform.transform.position + MOUNTAIN_SIGN_OFFSET;
        baseMountainSign.PositionAt(position);
        baseMountainSign.SetNumber(Index);
        baseMountainSign.HideFlag();

        Vector3 grassPosition = new Vector3();

        GameObject newGrass = PoolManager.Instance.GetPoolableObject(PoolableObjectId.Grass2);
        grass2s.Add(newGrass);
        grassPosition = position + MOUNTAIN_SIGN_GRASS_OFFSET_2;
        grassPosition.z = WorldManager.Instance.terrainContainer.transform.position.z;
        newGrass.transform.position = grassPosition;
        signGrassDecorations.Add(newGrass);

        newGrass = PoolManager.Instance.GetPoolableObject(PoolableObjectId.Grass1);
        grass1s.Add(newGrass);
        grassPosition = position + MOUNTAIN_SIGN_GRASS_OFFSET_3;
        grassPosition.z = WorldManager.Instance.terrainContainer.transform.position.z;
        newGrass.transform.position = grassPosition;
        signGrassDecorations.Add(newGrass);

        newGrass = PoolManager.Instance.GetPoolableObject(PoolableObjectId.Grass2);
        grass2s.Add(newGrass);
        grassPosition = position + MOUNTAIN_SIGN_GRASS_OFFSET_4;
        grassPosition.z = WorldManager.Instance.terrainContainer.transform.position.z;
        newGrass.transform.position = grassPosition;
        signGrassDecorations.Add(newGrass);
    }

    /// <summary>
    /// Each pass adds a slope and then a flat, raising the mountain one step. The slope's
    /// horizontal run is half the camera's minimum width minus the previous flat's width, taken as
    /// localScale.x times DEFAULT_PLATFORM_LENGTH. Dividing by cos(angle) turns that run into a
    /// length along the incline. For example, a run of 5 at 60 degrees (cos 0.5) gives a slope
    /// length of 10. Each flat together with the slope after it therefore spans half the minimum
    /// view width horizontally.
    /// </summary>
    private IEnumerator GenerateUphillPartCoroutine(bool executeAcrossMultipleFrames = true) {
        int numPlatformsGeneratedSinceYielded = 0;
        float groundHeight = Landform.GetCornerOfPlatform(StartingPlatform, Landform.PlatformCorner.UpperRight).y;
        int currentElevation = 1;
        while (currentElevation < elevation - 1) {
            float angle = GetRandomSlopeAngle();
            float length = ((CameraController.Instance.MinimumWidth / 2f) - LastGeneratedPlatform.transform.localScale.x * Landform.DEFAULT_PLATFORM_LENGTH) / Mathf.Cos(angle * Mathf.Deg2Rad);
            GeneratePlatform(length, angle, Landform.GetCornerOfPlatform(LastGeneratedPlatform, Landform.PlatformCorner.UpperRight), Landform.PlatformCorner.UpperLeft);
            GeneratePlatform(GetRandomFlatPlatformLength(), 0f, Landform.GetCornerOfPlatform(LastGeneratedPlatform, Landform.PlatformCorner.UpperRight), Landform.PlatformCorner.UpperLeft);
            currentElevation++;
            numPlatformsGeneratedSinceYielded++;
            // Yields only after ten pairs, and only when spreading over frames, so the synchronous
            // call never yields.
            if (numPlatformsGeneratedSinceYielded >= PLATFORM_OPTIMIZATION_YIELD && executeAcrossMultipleFrames) {
                numPlatformsGeneratedSinceYielded = 0;
                yield return null;
            }
        }
    }

    /// <summary>
    /// The reward is planted right after peakPlatform is assigned, because PlantPeakReward reads
    /// PeakPlatform. The down slope then continues from the peak's right corner.
    /// </summary>
    private void GeneratePeak() {
        GeneratePlatform(PEAK_SLOPE_LENGTH, PEAK_SLOPE_ANGLE, Landform.GetCornerOfPlatform(LastGeneratedPlatform, Landform.PlatformCorner.UpperRight), Landform.PlatformCorner.UpperLeft);
        peakPlatform = GeneratePlatform(PEAK_PLATFORM_LENGTH, 0f, Landform.GetCornerOfPlatform(LastGeneratedPlatform, Landform.PlatformCorner.UpperRight), Landform.PlatformCorner.UpperLeft);
        PlantPeakReward();
        GeneratePlatform(PEAK_SLOPE_LENGTH, -PEAK_SLOPE_ANGLE, Landform.GetCornerOfPlatform(LastGeneratedPlatform, Landform.PlatformCorner.UpperRight), Landform.PlatformCorner.UpperLeft);
    }

    /// <summary>
    /// Multiplayer always gets a carrot. Otherwise the mountain indices from PeakRewardsManager are
    /// compared as index + 1, and the first matching reward bunny that is not owned is cloned under
    /// the terrain container and given a PeakSkin. The clone is active while PeakSkin is added and
    /// initialized, then hidden. A cage and a hidden cage-break object are placed at the clone's
    /// position plus the cage offsets. If no skin matches, the peak gets a carrot instead.
    /// </summary>
    private void PlantPeakReward() {
        if (GameManager.Instance.IsMultiplayerActive) {
            PlantCarrot(PeakPlatform, false);
        }
        else {
            int[] mountainsToAwardSkinsAt = PeakRewardsManager.Instance.mountainIndices;
            bool didAwardSkinAtThisMountain = false;
            for (int i = 0; i < mountainsToAwardSkinsAt.Length; i++) {
                if (index == mountainsToAwardSkinsAt[i] - 1 && !PeakRewardsManager.Instance.rewardBunnies[i].IsOwned) {
                    GameObject skinClone = GameObject.Instantiate(PeakRewardsManager.Instance.rewardBunnies[i].gameObject, WorldManager.Instance.terrainContainer.transform);
                    skinClone.SetActive(true);
                    skinReward = skinClone.AddComponent<PeakSkin>();
                    skinReward.Initialize(this, false);
                    skinClone.SetActive(false);

                    Vector3 cagedPosition = skinClone.transform.position;
                    cagedPosition.x += CAGED_BUNNY_X_OFFSET;
                    cagedPosition.y += CAGED_BUNNY_Y_OFFSET;

                    CagedBunny = UnityEngine.Object.Instantiate(WorldManager.Instance.cagedBunnyPrefab, WorldManager.Instance.terrainContainer.transform);
                    CagedBunny.transform.position = cagedPosition;

                    CageBreak = UnityEngine.Object.Instantiate(WorldManager.Instance.cagedBreakPrefab, WorldManager.Instance.terrainContainer.transform);
                    CageBreak.transform.position = cagedPosition;
                    CageBreak.SetActive(false);

                    didAwardSkinAtThisMountain = true;
                    break;
                }
            }
            if (!didAwardSkinAtThisMountain) {
                PlantCarrot(PeakPlatform, false);
            }
        }
    }

    /// <summary>
    /// Takes a pooled flag pole, resets it and stands it at the peak platform's centre.
    /// </summary>
    private void PlantFlag() {
        GameObject flagPoleObject = PoolManager.Instance.GetPoolableObject(PoolableObjectId.FlagPole);
        flagPole = flagPoleObject.GetComponent<FlagPole>();
        flagPole.Reset();
        flagPole.PositionAt(PeakPlatform.transform.position);
    }

    /// <summary>
    /// Mirror of GenerateUphillPartCoroutine: each pass lays a flat and then a descending slope,
    /// sized so that the two together span half the minimum view width.
    /// </summary>
    private IEnumerator GenerateDownhillPartCoroutine(bool executeAcrossMultipleFrames = true) {
        int numPlatformsGeneratedSinceYielded = 0;
        float peakHeight = Landform.GetCornerOfPlatform(LastGeneratedPlatform, Landform.PlatformCorner.UpperRight).y;
        int currentElevation = 1;
        while (currentElevation < elevation - 1) {
            GeneratePlatform(GetRandomFlatPlatformLength(), 0f, Landform.GetCornerOfPlatform(LastGeneratedPlatform, Landform.PlatformCorner.UpperRight), Landform.PlatformCorner.UpperLeft);
            float angle = -GetRandomSlopeAngle();
            float length = ((CameraController.Instance.MinimumWidth / 2f) - LastGeneratedPlatform.transform.localScale.x * Landform.DEFAULT_PLATFORM_LENGTH) / Mathf.Cos(angle * Mathf.Deg2Rad);
            GeneratePlatform(length, angle, Landform.GetCornerOfPlatform(LastGeneratedPlatform, Landform.PlatformCorner.UpperRight), Landform.PlatformCorner.UpperLeft);
            currentElevation++;
            if (numPlatformsGeneratedSinceYielded >= PLATFORM_OPTIMIZATION_YIELD && executeAcrossMultipleFrames) {
                numPlatformsGeneratedSinceYielded = 0;
                yield return null;
            }
        }
    }

    /// <summary>
    /// The waterfall flat added here becomes EndingPlatform. The wall after it tilts at
    /// -WALL_ANGLE, opposite to the left wall.
    /// </summary>
    private void GenerateTail() {
        GeneratePlatform(GetRandomWaterfallPlatformLength(), 0f, Landform.GetCornerOfPlatform(LastGeneratedPlatform, Landform.PlatformCorner.UpperRight), Landform.PlatformCorner.UpperLeft);
        GeneratePlatform(WALL_LENGTH, -WALL_ANGLE, Landform.GetCornerOfPlatform(LastGeneratedPlatform, Landform.PlatformCorner.UpperRight), Landform.PlatformCorner.UpperLeft);
        LastGeneratedPlatform.tag = "Untagged";
    }

    /// <summary>
    /// Uses a second pooled sign, separate from the base sign, so Recycle returns both. With
    /// animate, the flag is hidden first so that RaiseFlag plays from the bottom.
    /// </summary>
    public void PlantPeakSignAndRaiseFlag(bool animate = true) {
        GameObject mountainSign = PoolManager.Instance.GetPoolableObject(PoolableObjectId.MountainSign);
        peakMountainSign = mountainSign.GetComponent<MountainSign>();
        Vector3 position = PeakPlatform.transform.position + MOUNTAIN_SIGN_OFFSET;
        peakMountainSign.PositionAt(position);
        peakMountainSign.SetNumber(Index);
        if (animate) {
            peakMountainSign.HideFlag();
            peakMountainSign.RaiseFlag();
        }
    }

    /// <summary>
    /// Two bushes on the bunny's starting platform, to the left of the player start: at 3.5 and 3.5
    /// × 1.75 = 6.125 units. Each is seated on the platform top plus half the bush height.
    /// </summary>
    private void DecorateBunnyStartingPlatform(GameObject bunnyStartingPlatform) {
        Vector3 upperLeftCorner = Landform.GetCornerOfPlatform(bunnyStartingPlatform, PlatformCorner.UpperLeft);
        Vector3 bunnyPosition = GameManager.Instance.playerStartPosition;

        float offsetFromBunny = 3.5f;

        GameObject bush = PoolManager.Instance.GetPoolableObject(PoolableObjectId.Bush);
        bushes.Add(bush);
        Vector3 position = new Vector3(bunnyPosition.x - (offsetFromBunny * 1.75f), upperLeftCorner.y + (Landform.BUSH_HEIGHT / 2f) + BUSH_Y_OFFSET, WorldManager.Instance.terrainContainer.transform.position.z);
        bush.transform.position = position;

        bush = PoolManager.Instance.GetPoolableObject(PoolableObjectId.Bush);
        bushes.Add(bush);
        position = new Vector3(bunnyPosition.x - (offsetFromBunny), upperLeftCorner.y + (Landform.BUSH_HEIGHT / 2f) + BUSH_Y_OFFSET, WorldManager.Instance.terrainContainer.transform.position.z);
        bush.transform.position = position;
    }

    /// <summary>
    /// Flats sit at every second index from the starting platform, so stepping by 2 visits each
    /// uphill flat and stops on the peak's index without decorating the peak. The second loop adds
    /// 2 to skip the peak and its down slope. In the layout Generate builds, this leaves only the
    /// waterfall flat, decorated as downhill. Each loop yields after more than ten platforms when
    /// spreading over frames.
    /// </summary>
    private IEnumerator DecoratePlatform_Coroutine(bool executeAcrossMultipleFrames = true) {
        int numPlatformsDecoratedSinceYield = 0;
        int i = IndexOfStartingPlatform;
        for (; i < platforms.IndexOf(PeakPlatform); i += 2) {
            DecoratePlatform(platforms[i], true);
            numPlatformsDecoratedSinceYield++;
            if (numPlatformsDecoratedSinceYield > PLATFORM_OPTIMIZATION_YIELD && executeAcrossMultipleFrames) {
                numPlatformsDecoratedSinceYield = 0;
                yield return null;
            }
        }
        for (i += 2; i < platforms.Count; i += 2) {
            DecoratePlatform(platforms[i], false);
            numPlatformsDecoratedSinceYield++;
            if (numPlatformsDecoratedSinceYield > PLATFORM_OPTIMIZATION_YIELD && executeAcrossMultipleFrames) {
                numPlatformsDecoratedSinceYield = 0;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Vegetation is placed first because it reports the clearing's centre, where a prop may then
    /// stand. The starting platform never gets a prop, and no prop is placed when the theme has no
    /// foreground prop sprite.
    /// </summary>
    private void DecoratePlatform(GameObject platformToDecorate, bool isPlatformOnUphillSide) {
        float clearingCenter;
        AddVegetation(platformToDecorate, out clearingCenter);

        if (UnityEngine.Random.value <= CHANCE_OF_PROP && ThemeManager.Instance.CurrentForegroundProp != null && platformToDecorate != StartingPlatform) {
            Vector3 position = new Vector3();
            position.x = clearingCenter;
            position.y = platformToDecorate.transform.position.y + PROP_OFFSET.y;
            position.z = WorldManager.Instance.terrainContainer.transform.position.z;
            AddProp(position, isPlatformOnUphillSide);
        }
    }

    /// <summary>
    /// Walks from the left edge toward the platform's centre, placing bush or grass sprites that
    /// fit, then jumps past the centre and continues to the right edge. This leaves a clearing
    /// around the middle. Each draw tries a bush with chance 0.5 × 0.2, a big grass with 0.5 × 0.8
    /// × 0.5, and otherwise a small grass, each only when it fits before the stop point. The
    /// clearing's edges are the right end of the last item on the left half and the left end of the
    /// first item on the right half. An edge that gets no item stays -1 and enters the average as
    /// it is.
    /// </summary>
    private void AddVegetation(GameObject platformToDecorate, out float clearingCenter) {
        Vector3 upperLeftCorner = Landform.GetCornerOfPlatform(platformToDecorate, Landform.PlatformCorner.UpperLeft);
        Vector3 upperRightCorner = Landform.GetCornerOfPlatform(platformToDecorate, Landform.PlatformCorner.UpperRight);

        float currentX = upperLeftCorner.x + DECORATION_OFFSET_FROM_EDGES;
        if (platformToDecorate == StartingPlatform) {
            // The starting platform's vegetation starts 0.5 further right, because the base sign
            // and its grass stand on that platform.
            currentX += .5f;
        }
        float stopX = platformToDecorate.transform.position.x;
        float decorationPadding = .75f;
        bool isLeftSide = true;
        float uphillEdgeOfClearing = -1f;
        float downhillEdgeOfClearing = -1f;

        while (currentX < stopX - decorationPadding) {
            // The triple random is to cut down on total grass
            if (UnityEngine.Random.Range(0f, 1f) <= .5f) {
                if (UnityEngine.Random.Range(0f, 1f) <= .2f && currentX + Landform.BUSH_WIDTH + decorationPadding < stopX) {
                    GameObject bush = PoolManager.Instance.GetPoolableObject(PoolableObjectId.Bush);
                    bushes.Add(bush);
                    Vector3 position = new Vector3(currentX + (Landform.BUSH_WIDTH / 2f), upperLeftCorner.y + (Landform.BUSH_HEIGHT / 2f) + BUSH_Y_OFFSET, WorldManager.Instance.terrainContainer.transform.position.z);
                    bush.transform.position = position;
                    currentX += Landform.BUSH_WIDTH;
                    if (isLeftSide) {
                        uphillEdgeOfClearing = currentX;
                    }
                    else if (downhillEdgeOfClearing < 0) {
                        downhillEdgeOfClearing = currentX - Landform.BUSH_WIDTH;
                    }
                }
                else if (UnityEngine.Random.Range(0f, 1f) <= .5f && currentX + Landform.GRASS1_WIDTH + decorationPadding < stopX) {
                    GameObject big_grass = PoolManager.Instance.GetPoolableObject(PoolableObjectId.Grass1);
                    grass1s.Add(big_grass);
                    Vector3 big_grass_position;
                    big_grass_position = new Vector3(currentX + (Landform.GRASS1_WIDTH / 2f), upperLeftCorner.y + (Landform.GRASS1_HEIGHT / 2f) + GRASS1_Y_OFFSET, WorldManager.Instance.terrainContainer.transform.position.z);
                    big_grass.transform.position = big_grass_position;

                    bool should_flip_grass1_horizontaler = UnityEngine.Random.Range(0f, 1f) <= .5f;

                    if (should_flip_grass1_horizontaler) {
                        // The 180 degree turn about y mirrors the sprite and also reverses the
                        // direction of the outline child's local z. Its local z is therefore set
                        // to the negative of its magnitude.
                        big_grass.transform.rotation = Quaternion.Euler(0f, 180f, 0f);

                        GameObject grass_big_outlines = big_grass.GetComponent<Decoration>().decorationOutline;
                        Vector3 localposz;
                        localposz = grass_big_outlines.transform.localPosition;
                        localposz.z = Mathf.Abs(localposz.z) * -1f;
                        grass_big_outlines.transform.localPosition = localposz;
                    }
                    currentX += Landform.GRASS1_WIDTH;
                    if (isLeftSide) {
                        uphillEdgeOfClearing = currentX;
                    }
                    else if (downhillEdgeOfClearing < 0) {
                        downhillEdgeOfClearing = currentX - Landform.GRASS1_WIDTH;
                    }
                }
                else if (currentX + Landform.GRASS2_WIDTH + decorationPadding < stopX) {
                    GameObject small_grass = PoolManager.Instance.GetPoolableObject(PoolableObjectId.Grass2);
                    grass2s.Add(small_grass);
                    Vector3 small_grass_position;
                    small_grass_position = new Vector3(currentX + (Landform.GRASS2_WIDTH / 2f), upperLeftCorner.y + (Landform.GRASS2_HEIGHT / 2f) + GRASS2_Y_OFFSET, WorldManager.Instance.terrainContainer.transform.position.z);
                    small_grass.transform.position = small_grass_position;
                    bool should_flip_grass2_horizontaler = UnityEngine.Random.Range(0f, 1f) <= .5f;
                    if (should_flip_grass2_horizontaler) {
                        small_grass.transform.rotation = Quaternion.Euler(0f, 180f, 0f);

                        GameObject grass_small_outlines = small_grass.GetComponent<Decoration>().decorationOutline;
                        Vector3 localposz;
                        localposz = grass_small_outlines.transform.localPosition;
                        localposz.z = Mathf.Abs(localposz.z) * -1f;
                        grass_small_outlines.transform.localPosition = localposz;
                    }

                    currentX += Landform.GRASS2_WIDTH;

                    if (isLeftSide) {
                        uphillEdgeOfClearing = currentX;
                    }
                    else if (downhillEdgeOfClearing < 0) {
                        downhillEdgeOfClearing = currentX - Landform.GRASS2_WIDTH;
                    }
                }
            }
            currentX += UnityEngine.Random.Range(MIN_DECORATION_PADDING, MAX_DECORATION_PADDING);
            // Crossing the centre switches to the right half. It starts padding past the centre
            // and ends 0.2 before the right edge, or 0.7 on the ending platform.
            if (currentX >= stopX - decorationPadding && isLeftSide) {
                currentX = stopX + decorationPadding;
                stopX = upperRightCorner.x;
                decorationPadding = DECORATION_OFFSET_FROM_EDGES;
                if (platformToDecorate == EndingPlatform) {
                    decorationPadding += .5f;
                }
                isLeftSide = false;
            }
        }
        clearingCenter = (uphillEdgeOfClearing + downhillEdgeOfClearing) * .5f;
    }

    /// <summary>
    /// Takes a pooled prop, sets its sprite from the theme, and turns its child sprites on or off.
    /// Child 0 is the couplet, enabled only on the MoneyGod theme, with simplified or traditional
    /// text chosen by the system language. Child 1 is the overlay, enabled only for the super and
    /// idol bunnies. The police bunny swaps the prop for a lamp half the time. The prop is
    /// positioned before OrientProp and then recorded in props for recycling.
    /// </summary>
    private void AddProp(Vector3 position, bool isPlatformOnUphillSide) {
        GameObject propObject = PoolManager.Instance.GetPoolableObject(PoolableObjectId.Prop);
        SpriteRenderer propRenderer = propObject.GetComponent<SpriteRenderer>();
        Transform propTransform = propObject.GetComponent<Transform>();
        SpriteRenderer overlayRenderer = propTransform.GetChild(1).GetComponent<SpriteRenderer>();

        propRenderer.sprite = ThemeManager.Instance.CurrentForegroundProp;
        if (BunniesManager.Instance.ActiveBunnyId == BunniesManager.BunnyId.POLICEBUNNY && UnityEngine.Random.value <= .5f) {
            propRenderer.sprite = ThemeManager.Instance.lamp01;
        }

        SpriteRenderer coupletRenderer = propRenderer.transform.GetChild(0).GetComponent<SpriteRenderer>();
        if (ThemeManager.Instance.CurrentTheme.Id == ThemeId.MoneyGod) {
            if (LanguageManager.Instance.SystemLanguage == Language.ChineseSimplified) {
                coupletRenderer.sprite = UnityEngine.Random.value <= .5f ? ThemeManager.Instance.chinese_couplet_simplified_1 : ThemeManager.Instance.chinese_couplet_simplified_2;
            }
            else {
                coupletRenderer.sprite = UnityEngine.Random.value <= .5f ? ThemeManager.Instance.chinese_couplet_traditional_1 : ThemeManager.Instance.chinese_couplet_traditional_2;
            }
            coupletRenderer.enabled = true;
        }
        else {
            coupletRenderer.enabled = false;
        }

        if (BunniesManager.Instance.ActiveBunnyId == BunniesManager.BunnyId.SUPERBUNNY || BunniesManager.Instance.ActiveBunnyId == BunniesManager.BunnyId.IDOLBUNNY) {
            overlayRenderer.enabled = true;
        }
        else {
            overlayRenderer.enabled = false;
        }

        propTransform.position = position;
        OrientProp(propRenderer);

        props.Add(propObject);
    }

    /// <summary>
    /// Traces the jump from fromPlatform to toPlatform as p(t) = ½·g·t² + v·t + start, and walks
    /// backward in time from landing, placing carrots spaced along the curve. For each carrot, t
    /// decreases by timeStep until the distance to the last carrot passes spacing - 0.01. The
    /// direction then reverses and the step shrinks as Lerp(0.01, 0.001, (flips + 1) / 10), so the
    /// first reversal gives 0.0082. The search stops within 0.01 of the spacing, or after ten
    /// reversals.
    /// </summary>
    private IEnumerator PlantCarrotArc(GameObject fromPlatform, GameObject toPlatform, bool executeAcrossMultipleFrames = true) {
        int numFrames = 0;
        float startTime = Time.time;

        float durationOfJump;
        Vector3 bunnyVelocity = CalculateBunnyVelocityBetweenPlatforms(fromPlatform, toPlatform, out durationOfJump);

        int numCarrotsPlanted = 0;
        float distanceMultiplier = UnityEngine.Random.Range(1f, 2f);
        float distanceBetweenCarrots = distanceMultiplier * DISTANCE_BETWEEN_CARROTS_IN_ARC;

        Vector3 startingPosition = fromPlatform.transform.position;
        startingPosition.y += SMALL_CARROT_OFFSET;
        startingPosition.z = WorldManager.Instance.terrainContainer.transform.position.z;

        Vector3 endPosition = toPlatform.transform.position;
        endPosition.y += SMALL_CARROT_OFFSET;
        endPosition.z = WorldManager.Instance.terrainContainer.transform.position.z;

        Vector3 gravity = PlayerController.instance.GRAVITY;

        // Always plant one at the end platform
        GameObject newCarrot = PlantCarrot(toPlatform, true);
        carrotArcGameObjectBuffer[numCarrotsPlanted] = newCarrot;
        carrotArcTimeBuffer[numCarrotsPlanted] = 0f;
        numCarrotsPlanted++;

        Vector3 lastPositionPlantedIn = endPosition;
        Vector3 currentPosition = endPosition;

        float elapsedTime = durationOfJump;
        bool isDecreasingTimeStep = true;
        int numTimesFlipFlopped = 0;
        float timeStep = CARROT_ARC_MAX_TIME_STEP;
        while (true) {
            float currentDistance = MathUtils.GetDistance(currentPosition, lastPositionPlantedIn);

            while (true) {
                if (currentDistance > distanceBetweenCarrots - CARROT_ARC_MARGIN_OF_ERROR && isDecreasingTimeStep) {
                    isDecreasingTimeStep = false;
                    numTimesFlipFlopped++;
                    timeStep = Mathf.Lerp(CARROT_ARC_MAX_TIME_STEP, CARROT_ARC_MIN_TIMESTEP, (numTimesFlipFlopped + 1) / CARROT_ARC_MAX_FLIP_FLOP_TIMES);
                }
                else if (currentDistance < distanceBetweenCarrots + CARROT_ARC_MARGIN_OF_ERROR && !isDecreasingTimeStep) {
                    isDecreasingTimeStep = true;
                    numTimesFlipFlopped++;
                    timeStep = Mathf.Lerp(CARROT_ARC_MAX_TIME_STEP, CARROT_ARC_MIN_TIMESTEP, (numTimesFlipFlopped + 1) / CARROT_ARC_MAX_FLIP_FLOP_TIMES);
                }

                if (Mathf.Abs(currentDistance - distanceBetweenCarrots) < CARROT_ARC_MARGIN_OF_ERROR || numTimesFlipFlopped == CARROT_ARC_MAX_FLIP_FLOP_TIMES) {
                    break;
                }

                elapsedTime += timeStep * (isDecreasingTimeStep ? -1f : 1f);
                currentPosition = gravity * Mathf.Pow(elapsedTime, 2f) * .5f + bunnyVelocity * elapsedTime + startingPosition;
                currentDistance = MathUtils.GetDistance(currentPosition, lastPositionPlantedIn);
            }

            // Once we cross or are at the uphill side of the starting platform
            if (currentPosition.x < startingPosition.x) {
                float oldDistance = MathUtils.GetDistance(carrotArcGameObjectBuffer[numCarrotsPlanted - 1].transform.position, startingPosition);
                float newDistance = (oldDistance / (numCarrotsPlanted - 1)) + distanceBetweenCarrots;

                carrotArcGameObjectBuffer[numCarrotsPlanted - 1].transform.position = startingPosition;

                isDecreasingTimeStep = false;
                for (int i = numCarrotsPlanted - 2; i >= 1; i--) {
                    currentPosition = carrotArcGameObjectBuffer[i].transform.position;
                    Vector3 nextPosition = carrotArcGameObjectBuffer[i + 1].transform.position;
                    currentDistance = MathUtils.GetDistance(currentPosition, nextPosition);
                    numTimesFlipFlopped = 0;
                    timeStep = CARROT_ARC_MAX_TIME_STEP;
                    elapsedTime = carrotArcTimeBuffer[i];
                    while (true) {
                        if (currentDistance > newDistance - CARROT_ARC_MARGIN_OF_ERROR && !isDecreasingTimeStep) {
                            isDecreasingTimeStep = true;
                            numTimesFlipFlopped++;
                            timeStep = Mathf.Lerp(CARROT_ARC_MAX_TIME_STEP, CARROT_ARC_MIN_TIMESTEP, (numTimesFlipFlopped + 1) / CARROT_ARC_MAX_FLIP_FLOP_TIMES);
                        }
                        else if (currentDistance < newDistance + CARROT_ARC_MARGIN_OF_ERROR && isDecreasingTimeStep) {
                            isDecreasingTimeStep = false;
                            numTimesFlipFlopped++;
                            timeStep = Mathf.Lerp(CARROT_ARC_MAX_TIME_STEP, CARROT_ARC_MIN_TIMESTEP, (numTimesFlipFlopped + 1) / CARROT_ARC_MAX_FLIP_FLOP_TIMES);
                        }

                        if (Mathf.Abs(currentDistance - newDistance) < CARROT_ARC_MARGIN_OF_ERROR || numTimesFlipFlopped == CARROT_ARC_MAX_FLIP_FLOP_TIMES) {
                            break;
                        }

                        elapsedTime += timeStep * (isDecreasingTimeStep ? -1f : 1f);
                        currentPosition = gravity * Mathf.Pow(elapsedTime, 2f) * .5f + bunnyVelocity * elapsedTime + startingPosition;
                        currentDistance = MathUtils.GetDistance(currentPosition, nextPosition);
                    }
                    carrotArcGameObjectBuffer[i].transform.position = currentPosition;
                }
                break;
            }

            // The point found is planted, and its time is stored so that the refinement pass can
            // resume from it. The direction and flip count reset for the next carrot, which starts
            // searching backward again.
            newCarrot = PlantCarrot(currentPosition, true);
            carrotArcGameObjectBuffer[numCarrotsPlanted] = newCarrot;
            carrotArcTimeBuffer[numCarrotsPlanted] = elapsedTime;

            lastPositionPlantedIn = currentPosition;
            numCarrotsPlanted++;
            isDecreasingTimeStep = true;
            numTimesFlipFlopped = 0;

            // One carrot per frame when spreading over frames. The synchronous form plants the
            // whole arc in one call.
            if (executeAcrossMultipleFrames) {
                yield return null;
                numFrames++;
            }
        }

        float endTime = Time.time;
        yield return null;
    }

    /// <summary>
    /// Creates the spring only once per mountain, on the starting platform. The sign's grass tufts
    /// are hidden because they would overlap it.
    /// </summary>
    public void PlantSpring() {
        if (spring == null) {
            spring = GameObject.Instantiate(WorldManager.Instance.springPrefab, WorldManager.Instance.terrainContainer.transform);
            Vector3 position = StartingPlatform.transform.position;
            position.y += 0.89f;
            spring.transform.position = position;

            foreach (GameObject grass2 in signGrassDecorations) {
                grass2.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Moves an existing spring lower on the starting platform, from 0.89 to 0.36 above its centre.
    /// Does nothing if PlantSpring has not run.
    /// </summary>
    public void LowerSpring() {
        if (spring != null) {
            Vector3 position = StartingPlatform.transform.position;
            position.y += 0.36f;
            spring.transform.position = position;
        }
    }

    /// <summary>
    /// Each index has a base plus a span times Random.value raised to a power. A power below 1
    /// favours long flats and a power above 1 favours short ones. At a draw of 0.5: index 0 gives
    /// 4.2 + 1.8 × 0.80 ≈ 5.63; index 3 gives 4 + 1.5 × 0.25 = 4.375. From index 9 on, flats range
    /// from 2.5 to 3.5 with a strong bias toward 2.5. The default case is reached only by a
    /// negative index.
    /// </summary>
    private float GetRandomFlatPlatformLength() {
        if (index < 9) {
            switch (index) {
                case 0:
                    return 4.2f + 1.8000002f * Mathf.Pow(UnityEngine.Random.value, .33f);
                case 1:
                    return 4.1f + 1.8000002f * Mathf.Pow(UnityEngine.Random.value, .8f);
                case 2:
                    return 4f + 1.6999998f * Mathf.Pow(UnityEngine.Random.value, 1.4f);
                case 3:
                    return 4f + 1.5f * Mathf.Pow(UnityEngine.Random.value, 2f);
                case 4:
                    return 3.7f + 1.7f * Mathf.Pow(UnityEngine.Random.value, 1.33f);
                case 5:
                    return 3.5f + 1.5999999f * Mathf.Pow(UnityEngine.Random.value, 2f);
                case 6:
                    return 3.3f + 0.60000014f * Mathf.Pow(UnityEngine.Random.value, .8f);
                case 7:
                    return 3f + 0.5f * Mathf.Pow(UnityEngine.Random.value, 1f);
                case 8:
                    return 2.75f + 0.45000005f * Mathf.Pow(UnityEngine.Random.value, 1.2f);
                default:
                    return UnityEngine.Random.Range(3.4f, 5f);
            }
        }
        return 2.5f + 1f * Mathf.Pow(UnityEngine.Random.value, 3f);
    }

    /// <summary>
    /// Waterfall flats shrink with difficulty, from 5.6–6 at VeryEasy to a fixed 3.75 at
    /// Impossible.
    /// </summary>
    private float GetRandomWaterfallPlatformLength() {
        switch (difficulty) {
            case Difficulty.VeryEasy:
                return UnityEngine.Random.Range(5.6f, 6f);
            case Difficulty.Easy:
                return UnityEngine.Random.Range(5f, 5.75f);
            case Difficulty.Medium:
                return UnityEngine.Random.Range(3.75f, 5.5f);
            case Difficulty.Hard:
                return UnityEngine.Random.Range(3.75f, 4.5f);
            case Difficulty.VeryHard:
                return UnityEngine.Random.Range(3.75f, 4f);
            case Difficulty.Impossible:
                return 3.75f;
            default:
                return UnityEngine.Random.Range(3.75f, 5.5f);
        }
    }

    /// <summary>
    /// The multiplier scales only the maximum angle, so the minimum stays at 40 degrees. The bias
    /// exponent comes from SlopeAngleBiasFactor.
    /// </summary>
    private float GetRandomSlopeAngle(float maxSlopeAngleMultiplier = 1f) {
        return MIN_SLOPED_PLATFORM_ANGLE
            + (((MAX_SLOPED_PLATFORM_ANGLE * maxSlopeAngleMultiplier) - MIN_SLOPED_PLATFORM_ANGLE) * Mathf.Pow(UnityEngine.Random.value, SlopeAngleBiasFactor));
    }

    /// <summary>
    /// The first phase scans x across the slopes, from near the left wall to before the peak, and
    /// then from after the peak to near the right wall. It casts a ray straight down onto the
    /// Ground layer at each site and buries a patch, or a pair, below the hit point. The two sides
    /// meet in a fixed four-patch cluster on each side of the peak. The second phase drops columns
    /// of patches down the outer faces of the waterfall platforms until below the camera's bottom
    /// limit. Yielding happens only in the first phase.
    /// </summary>
    public IEnumerator InsertDirtPatchesCoroutine(bool executeAcrossMultipleFrames = true) {
        float lastXSinceYielded = 0f;
        float startX = GetCornerOfPlatform(platforms[0], PlatformCorner.UpperLeft).x + PEAK_DIRT_PATCH_MARGIN;
        float endX = GetCornerOfPlatform(PeakPlatform, PlatformCorner.UpperLeft).x - PEAK_DIRT_PATCH_MARGIN;
        // Rays start 2 above the peak top, which is the mountain's highest point, so they begin
        // above all the ground being scanned.
        float rayY = GetCornerOfPlatform(PeakPlatform, PlatformCorner.UpperRight).y + 2f;
        float dirtPatchDepth = 1.4000001f;
        dirtPatchDepth += UnityEngine.Random.Range(0f, .1f);

        RaycastHit2D[] raycastResults = new RaycastHit2D[1];
        LayerMask layerMask = LayerMask.GetMask("Ground");

        float currentX = startX;
        bool isDecoratingToTheLeftOfPeak = true;

        float effectiveMinPairDistance = ThemeManager.Instance.CurrentTheme.Id != ThemeId.MoneyGod ? MIN_DIRT_PATCH_PAIR_DISTANCE : MIN_DIRT_PATCH_PAIR_DISTANCE * 1.5f;

        while (currentX < endX) {
            Physics2D.RaycastNonAlloc(new Vector2(currentX, rayY), Vector2.down, raycastResults, Mathf.Infinity, layerMask);
            // Steps right by 2.5 / 3 ≈ 0.83 while the hit lies within that distance of either
            // upper corner of the hit platform, so patches avoid the joints between segments.
            while (Mathf.Abs(raycastResults[0].point.x - GetCornerOfPlatform(raycastResults[0].collider.gameObject, PlatformCorner.UpperLeft).x) <= MIN_FLAT_PLATFORM_LENGTH / 3f ||
                Mathf.Abs(raycastResults[0].point.x - GetCornerOfPlatform(raycastResults[0].collider.gameObject, PlatformCorner.UpperRight).x) <= MIN_FLAT_PLATFORM_LENGTH / 3f) {
                currentX += MIN_FLAT_PLATFORM_LENGTH / 3f;
                Physics2D.RaycastNonAlloc(new Vector2(currentX, rayY), Vector2.down, raycastResults, Mathf.Infinity, layerMask);
            }

            Vector2 dirtPatchOffset = Vector2.down;
            dirtPatchOffset *= dirtPatchDepth;
            // Dividing the vertical offset by cos(slope angle) keeps the depth measured
            // perpendicular to the surface constant. A depth of 1.45 on a 60 degree slope moves
            // the patch 2.9 straight down.
            dirtPatchOffset /= Mathf.Cos(GetCorrectedAngleOfSegment(raycastResults[0].collider.gameObject) * Mathf.Deg2Rad);

            Vector3 dirtPatchCenter = raycastResults[0].point;
            dirtPatchCenter.x += dirtPatchOffset.x;
            dirtPatchCenter.y += dirtPatchOffset.y;
            dirtPatchCenter.z = WorldManager.Instance.smallDirtPatchPrefab.transform.position.z;

            // A pair is centred on the site, with the two patches half the pair distance away on
            // opposite sides. Rotating the offset by π gives the second position. One patch of the
            // pair is big and the other small. Rotations are random multiples of 90 degrees,
            // except on MoneyGod, where they stay at 0.
            if (UnityEngine.Random.value <= CHANCE_OF_DIRT_PATCH_PAIR) {
                // angle of pair
                float angle = UnityEngine.Random.Range(MIN_DIRT_PATCH_PAIR_ANGLE, MAX_DIRT_PATCH_PAIR_ANGLE);
                angle *= (UnityEngine.Random.value < .5f ? 1 : -1);

                // distance between pair
                float distance = UnityEngine.Random.Range(effectiveMinPairDistance, MAX_DIRT_PATCH_PAIR_DISTANCE);

                // chance of big dirt
                bool isFirstDirtPatchBig = UnityEngine.Random.value < .5f;

                Vector3 offsetOfThisDirtPatch = Vector3.right;
                offsetOfThisDirtPatch *= (distance / 2f);
                offsetOfThisDirtPatch = MathUtils.RotateVectorIn2D(offsetOfThisDirtPatch, angle * Mathf.Deg2Rad);

                GameObject dirtPatch;
                if (isFirstDirtPatchBig) {
                    dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                    bigDirtPatches.Add(dirtPatch);
                }
                else {
                    dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                    smallDirtPatches.Add(dirtPatch);
                }
                dirtPatch.transform.position = dirtPatchCenter + offsetOfThisDirtPatch;
                if (ThemeManager.Instance.CurrentTheme.Id != ThemeId.MoneyGod) {
                    dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 4) * 90);
                }
                else {
                    dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, 0);
                }

                offsetOfThisDirtPatch = MathUtils.RotateVectorIn2D(offsetOfThisDirtPatch, Mathf.PI);
                if (isFirstDirtPatchBig) {
                    dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                    smallDirtPatches.Add(dirtPatch);
                }
                else {
                    dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                    bigDirtPatches.Add(dirtPatch);
                }
                dirtPatch.transform.position = dirtPatchCenter + offsetOfThisDirtPatch;
                if (ThemeManager.Instance.CurrentTheme.Id != ThemeId.MoneyGod) {
                    dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 4) * 90);
                }
                else {
                    dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, 0);
                }
            }
            else {
                GameObject dirtPatch;
                if (UnityEngine.Random.value < .5f) {
                    dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                    smallDirtPatches.Add(dirtPatch);
                }
                else {
                    dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                    bigDirtPatches.Add(dirtPatch);
                }
                dirtPatch.transform.position = dirtPatchCenter;
                if (ThemeManager.Instance.CurrentTheme.Id != ThemeId.MoneyGod) {
                    dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 4) * 90);
                }
                else {
                    dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, 0);
                }
            }

            float randomOffset = UnityEngine.Random.Range(MIN_DIRT_PATCH_OFFSET, MAX_DIRT_PATCH_OFFSET);
            // When the next step would reach the end of the left side, the peak cluster is placed
            // and the scan restarts past the peak. If this happens on the right side, or when the
            // index is -1, the scan stops.
            if (currentX + randomOffset >= endX) {
                if (isDecoratingToTheLeftOfPeak && index != -1) {
                    Vector3 averageOfPeak = (GetCornerOfPlatform(PeakPlatform, PlatformCorner.UpperLeft) + GetCornerOfPlatform(PeakPlatform, PlatformCorner.UpperRight)) / 2f;

                    dirtPatchOffset = Vector2.down;
                    dirtPatchOffset *= dirtPatchDepth;

                    dirtPatchCenter = averageOfPeak;
                    dirtPatchCenter.x -= PEAK_DIRT_PATCH_PADDING;
                    dirtPatchCenter.y += dirtPatchOffset.y;
                    dirtPatchCenter.z = WorldManager.Instance.smallDirtPatchPrefab.transform.position.z;

                    float angle = UnityEngine.Random.Range(MIN_DIRT_PATCH_PAIR_ANGLE, MAX_DIRT_PATCH_PAIR_ANGLE);
                    angle *= (UnityEngine.Random.value < .5f ? 1 : -1);
                    // Overwrites the random angle with a fixed -45 degrees for the left pair. The
                    // right pair later negates it to +45, so the two pairs mirror each other
                    // around the peak.
                    angle = -90 / 2f;

                    // distance between pair
                    float distance = UnityEngine.Random.Range(effectiveMinPairDistance, MAX_DIRT_PATCH_PAIR_DISTANCE);

                    // chance of big dirt
                    bool shouldFlipFlop = UnityEngine.Random.value < .5f;

                    float topLeftRotationDegrees;
                    float topRightRotationDegrees;
                    if (ThemeManager.Instance.CurrentTheme.Id != ThemeId.MoneyGod) {
                        topLeftRotationDegrees = UnityEngine.Random.Range(0, 4) * 90;
                        topRightRotationDegrees = UnityEngine.Random.Range(0, 4) * 90;
                    }
                    else {
                        topLeftRotationDegrees = 0;
                        topRightRotationDegrees = 0;
                    }

                    Vector3 offsetOfToprightDirtPatch = Vector3.right;
                    offsetOfToprightDirtPatch *= (distance / 2f);
                    offsetOfToprightDirtPatch = MathUtils.RotateVectorIn2D(offsetOfToprightDirtPatch, angle * Mathf.Deg2Rad);

                    // top left
                    GameObject dirtPatch;
                    if (shouldFlipFlop) {
                        dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                        bigDirtPatches.Add(dirtPatch);
                    }
                    else {
                        dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                        smallDirtPatches.Add(dirtPatch);
                    }
                    dirtPatch.transform.position = dirtPatchCenter + offsetOfToprightDirtPatch;
                    dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, shouldFlipFlop ? topLeftRotationDegrees : topRightRotationDegrees);

                    offsetOfToprightDirtPatch = MathUtils.RotateVectorIn2D(offsetOfToprightDirtPatch, Mathf.PI);

                    // bottom left
                    if (shouldFlipFlop) {
                        dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                        smallDirtPatches.Add(dirtPatch);
                    }
                    else {
                        dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                        bigDirtPatches.Add(dirtPatch);
                    }
                    dirtPatch.transform.position = dirtPatchCenter + offsetOfToprightDirtPatch;
                    dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, shouldFlipFlop ? topRightRotationDegrees : topLeftRotationDegrees);

                    dirtPatchCenter = averageOfPeak;
                    dirtPatchCenter.x += PEAK_DIRT_PATCH_PADDING;
                    dirtPatchCenter.y += dirtPatchOffset.y;
                    dirtPatchCenter.z = WorldManager.Instance.smallDirtPatchPrefab.transform.position.z;

                    angle *= -1;
                    shouldFlipFlop = !shouldFlipFlop;

                    offsetOfToprightDirtPatch = Vector3.right;
                    offsetOfToprightDirtPatch *= (distance / 2f);
                    offsetOfToprightDirtPatch = MathUtils.RotateVectorIn2D(offsetOfToprightDirtPatch, angle * Mathf.Deg2Rad);

                    // top right
                    if (shouldFlipFlop) {
                        dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                        bigDirtPatches.Add(dirtPatch);
                    }
                    else {
                        dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                        smallDirtPatches.Add(dirtPatch);
                    }
                    dirtPatch.transform.position = dirtPatchCenter + offsetOfToprightDirtPatch;
                    // On non-MoneyGod themes, the right pair adds a further fixed rotation to one
                    // of its patches, so it does not repeat the left pair's rotations.
                    dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, shouldFlipFlop ? topLeftRotationDegrees : topRightRotationDegrees + (ThemeManager.Instance.CurrentTheme.Id != ThemeId.MoneyGod ? 123 : 0));

                    offsetOfToprightDirtPatch = MathUtils.RotateVectorIn2D(offsetOfToprightDirtPatch, Mathf.PI);

                    // bottom right
                    if (shouldFlipFlop) {
                        dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                        smallDirtPatches.Add(dirtPatch);
                    }
                    else {
                        dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                        bigDirtPatches.Add(dirtPatch);
                    }
                    dirtPatch.transform.position = dirtPatchCenter + offsetOfToprightDirtPatch;
                    dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, shouldFlipFlop ? topRightRotationDegrees + (ThemeManager.Instance.CurrentTheme.Id != ThemeId.MoneyGod ? 123 : 0) : topLeftRotationDegrees);

                    // The right side runs from past the peak to 1 before the right wall's
                    // upper-right corner.
                    currentX = GetCornerOfPlatform(PeakPlatform, PlatformCorner.UpperRight).x + PEAK_DIRT_PATCH_MARGIN;
                    endX = GetCornerOfPlatform(platforms[platforms.Count - 1], PlatformCorner.UpperRight).x - 1f;
                    isDecoratingToTheLeftOfPeak = false;
                }
                else {
                    break;
                }
            }
            else {
                currentX += randomOffset;
                lastXSinceYielded += randomOffset;
                // Counts x advance only on ordinary steps, so the yield comes after more than 40
                // units of scanning.
                if (lastXSinceYielded > DIRT_PATCH_OPTIMIZATION_YIELD && executeAcrossMultipleFrames) {
                    lastXSinceYielded = 0f;
                    yield return null;
                }
            }
        }

        Vector3 upperLeftCornerOfStartingPlatform = GetCornerOfPlatform(StartingPlatform, PlatformCorner.UpperLeft);
        Vector3 upperRightCornerOfEndingPlatform = GetCornerOfPlatform(EndingPlatform, PlatformCorner.UpperRight);

        // The first mountain skips the left waterfall column and starts on the right one.
        bool isDecoratingLeftWaterfallSide = isFirstMountain ? false : true;
        float startingY = isDecoratingLeftWaterfallSide ? upperLeftCornerOfStartingPlatform.y - UnityEngine.Random.Range(4f, MAX_DIRT_PATCH_OFFSET) :
            upperRightCornerOfEndingPlatform.y - UnityEngine.Random.Range(4f, MAX_DIRT_PATCH_OFFSET);
        float currentY = startingY;
        // Columns descend by 2 to 6 per step. When the left column reaches the limit, the right
        // one starts 4 to 6 below the ending platform's top, and the loop stops when the right
        // column reaches it. If the first start height is already below the limit, neither column
        // is placed.
        while (currentY > TerrainIllustrator.Instance.CAMERA_BOTTOM_LIMIT) {
            // Patches sit one depth inside the platform's outer corner on the x axis, at a fixed z
            // of -6.
            Vector3 dirtPatchCenter = new Vector3(isDecoratingLeftWaterfallSide ? upperLeftCornerOfStartingPlatform.x + dirtPatchDepth : upperRightCornerOfEndingPlatform.x - dirtPatchDepth,
                currentY, -6f);

            // 50% to be a pair
            if (UnityEngine.Random.value < CHANCE_OF_DIRT_PATCH_PAIR) {
                // angle of pair
                float angle = UnityEngine.Random.Range(MIN_WATERFALL_SIDE_DIRT_PATCH_ANGLE, MAX_WATERFALL_SIDE_DIRT_PATCH_ANGLE);
                angle *= (UnityEngine.Random.value < .5f ? 1 : -1);

                // distance between pair
                float distance = UnityEngine.Random.Range(effectiveMinPairDistance, MAX_DIRT_PATCH_PAIR_DISTANCE);

                // chance of big dirt
                bool isFirstDirtPatchBig = UnityEngine.Random.value < .5f;

                Vector3 offsetOfThisDirtPatch = Vector3.right;
                offsetOfThisDirtPatch *= (distance / 2f);
                offsetOfThisDirtPatch = MathUtils.RotateVectorIn2D(offsetOfThisDirtPatch, angle * Mathf.Deg2Rad);

                // first one
                GameObject dirtPatch;
                if (isFirstDirtPatchBig) {
                    dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                    bigDirtPatches.Add(dirtPatch);
                }
                else {
                    dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                    smallDirtPatches.Add(dirtPatch);
                }
                dirtPatch.transform.position = dirtPatchCenter + offsetOfThisDirtPatch;
                if (ThemeManager.Instance.CurrentTheme.Id != ThemeId.MoneyGod) {
                    dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 4) * 90);
                }
                else {
                    dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, 0);
                }

                offsetOfThisDirtPatch = MathUtils.RotateVectorIn2D(offsetOfThisDirtPatch, Mathf.PI);
                 
                // second one
                if (isFirstDirtPatchBig) {
                    dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                    smallDirtPatches.Add(dirtPatch);
                }
                else {
                    dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                    bigDirtPatches.Add(dirtPatch);
                }
                dirtPatch.transform.position = dirtPatchCenter + offsetOfThisDirtPatch;
                if (ThemeManager.Instance.CurrentTheme.Id != ThemeId.MoneyGod) {
                    dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 4) * 90);
                }
                else {
                    dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, 0);
                }
            }
            else {
                GameObject dirtPatch;
                if (UnityEngine.Random.value < .5f) {
                    dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                    smallDirtPatches.Add(dirtPatch);
                }
                else {
                    dirtPatch = PoolManager.Instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                    bigDirtPatches.Add(dirtPatch);
                }
                dirtPatch.transform.position = dirtPatchCenter;
                if (ThemeManager.Instance.CurrentTheme.Id != ThemeId.MoneyGod) {
                    dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 4) * 90);
                }
                else {
                    dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, 0);
                }
            }

            float randomOffsetY = UnityEngine.Random.Range(MIN_DIRT_PATCH_OFFSET, MAX_DIRT_PATCH_OFFSET);
            if (currentY - randomOffsetY < TerrainIllustrator.Instance.CAMERA_BOTTOM_LIMIT) {
                if (isDecoratingLeftWaterfallSide) {
                    currentY = upperRightCornerOfEndingPlatform.y - UnityEngine.Random.Range(4f, MAX_DIRT_PATCH_OFFSET);
                    isDecoratingLeftWaterfallSide = false;
                }
                else {
                    break;
                }
            }
            else {
                currentY -= randomOffsetY;
            }
        }
    }

    /// <summary>
    /// Drops the reference to the claimed skin, so SkinReward returns null afterwards.
    /// </summary>
    public void OnSkinClaimed() {
        skinReward = null;
    }

    /// <summary>
    /// The launch direction is fixed by the slope s = vy / vx of BASE_JUMP_VELOCITY, and only its
    /// speed is solved. Landing at time T requires Δx = vx·T and Δy = s·Δx + ½·g·T², so T² = 2(Δy −
    /// s·Δx) / g. For example, with s = 1.5, Δx = 6, Δy = 2 and g = -20: T² = 0.7, T ≈ 0.84, vx ≈
    /// 7.17 and vy ≈ 10.76. The target must lie below the launch line (Δy &lt; s·Δx) for T² to be
    /// positive.
    /// </summary>
    private Vector3 CalculateBunnyVelocityBetweenPlatforms(Vector3 fromPosition, Vector3 toPosition, out float durationOfJump) {
        float slopeOfJump = PlayerController.instance.BASE_JUMP_VELOCITY.y / PlayerController.instance.BASE_JUMP_VELOCITY.x;
        durationOfJump = 2f * (toPosition.y - (slopeOfJump * (toPosition.x - fromPosition.x)) - fromPosition.y);
        durationOfJump /= PlayerController.instance.GRAVITY.y;
        durationOfJump = Mathf.Sqrt(durationOfJump);
        float horizontalVelocity = (toPosition.x - fromPosition.x) / durationOfJump;
        float verticalVelocity = horizontalVelocity * slopeOfJump;
        return new Vector3(horizontalVelocity, verticalVelocity, 0f);
    }

    /// <summary>
    /// Both centres are raised by the same amount, so the lift cancels in the differences. The
    /// result depends only on the two platforms' relative positions.
    /// </summary>
    private Vector3 CalculateBunnyVelocityBetweenPlatforms(GameObject fromPlatform, GameObject toPlatform, out float durationOfJump) {
        Vector3 fromPosition = fromPlatform.transform.position;
        fromPosition.y += 0.525f + 0.446f;
        Vector3 toPosition = toPlatform.transform.position;
        toPosition.y += 0.525f + 0.446f;
        return CalculateBunnyVelocityBetweenPlatforms(fromPosition, toPosition, out durationOfJump);
    }

    /// <summary>
    /// The base recycles its own objects first. This then returns to their pools the signs and the
    /// flag pole that this mountain took.
    /// </summary>
    public override void Recycle() {
        base.Recycle();
        if (baseMountainSign != null) {
            PoolManager.Instance.PoolObject(baseMountainSign.gameObject, PoolableObjectId.MountainSign);
        }
        if (peakMountainSign != null) {
            PoolManager.Instance.PoolObject(peakMountainSign.gameObject, PoolableObjectId.MountainSign);
        }
        if (flagPole != null) {
            PoolManager.Instance.PoolObject(flagPole.gameObject, PoolableObjectId.FlagPole);
        }
    }

    /// <summary>
    /// Returns every dirt patch to its pool and empties both lists, so a later
    /// InsertDirtPatchesCoroutine run starts with no leftover entries.
    /// </summary>
    public void RecycleDirtPatches() {
        foreach (GameObject smallDirtPatch in smallDirtPatches) {
            PoolManager.Instance.PoolObject(smallDirtPatch, PoolableObjectId.SmallDirtPatch);
        }
        foreach (GameObject bigDirtPatch in bigDirtPatches) {
            PoolManager.Instance.PoolObject(bigDirtPatch, PoolableObjectId.BigDirtPatch);
        }
        smallDirtPatches.Clear();
        bigDirtPatches.Clear();
    }
}
