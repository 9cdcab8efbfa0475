using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * Landform
 * 
 * Base class for all 'Landform' classes.
 * 
 * Date Created: September 16, 2016
 */

/// <summary>
/// Landform class. Abstract because, even if it doesn't restrict instantiation in the case of the derived
/// Mountain class (which has the same concrete parameters as this class), the derived Landfill class needs an absolutely
/// abstract class.
/// </summary>
public abstract class Landform
{
    public enum PlatformCorner { UpperLeft, UpperRight, LowerLeft, LowerRight }
    // Fundamentals
    public static readonly float DEFAULT_PLATFORM_LENGTH;
    public static readonly float DEFAULT_PLATFORM_WIDTH;
    public static readonly float INVERSE_DEFAULT_PLATFORM_LENGTH;
    public static readonly float INVERSE_DEFAULT_PLATFORM_WIDTH;

    // Intrinsic values for Decorations
    protected static readonly float BUSH_WIDTH;
    protected static readonly float BUSH_HEIGHT;
    protected static readonly float GRASS1_WIDTH;
    protected static readonly float GRASS1_HEIGHT;
    protected static readonly float GRASS2_WIDTH;
    protected static readonly float GRASS2_HEIGHT;


    // For defaults
    protected const float WALL_LENGTH = 20f;
    protected const float WALL_ANGLE = 90f;
    protected const float SMALL_CARROT_OFFSET = 0.6745f;
    protected const float BIG_CARROT_OFFSET = 0.806137f;
    protected const float BUNNY_STARTING_PLATFORM_LENGTH = 30f;
    protected const float SINGLE_SPIKE_WIDTH = 0.5f;
    protected const float SINGLE_SPIKE_HEIGHT = 0.4f;

    // Platforms
    protected List<GameObject> platforms;

    // Decorations
    protected List<GameObject> bushes;
    protected List<GameObject> grass1s;
    protected List<GameObject> grass2s;
    protected List<GameObject> smallDirtPatches;
    protected List<GameObject> bigDirtPatches;
    protected List<GameObject> smallCarrots;
    protected GameObject bigCarrot; // won't be initialized to any object from this class, so no need for a List<GameObject>

    // Meshes!
    protected List<List<Mesh>> meshes;

    // Sign grass decorations.
    protected List<GameObject> signGrassDecorations;

    // Props
    protected List<GameObject> props;

    // Spikes
    protected List<GameObject> spikes;

    // left anchor
    protected Vector3 leftAnchor;

    /// <summary>
    /// Generates a landform mesh. Starting at a certain x position (the generationStartingXPos field),
    /// a landfrom mesh is generated. This landform mesh with either continue to be generated until 
    /// a certain x position is reached (the bunny will run at 30 units wide and be placed a certain spot during gameplay
    /// to account of this).
    /// </summary>
    /// <param name="async">If true, generate layers asynchroniously. If false, generate layers synchroniously.</param>
    public abstract void Generate(bool async);

    // Default platform variable initialization
    static Landform()
    {
        // Get bush from world manager
        var smallCarrot = WorldManager.Instance.smallCarrotPrefab;
        var bush = WorldManager.Instance.bushPrefab;
        var grass1 = WorldManager.Instance.grass1Prefab;
        var grass2 = WorldManager.Instance.grass2Prefab;

        var bushSprite = bush.GetComponent<SpriteRenderer>().sprite;
        var grass1Sprite = grass1.GetComponent<SpriteRenderer>().sprite;
        var grass2Sprite = grass2.GetComponent<SpriteRenderer>().sprite;

        Landform.BUSH_WIDTH = bushSprite.bounds.size.x;
        Landform.BUSH_HEIGHT = bushSprite.bounds.size.y;
        Landform.GRASS1_WIDTH = grass1Sprite.bounds.size.x;
        Landform.GRASS1_HEIGHT = grass1Sprite.bounds.size.y;
        Landform.GRASS2_WIDTH = grass2Sprite.bounds.size.x;
        Landform.GRASS2_HEIGHT = grass2Sprite.bounds.size.y;

        // Dimensions of a platform
        var platform = WorldManager.Instance.platformPrefab;
        var landformPlatformBase = platform.GetComponent<BoxCollider2D>();
        DEFAULT_PLATFORM_LENGTH = landformPlatformBase.size.x;
        DEFAULT_PLATFORM_WIDTH = landformPlatformBase.size.y;
        INVERSE_DEFAULT_PLATFORM_LENGTH = 1 / DEFAULT_PLATFORM_LENGTH;
        INVERSE_DEFAULT_PLATFORM_WIDTH = 1 / DEFAULT_PLATFORM_WIDTH;
    }

    // Used internally.
    private float triggerToGenerateNextMountain = -1;

    /// <summary>
    /// base class constructor
    /// </summary>
    /// <param name="leftAnchor">the position of the top left corner of the left wall (or if no left wall, left edge of the
    /// slope of the mountain).</param>
    public Landform(Vector3 leftAnchor)
    {
        // Instantiate lists of decorations.
        platforms = new List<GameObject>();
        bushes = new List<GameObject>();
        grass1s = new List<GameObject>();
        grass2s = new List<GameObject>();
        smallDirtPatches = new List<GameObject>();
        bigDirtPatches = new List<GameObject>();
        smallCarrots = new List<GameObject>();
        meshes = new List<List<Mesh>>();
        signGrassDecorations = new List<GameObject>();
        props = new List<GameObject>();
        spikes = new List<GameObject>();

        this.leftAnchor = leftAnchor;
    }

    /// <summary>
    /// Gets the x position of an event marker set on the peak of the slope. So in this case, 
    /// the bunny is running at a speed of 10 units/s, and the terrain generation process takes, say,
    /// 1.5 s. So when the bunny reaches this x position, we automatically trigger the function that
    /// generates a new mountain to come ahead of us.
    /// </summary>
    public float TriggerToGenerateNextMountain
    {
        get
        {
            if (this.triggerToGenerateNextMountain < 0)
            {
                this.triggerToGenerateNextMountain = GetCornerOfPlatform(GetPlatformRelativeToThisPlatform(this.PeakPlatform, -4), PlatformCorner.UpperLeft).x;
            }
            return this.triggerToGenerateNextMountain;
        }
    }

    /// <summary>
    /// Whether or not this landform is finished generating.
    /// </summary>
    public bool IsGenerated
    {
        get
        {
            return this.platforms.Count != 0;
        }
    }

    public Vector3 LeftAnchor
    {
        get
        {
            return this.leftAnchor;
        }
    }

    /// <summary>
    /// Gets the position of the top left corner of the right wall.
    /// </summary>
    public Vector3 RightAnchor
    {
        get
        {
            return this.IsGenerated ? Landform.GetCornerOfPlatform(this.RightWall, PlatformCorner.UpperLeft) : Vector3.zero;
        }
    }

    /// <summary>
    /// Gets the list of Platforms.
    /// </summary>
    public List<GameObject> Platforms
    {
        get
        {
            return this.platforms;
        }
    }

    /// <summary>
    /// Get the list of bushes.
    /// </summary>
    public List<GameObject> Bushes
    {
        get
        {
            return this.bushes;
        }
    }

    /// <summary>
    /// Gets the list of grass 1.
    /// </summary>
    public List<GameObject> Grass1s
    {
        get
        {
            return this.grass1s;
        }
    }

    /// <summary>
    /// Gets the list of grass 2.
    /// </summary>
    public List<GameObject> Grass2s
    {
        get
        {
            return this.grass2s;
        }
    }

    /// <summary>
    /// Gets the list of small dirt patches.
    /// </summary>
    public List<GameObject> SmallDirtPatches
    {
        get
        {
            return this.smallDirtPatches;
        }
    }

    /// <summary>
    /// Gets the list of big dirt patches.
    /// </summary>
    public List<GameObject> BigDirtPatches
    {
        get
        {
            return this.bigDirtPatches;
        }
    }

    /// <summary>
    /// Gets the list of small carrots.
    /// </summary>
    public List<GameObject> SmallCarrots
    {
        get
        {
            return this.smallCarrots;
        }
    }

    /// <summary>
    /// Gets the list of props
    /// </summary>
    public List<GameObject> Props
    {
        get
        {
            return this.props;
        }
    }

    /// <summary>
    /// Gets the big carrot.
    /// </summary>
    public GameObject BigCarrot
    {
        get
        {
            return this.bigCarrot;
        }
    }

    /// <summary>
    /// Get the meshes.
    /// </summary>
    public List<List<Mesh>> Meshes
    {
        get
        {
            return this.meshes;
        }
        set
        {
            this.meshes = value;
        }
    }

    protected GameObject LastGeneratedPlatform
    {
        get
        {
            return this.IsGenerated ? this.platforms[this.platforms.Count - 1] : null;
        }
    }

    public abstract GameObject StartingPlatform { get; }
    public abstract GameObject EndingPlatform { get; }
    public abstract GameObject PeakPlatform { get; }
    public abstract GameObject RightWall { get; }
    public abstract GameObject LeftWall { get; }

    /// <summary>
    /// Gets specific corner of a platform based on its angle and position. 
    /// </summary>
    /// <param name="platform">platform</param>
    /// <param name="corner">Corner to get.</param>
    /// <returns></returns>
    public static Vector3 GetCornerOfPlatform(GameObject platform, PlatformCorner corner)
    {
        if (platform == null) throw new Exception("Can't pass a null platform to GetCornerOfPlatform().");

        Vector3 localScale = platform.transform.localScale;
        Vector3 offset = new Vector3();
        offset.x = localScale.x * DEFAULT_PLATFORM_LENGTH * 0.5f;
        offset.x *= corner == PlatformCorner.LowerLeft || corner == PlatformCorner.UpperLeft ? -1 : 1;
        offset.y = localScale.y * DEFAULT_PLATFORM_WIDTH * 0.5f;
        offset.y *= corner == PlatformCorner.LowerLeft || corner == PlatformCorner.LowerRight ? -1 : 1;
        float angleInRads = platform.transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
        offset = MathUtils.RotateVectorIn2D(offset, angleInRads);
        return platform.transform.position + offset;
    }

    /// <summary>
    /// Gets the length of the platform.
    /// </summary>
    /// <param name="platform"></param>
    /// <returns></returns>
    public static float GetLengthOfPlatform(GameObject platform)
    {
        return platform.transform.localScale.x * DEFAULT_PLATFORM_LENGTH;
    }

    /// <summary>
    /// Gets the correct orientaiton of a segment, without the euler angle quirks.
    /// </summary>
    /// <param name="segment">sgement</param>
    /// <returns></returns>
    public static float GetCorrectedAngleOfSegment(GameObject segment)
    {
        float angle = segment.transform.rotation.eulerAngles.z;
        if (angle > 180)
        {
            angle -= 360;
        }
        return angle;
    }

    /// <summary>
    /// Obtains a platform relative to the current platform, using an offset.
    /// </summary>
    /// <param name="referencePlatform">Platform by which to use as a reference.</param>
    /// <param name="offset">The offset in units from the current platform, to the desired platform.</param>
    /// <returns></returns>
    public GameObject GetPlatformRelativeToThisPlatform(GameObject referencePlatform, int offset)
    {
        int referencePlatformIndex = this.platforms.FindIndex(platformToFind => platformToFind == referencePlatform);
        int requestedPlatformIndex = referencePlatformIndex + offset;
        return requestedPlatformIndex >= 0 && requestedPlatformIndex < this.platforms.Count ? this.platforms[requestedPlatformIndex] : null;
    }

    /// <summary>
    /// Uproots the big carrot, so it becomes easer to push down (think pulling a plant up).
    /// </summary>
    public void UprootBigCarrot()
    {
        if (this.bigCarrot != null)
        {
            GameObject.Destroy(this.bigCarrot);
            this.bigCarrot = null;
        }
    }

    /// <summary>
    /// Recycle the landform (i.e. destroy it, but not in the nasty way, in the reusable way). Make it useful again!
    /// </summary>
    public virtual void Recycle()
    {
        // Destory bushes and grass.
        for (int i = 0; i < this.platforms.Count; i++) PoolManager.Instance.PoolObject(this.platforms[i], PoolableObjectId.Platform);
        for (int i = 0; i < this.bushes.Count; i++) PoolManager.Instance.PoolObject(this.bushes[i], PoolableObjectId.Bush);
        for (int i = 0; i < this.grass1s.Count; i++) PoolManager.Instance.PoolObject(this.grass1s[i], PoolableObjectId.Grass1);
        for (int i = 0; i < this.grass2s.Count; i++) PoolManager.Instance.PoolObject(this.grass2s[i], PoolableObjectId.Grass2);
        for (int i = 0; i < this.smallDirtPatches.Count; i++) PoolManager.Instance.PoolObject(this.smallDirtPatches[i], PoolableObjectId.SmallDirtPatch);
        for (int i = 0; i < this.bigDirtPatches.Count; i++) PoolManager.Instance.PoolObject(this.bigDirtPatches[i], PoolableObjectId.BigDirtPatch);
        for (int i = 0; i < this.smallCarrots.Count; i++) PoolManager.Instance.PoolObject(this.smallCarrots[i], PoolableObjectId.SmallCarrot);
        for (int i = 0; i < this.props.Count; i++) PoolManager.Instance.PoolObject(this.props[i], PoolableObjectId.Prop);
        for (int i = 0; i < this.spikes.Count; i++) PoolManager.Instance.PoolObject(this.spikes[i], PoolableObjectId.SpikeStrip);
    }

    /// <summary>
    /// Calls our own chpt algoirthm and sends the results to 
    /// the landform fill generator. If async is true, the
    /// work will be offloaded to a worker thread.
    /// </summary>
    /// <param name="async">if true, we'll do this asynchroniously, offloaded in a separate thread.</param>
    protected void Illustrate(bool async)
    {
        var lestXPointsOfSegments = new List<float>();
        var lestYPointsOfSegments = new List<float>();

        // Generate points.
        for (int i = 0; i < this.platforms.Count; i++)
        {
            Vector3 leftCorner =
                Landform.GetCornerOfPlatform(this.platforms[i], PlatformCorner.UpperLeft);
            lestXPointsOfSegments.Add(leftCorner.x);
            lestYPointsOfSegments.Add(leftCorner.y);
        }

        // Add right wall points.
        Vector3 rightCorner = Landform.GetCornerOfPlatform(this.RightWall, PlatformCorner.UpperRight);
        lestXPointsOfSegments.Add(rightCorner.x);
        lestYPointsOfSegments.Add(rightCorner.y);

        // Get peak height
        float peakHeight = GetCornerOfPlatform(this.PeakPlatform, PlatformCorner.UpperLeft).y;

        // Illustrate that segment
        TerrainIllustrator.Instance.IllustrateLandform(this, lestXPointsOfSegments.ToArray(), lestYPointsOfSegments.ToArray(), peakHeight, !async);
    }

    /// <summary>
    /// Plant a carrot above the platform.
    /// </summary>
    /// <param name="platform"></param>
    /// <param name="isSmallCarrot"></param>
    protected GameObject PlantCarrot(GameObject platform, bool isSmallCarrot)
    {
        var position = platform.transform.position;
        position.y += isSmallCarrot ? Landform.SMALL_CARROT_OFFSET : Landform.BIG_CARROT_OFFSET;
        return PlantCarrot(position, isSmallCarrot);
    }

    /// <summary>
    /// Plant a carrto at a position, specifically tailored to carrot needs.
    /// </summary>
    /// <param name="position"></param>
    /// <param name="isSmallCarrot"></param>
    protected GameObject PlantCarrot(Vector3 position, bool isSmallCarrot)
    {
        // Initialize carrot
        var carrot = isSmallCarrot ? PoolManager.Instance.GetPoolableObject(PoolableObjectId.SmallCarrot) : GameObject.Instantiate(WorldManager.Instance.bigCarrotPrefab);

        // Set parent
        carrot.transform.parent = WorldManager.Instance.terrainContainer.transform;
        position.z = WorldManager.Instance.terrainContainer.transform.position.z;
        carrot.transform.position = position;

        // Selecta a random egg sprite for the small carrot.
        if (isSmallCarrot)
        {
            if (ThemeManager.Instance.CurrentTheme.Id == ThemeId.Easter)
            {
                carrot.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = WorldManager.Instance.GetRandomEggSprite();
            }

            // Add to the list
            this.smallCarrots.Add(carrot);
        }
        else
        {
            this.bigCarrot = carrot;
        }

        return carrot;
    }

    /// <summary>
    /// Sets position and rotation of a Platform.
    /// Length != 0
    /// </summary>
    /// <param name="length">Length of platform</param>
    /// <param name="angle">Angle. 0 degrees = facing right.</param>
    /// <param name="anchor">Anchor position</param>
    /// <param name="anchoredCorner"></param>
    protected GameObject GeneratePlatform(float length, float angle, Vector3 anchor, PlatformCorner anchoredCorner = PlatformCorner.UpperLeft)
    {
        // Create the platform
        var platform = PoolManager.Instance.GetPoolableObject(PoolableObjectId.Platform);
        platform.tag = angle == 0 ? "FlatTerrain" : "SlopedTerrain";

        platform.transform.rotation = Quaternion.Euler(0, 0, angle);
        platform.transform.localScale = new Vector3(length * INVERSE_DEFAULT_PLATFORM_LENGTH, 1, 1);

        Vector3 offset = new Vector3();
        offset.x = length * 0.5f * (anchoredCorner == PlatformCorner.LowerLeft || anchoredCorner == PlatformCorner.UpperLeft ? 1 : -1);
        offset.y = Landform.DEFAULT_PLATFORM_WIDTH * 0.5f * (anchoredCorner == PlatformCorner.LowerLeft || anchoredCorner == PlatformCorner.LowerRight ? 1 : -1);
        offset = MathUtils.RotateVectorIn2D(offset, angle * Mathf.Deg2Rad);
        platform.transform.position = anchor + offset;
        this.platforms.Add(platform);

        // Add spikes!
        if (Mathf.Abs(angle) > 0.1f && Mathf.Abs(angle) < 80f)
        {
            InsertSpikes(length, angle, anchor);
        }

        return platform;
    }

    private void InsertSpikes(float length, float angle, Vector3 anchor)
    {
        var spikes = PoolManager.Instance.GetPoolableObject(PoolableObjectId.SpikeStrip).GetComponent<SpriteRenderer>();
        Vector3 spikesPosition = Vector3.zero;
        Vector3 spikesOffset = Vector3.right;
        spikesOffset *= 0.8f;
        spikesOffset = MathUtils.RotateVectorIn2D(spikesOffset, angle * Mathf.Deg2Rad);
        spikesPosition = anchor + spikesOffset;
        spikes.size = new Vector2((int)((length - spikesOffset.magnitude) / Landform.SINGLE_SPIKE_WIDTH) * Landform.SINGLE_SPIKE_WIDTH, Landform.SINGLE_SPIKE_HEIGHT);
        spikes.transform.rotation = Quaternion.Euler(0, 0, angle);
        spikesOffset = Vector3.right;
        spikesOffset *= 0.07f; // slight overlap
        spikesOffset = MathUtils.RotateVectorIn2D(spikesOffset, 90f * Mathf.Deg2Rad);
        spikes.transform.position = spikesPosition + spikesOffset;
        this.spikes.Add(spikes.gameObject);
    }

    /// <summary>
    /// Orients the props to comply with facing directions.
    /// </summary>
    /// <param name="propSpriteRenderer"></param>
    public void OrientProp(SpriteRenderer propSpriteRenderer)
    {
        // Flip based on current bunny.
        if (BunniesManager.Instance.ActiveBunnyId == BunniesManager.BunnyId.POLICEBUNNY)
        {
            if (propSpriteRenderer.sprite.name[0] == 'n')
            {
                propSpriteRenderer.flipX = false;
            }
            else
            { // Align all cones facing the left of screen.
                bool lookingLeft = propSpriteRenderer.transform.position.x < this.PeakPlatform.transform.position.x;
                propSpriteRenderer.flipX = lookingLeft;
            }
        }
        else if (BunniesManager.Instance.ActiveBunny.bunnyId != BunniesManager.BunnyId.SUPERBUNNY &&
            BunniesManager.Instance.ActiveBunny.bunnyId != BunniesManager.BunnyId.IDOLBUNNY &&
            BunniesManager.Instance.ActiveBunny.bunnyId != BunniesManager.BunnyId.TEACHERBUNNY)
        {
            bool lookingLeft = propSpriteRenderer.transform.position.x < this.PeakPlatform.transform.position.x;
            if (ThemeManager.Instance.CanPropsBeFlipped == false)
            {
                propSpriteRenderer.flipX = lookingLeft;
            }
            else
            {
                propSpriteRenderer.flipX = UnityEngine.Random.value <= 0.5f ? true : false;
            }
        }
        else
        {
            propSpriteRenderer.flipX = false;
        }
    }

    /// <summary>
    /// Untags most objects of this landform to make their colliders 2D go out of the field's scope.
    /// </summary>
    protected void UntagWalls()
    {
        if (this.LeftWall != null) this.LeftWall.tag = "Untagged";
        if (this.RightWall != null) this.RightWall.tag = "Untagged";
    }
}
