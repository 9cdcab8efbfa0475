/*
 * Drives the player's bunny as a state machine over BunnyState. Update turns button presses into a
 * squash charge and a jump, and FixedUpdate applies custom gravity, scripted head-start and revive
 * motion, and timed transitions. Collision callbacks decide whether a contact is a clean landing,
 * a smack on a slope, a tip-over off a platform edge, or drowning. The State setter plays each
 * state's entry animation, sound and cleanup and resets stateTime, which FixedUpdate advances.
 * Clean landings credit platforms for score through WorldManager and pan the camera. Lost states
 * end the game through GameManager or, in the tutorial, queue a revive.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using PlatformCorner = Landform.PlatformCorner;

/// <summary>
/// Rigidbody2D is required because every motion path writes rigidBody.velocity or angularVelocity
/// directly. The colliders, TrailRenderer, ParticleSystem and AudioListener are fetched in
/// CacheComponents without that guarantee.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened controller.
    /// </summary>
    public static PlayerController instance;

    /// <summary>
    /// Starts as the zero vector and is written only by ReInitializeAtPeak. Its z is also copied
    /// into the head-start flight position, so the bunny keeps that depth.
    /// </summary>
    private Vector3 INITIAL_POSITION;

    /// <summary>
    /// Lost treats SMACKING, TUMBLING, TIPPINGOVER and DROWNING as defeat states, and LateUpdate
    /// picks the active collider from this value.
    /// </summary>
    public enum BunnyState
    {
        IDLE,
        SQUASHING,
        JUMPING,
        SMACKING,
        TUMBLING,
        TIPPINGOVER,
        HEADSTARTING,
        DROWNING,
        REVIVING,
    }

    /// <summary>
    /// Chooses what the next entry into IDLE plays. The setter consumes it and sets it back to
    /// NONE, so it must be assigned just before State = IDLE, as Land and Unsquash do.
    /// </summary>
    public enum IdleTransition
    {
        NONE,
        UNSQUASH,
        LAND
    }

    // Jump parameters
    public readonly Vector2 BASE_JUMP_VELOCITY = new Vector2(20f, 60f);
    /// <summary>
    /// Launch velocity is BASE_JUMP_VELOCITY times the clamped squash time times this scale, so a
    /// 0.5 s charge gives (20, 60) * 0.5 * 1.2 = (12, 36).
    /// </summary>
    public const float JUMP_CHARGE_SCALE = 1.2f;
    // Being, falling
    public readonly Vector2 GRAVITY = new Vector2(0f, -240f);
    /// <summary>
    /// Used instead of GRAVITY while TUMBLING or DROWNING and is a quarter of the normal pull.
    /// ApplyCustomGravity adds one of these vectors times fixedDeltaTime on each physics step.
    /// </summary>
    private readonly Vector2 LOW_GRAVITY = new Vector2(0f, -60f);
    // Smacking
    private readonly Vector3 LOWER_RIGHT_CORNER_POSITION = new Vector3(+3f / 4f, -0.82f, 0);
    /// <summary>
    /// Offsets of the bunny's bottom corners from its center. SnapToSlope rotates one of them by
    /// the slope angle to rest that corner on the snap point, and SnapToFlatPlatform uses their x
    /// parts to clamp against a platform's right edge.
    /// </summary>
    private readonly Vector3 LOWER_LEFT_CORNER_POSITION = new Vector3(-3f / 4f, -0.82f, 0);
    /// <summary>
    /// Distance in world units from a slope's near upper corner within which a jump into the slope
    /// counts as a close call and rebounds instead of smacking.
    /// </summary>
    public float SAFE_ZONE_WIDTH = 0.5f;
    /// <summary>
    /// Sets how far the bunny's center may hang past a flat platform's upper corner before the
    /// landing is poor. The allowed overhang is (BUNNY_FLOAT_THRESHOLD - 0.5) * BUNNY_BOTTOM_WIDTH,
    /// so 0.5 allows none and 0.7 allows 0.3 units.
    /// </summary>
    public float BUNNY_FLOAT_THRESHOLD = 0.5f;
    // Terrain
    public const float Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS = 0.971f;
    /// <summary>
    /// Foot width. CalculateSnapPointToSlope moves a hit this far along the slope when it lands
    /// closer than this to the corner, and LandedPoorlyOnFlatSegment scales its overhang margin by
    /// it.
    /// </summary>
    public const float BUNNY_BOTTOM_WIDTH = 3f / 2f;
    // Tipping over
    private const float DELAY_BETWEEN_SNAPPING_AND_SLIDING_BACK = 0.33f;
    /// <summary>
    /// Speed of the scripted slide after a smack. SlideDownSlope scales it by 0.67 when the slide
    /// starts from a platform corner.
    /// </summary>
    private const float SLIDE_BACK_SPEED = 30f;
    /// <summary>
    /// Used unscaled for slides down a near-vertical waterfall side.
    /// </summary>
    private const float WATERFALL_SLIDE_BACK_SPEED = 15f;
    private const float MIN_DISTANCE_FROM_LEFT_EDGE_OF_SCREEN = 1.55f;
    // Rebound
    private readonly Vector2 REBOUND_VELOCITY = new Vector2(-5f, 15f);
    // Reviving
    private const float REVIVE_TIME = 1f;
    /// <summary>
    /// Tilt at which the revive descent starts. FixedUpdate eases it linearly to zero over
    /// REVIVE_TIME.
    /// </summary>
    private const float REVIVE_SPAWN_ANGLE = 15f;
    /// <summary>
    /// The revive starts this far above its end point, so the bunny drops 15 units onto the resume
    /// position.
    /// </summary>
    private readonly Vector3 REVIVE_SPAWN_OFFSET = new Vector3(0f, 15f, 0f);
    private Vector3 reviveSpawnPosition;
    private Vector3 reviveEndPosition;
    /// <summary>
    /// Holds the pending automatic revive so another TUMBLING or DROWNING entry cannot schedule a
    /// second one. The coroutine clears it after reviving.
    /// </summary>
    private IEnumerator reviveAfterDelayCoroutine;

    /// <summary>
    /// Extra time past maxSquashTime before Squash forces an unsquash. The bunny wiggles during
    /// this window.
    /// </summary>
    private const float UNSQUASH_DELAY = 1.133f;
    /// <summary>
    /// Wait used when EndGame is not immediate, as for drowning, so the splash plays before
    /// GameManager.OnDeath.
    /// </summary>
    private const float DELAY_TO_END_GAME = 1f;

    /// <summary>
    /// Gates Update's input and the drowning end-game or revive in the State setter. It is switched
    /// off while a peak skin unlocks and switched on when a revive finishes.
    /// </summary>
    public bool isControllable;

    /// <summary>
    /// Looks up the active bunny on every access, so animation, smack and drown calls go to
    /// whichever bunny is selected at that moment.
    /// </summary>
    public Bunny SelectedBunny
    {
        get { return BunniesManager.Instance.ActiveBunny; }
    }

    [Header("References")]
    public CameraController cameraController;
    public LayerMask ground;
    public SpriteRenderer spriteRenderer;
    public GameObject splashPrefab;

    [Header("Parameters")]
    public float minimumVelocity;
    public float minimumAngularVelocity;
    /// <summary>
    /// These bounds clamp the charge time in seconds. maxSquashTime also marks where the wiggle
    /// starts and divides the elapsed time to give the pitch fraction.
    /// </summary>
    public float minSquashTime;
    public float maxSquashTime;
    public float maxStandingTime;
    public float maxTumblingTime;
    /// <summary>
    /// Overwritten with the velocity magnitude at each jump landing and passed to the bunny.
    /// </summary>
    public float landingSpeed;

    //head start vars
    private bool headStarted = false;
    /// <summary>
    /// Start point of the head-start flight; FixedUpdate measures the closed-form trajectory from
    /// here.
    /// </summary>
    private Vector2 headStartInitialPosition;
    private const float TIPPING_OVER_DURATION = 0.15f;
    private const float DELAY_BETWEEN_TIPPING_OVER_AND_SLIDING_BACK = 0.33f;
    private const float INITIAL_JUMP_DURATION = 0.25f;
    /// <summary>
    /// Vertical launch speed before checkpoint scaling. DoHeadStartJump adjusts it by
    /// HEAD_START_VERTICAL_SPEED_INCREMENT per checkpoint pair and raises it to the minimum needed
    /// to reach the target height.
    /// </summary>
    private const float HEAD_START_BASE_VERTICAL_SPEED = 133f;
    private const float HEAD_START_VERTICAL_SPEED_INCREMENT = 40f;
    /// <summary>
    /// Spin in degrees per second during head-start flight; a 0.02 s physics step adds 24 degrees.
    /// </summary>
    private const float HEAD_START_ANGULAR_VELOCITY = 1200f;
    /// <summary>
    /// Both landing particle systems are restarted together on each Land.
    /// </summary>
    [SerializeField]
    private ParticleSystem leftParticleSystem;
    [SerializeField]
    private ParticleSystem rightParticleSystem;
    private TrailRenderer trailRenderer;
    /// <summary>
    /// The glow is the ParticleSystem on this object. It plays on entering REVIVING and stops when
    /// FixedUpdate ends the revive.
    /// </summary>
    private ParticleSystem glowParticleSystem;
    private SpriteRenderer[] spriteRenderersOfOutlinedParts;

    // Game state
    [HideInInspector]
    public string causeOfDeath;
    /// <summary>
    /// causeOfDeath above is set by the State setter to slope, corner or waterfall and cleared on
    /// entering IDLE. timesRevived counts only revives outside the tutorial that were not flagged
    /// dontCount.
    /// </summary>
    [HideInInspector]
    public int timesRevived;
    // score keeping
    private int _score;
    private int _numCarrots;
    /// <summary>
    /// Setting the score also rewrites the in-game score text, so ResetPlayer's Score = 0 clears
    /// the display as well.
    /// </summary>
    public int Score
    {
        get
        {
            return _score;
        }

        set
        {
            _score = value;
            UIManager.Instance.inGameUI.scoreText.text = _score.ToString();
        }
    }

    /// <summary>
    /// Reads and writes the carrot count held by PlayerDataManager; nothing is stored in this
    /// class.
    /// </summary>
    public int Carrots
    {
        get
        {
            return PlayerDataManager.Instance.Carrots;
        }

        set
        {
            PlayerDataManager.Instance.Carrots = value;
        }
    }
    private const int SMALL_CARROT_VALUE = 1;
    private const int BIG_CARROT_VALUE = 5;

    /// <summary>
    /// Waited with WaitForSecondsRealtime, so Time.timeScale does not affect it.
    /// </summary>
    private const float PEAK_SKIN_UNLOCK_START_DELAY = 1f;

    private IdleTransition idleTransition;
    /// <summary>
    /// Set when a press starts a squash and cleared on release. After a forced unsquash it stays
    /// set while the button is held, so IDLE waits for a release before another squash can begin.
    /// </summary>
    private bool gotButtonDown;
    private bool didUnsquash;
    /// <summary>
    /// Lets Wiggle play its animation once per squash; cleared on entering IDLE.
    /// </summary>
    private bool playedWiggle;
    /// <summary>
    /// Seconds since the last state change. The State setter resets it and the end of each
    /// FixedUpdate advances it; SMACKING and REVIVING time themselves with it.
    /// </summary>
    private float stateTime;
    private float squashLevel;
    private float jumpSpeed;
    private float fallSpeed;
    private float tumbleSpeed;
    /// <summary>
    /// Time.time when the current charge began, or -1 when there is none. Squash and Jump return
    /// early on a negative value, and Jump sets -1 after launching so one press gives one launch.
    /// </summary>
    private float squashStartTime;
    private float standingStartTime;
    private float tumblingStartTime;

    /// <summary>
    /// Flat platform from the latest flat collision. Landing, snapping, the poor-landing check and
    /// the tip-over all measure against it.
    /// </summary>
    private GameObject lastFlatSegmentLandedOn;
    /// <summary>
    /// Slope from the latest sloped collision, used for snapping, the close-call check, the rebound
    /// direction and the later slide.
    /// </summary>
    private GameObject lastSlopedSegmentLandedOn;
    /// <summary>
    /// Last platform that earned credit. Scoring measures from it and revives return to it; it is
    /// null until the first credited landing, which only records it.
    /// </summary>
    private GameObject lastCreditedSegment;
    /// <summary>
    /// The platform the camera last panned to, so repeat landings on it skip the pan.
    /// </summary>
    private GameObject lastPlatformPannedTo;
    private int numCreditedSegments;
    private int numHops;
    private int numSuperHops;

    public Sprite pelletSprite;
    /// <summary>
    /// Replaced in Awake by a generated hidden child, so an inspector value does not survive.
    /// </summary>
    public TrajectoryRenderer trajectoryRenderer;

    /// <summary>
    /// FixedUpdate evaluates GRAVITY*t²/2 + this*t + start directly rather than letting the
    /// rigidbody move the bunny.
    /// </summary>
    private Vector2 initialHeadStartVelocity;
    /// <summary>
    /// Flight time solved in DoHeadStartJump. Once elapsedHeadStartTime exceeds it, the bunny lands
    /// on the target.
    /// </summary>
    private float totalHeadStartTime;
    private float elapsedHeadStartTime;
    private GameObject headStartTargetPlatform;
    /// <summary>
    /// Bunny position at the last Land. Non-tutorial revives return here and camera pans aim at it.
    /// </summary>
    private Vector3 furthestPositionReached;

    private BoxCollider2D boxCollider;
    private CircleCollider2D circleCollider;
    private Rigidbody2D rigidBody;
    /// <summary>
    /// Hides Component.transform with the component cached in CacheComponents; the public Transform
    /// property returns this cached value.
    /// </summary>
    private new Transform transform;
    private AudioListener audioListener;

    /// <summary>
    /// Writing this field directly skips the entry effects; within this class only the State setter
    /// assigns it.
    /// </summary>
    public BunnyState _state;
    public BunnyState State
    {
        get { return _state; }
        set
        {
            // Reassigning the current state is ignored, so entry effects do not replay and
            // stateTime keeps running.
            if (value == _state)
            {
                return;
            }

            switch (value)
            {
                // Entering IDLE clears the charge, the wiggle flag and the squash pitch, and
                // zeroes velocity, spin and rotation. Every landing, unsquash or revive therefore
                // leaves the bunny still and upright.
                case BunnyState.IDLE:
                    switch (idleTransition)
                    {
                        case IdleTransition.NONE:
                        default:
                            SelectedBunny.Animate("Idle");
                            break;
                        case IdleTransition.UNSQUASH:
                            SelectedBunny.Animate("Unsquash");
                            break;
                        case IdleTransition.LAND:
                            SfxManager.Instance.PlaySfx(SfxManager.SfxAudioId.LAND, 0f);
                            SelectedBunny.Animate("Land");
                            break;
                    }
                    // Consumed here, so a later IDLE entry without a fresh assignment plays the
                    // plain idle animation.
                    idleTransition = IdleTransition.NONE;
                    squashStartTime = -1;
                    fallSpeed = 0f;
                    didUnsquash = false;
                    playedWiggle = false;
                    SfxManager.SetSfxPitch(SfxManager.SfxAudioId.SQUASH, 1f);
                    ResetVelocity();
                    ResetAngularVelocity();
                    ResetRotation();
                    causeOfDeath = string.Empty;
                    break;
                // Revive motion is scripted from stateTime in FixedUpdate, so physics motion and
                // tilt are cleared first.
                case BunnyState.REVIVING:
                    ResetVelocity();
                    ResetAngularVelocity();
                    ResetRotation();
                    SfxManager.PlaySfx(SfxManager.SfxAudioId.REVIVE);
                    glowParticleSystem.Play();
                    break;
                case BunnyState.SQUASHING:
                    SelectedBunny.Animate("Squash");
                    SfxManager.PlaySfx(SfxManager.SfxAudioId.SQUASH, 0f);
                    break;
                case BunnyState.JUMPING:
                    SelectedBunny.Animate("Jump");
                    SfxManager.StopSfx(SfxManager.SfxAudioId.SQUASH);
                    SfxManager.PlayJumpSfx();
                    HapticFeedbackController.Instance.Vibrate(HapticFeedbackController.VibrationStrength.SOFT);
                    break;
                // SnapToSlope sets the pose before entering this state; FixedUpdate starts the
                // slide once 0.33 s have passed.
                case BunnyState.SMACKING:
                    ResetVelocity();
                    ResetAngularVelocity();
                    SfxManager.PlaySfx(SfxManager.SfxAudioId.SMACK);
                    SelectedBunny.Smack();
                    causeOfDeath = "slope";
                    break;
                // Motion is left alone here because TipOverAndSlideCoroutine resets it right after
                // entering.
                case BunnyState.TIPPINGOVER:
                    SelectedBunny.Smack();
                    SfxManager.PlaySfx(SfxManager.SfxAudioId.SMACK);
                    causeOfDeath = "corner";
                    break;
                // Outside the tutorial a tumble ends the game at once. In the tutorial a revive is
                // queued after REVIVE_TIME, and the coroutine field blocks duplicates.
                case BunnyState.TUMBLING:
                    trailRenderer.enabled = false;
                    if (!GameManager.Instance.IsTutorialActive)
                    {
                        EndGame();
                    }
                    else if (reviveAfterDelayCoroutine == null)
                    {
                        reviveAfterDelayCoroutine = ReviveAfterDelay_Coroutine(REVIVE_TIME, dontCount: false);
                        StartCoroutine(reviveAfterDelayCoroutine);
                    }
                    break;
                case BunnyState.HEADSTARTING:
                    SfxManager.PlaySfx(SfxManager.SfxAudioId.HEADSTART);
                    break;
                // Only a controllable bunny ends the game (delayed by DELAY_TO_END_GAME) or queues
                // a 0.67 s tutorial revive. The splash and drown visuals play either way.
                case BunnyState.DROWNING:
                    if (isControllable)
                    {
                        if (!GameManager.Instance.IsTutorialActive)
                        {
                            EndGame(false);
                        }
                        else if (reviveAfterDelayCoroutine == null)
                        {
                            reviveAfterDelayCoroutine = ReviveAfterDelay_Coroutine(0.67f, dontCount: false);
                            StartCoroutine(reviveAfterDelayCoroutine);
                        }
                    }
                    // The splash goes under the terrain container at the bunny's x. Its y is 60
                    // percent of the waterfall collider's half-height above the waterfall's
                    // center, and it sits 15 units further along z.
                    GameObject splash = Instantiate(splashPrefab, WorldManager.Instance.terrainContainer.transform);
                    GameObject waterfall = WorldManager.Instance.LastUsedWaterfall;
                    BoxCollider2D waterfallCollider = waterfall.GetComponent<BoxCollider2D>();
                    Vector3 position = transform.position;
                    position.y = waterfall.transform.position.y + waterfallCollider.bounds.extents.y * 0.6f;
                    position.z += 15f;
                    splash.transform.position = position;
                    SelectedBunny.Drown(true);
                    SfxManager.PlaySfx(SfxManager.SfxAudioId.SPLASH);
                    causeOfDeath = "waterfall";
                    trailRenderer.enabled = false;
                    break;
                default:
                    SelectedBunny.Animate("Idle");
                    break;
            }
            // Stored after the entry effects, so anything those branches call still sees the
            // previous state.
            _state = value;
            stateTime = 0f;
        }
    }

    /// <summary>
    /// True when the bunny's x plus 1 reaches the view's right edge at camera x + orthographicSize
    /// * aspect. With size 10 and aspect 1.5, that edge is 15 units right of the camera.
    /// </summary>
    public bool IsOffscreen
    {
        get
        {
            Camera camera = cameraController.Camera;
            Transform cameraTransform = cameraController.Transform;
            return transform.position.x + 1f >= cameraTransform.position.x + camera.orthographicSize * camera.aspect;
        }
    }

    /// <summary>
    /// Plays the game-over sound, then reports death to GameManager now or, with immediately false,
    /// after DELAY_TO_END_GAME.
    /// </summary>
    private void EndGame(bool immediately = true)
    {
        SfxManager.PlaySfx(SfxManager.SfxAudioId.GAMEOVER);
        if (immediately)
        {
            GameManager.OnDeath();
        }
        else
        {
            StartCoroutine(EndGameCoroutine());
        }
    }

    private IEnumerator EndGameCoroutine()
    {
        yield return new WaitForSeconds(DELAY_TO_END_GAME);
        GameManager.OnDeath();
    }

    /// <summary>
    /// While this is true, terrain collisions and carrot pickups are ignored.
    /// </summary>
    public bool Lost
    {
        get { return State == BunnyState.SMACKING || State == BunnyState.TUMBLING || State == BunnyState.TIPPINGOVER || State == BunnyState.DROWNING; }
    }

    // Accessors
    private GameManager GameManager
    {
        get { return GameManager.Instance; }
    }

    private MusicManager MusicManager
    {
        get { return GameManager.Instance.MusicManager; }
    }

    private SfxManager SfxManager
    {
        get { return GameManager.Instance.SfxManager; }
    }

    public GameObject LastCreditedPlatform
    {
        get { return lastCreditedSegment; }
    }

    public int NumHops
    {
        get { return numHops; }
    }

    public int NumSuperHops
    {
        get { return numSuperHops; }
    }

    public Vector3 FurthestPositionReached
    {
        get { return furthestPositionReached; }
    }

    public Transform Transform
    {
        get { return transform; }
    }

    /// <summary>
    /// Creates the trajectory preview as a hidden child and gives it GRAVITY, the same vector
    /// ApplyCustomGravity adds during JUMPING.
    /// </summary>
    private void Awake()
    {
        instance = this;
        // Must run before the preview is built, because the preview is parented to the cached
        // transform field.
        CacheComponents();

        trajectoryRenderer = CreateTrajectoryRenderer(transform).GetComponent<TrajectoryRenderer>();

        // The preview samples every 0.03 s of simulated flight and shows 6 horizontal units, the
        // same range SetTrajectoryLineOfSight(false) restores.
        trajectoryRenderer.TimeStep = 0.03f;
        trajectoryRenderer.LineOfSight = 6f;
        trajectoryRenderer.LineOfSightConstraint = TrajectoryRenderer.DistanceMeasure.Horizontal;
        trajectoryRenderer.LineOfSightFadeType = TrajectoryRenderer.FadeType.None;
        trajectoryRenderer.Gravity = GRAVITY;
        trajectoryRenderer.Sprite = pelletSprite;
        trajectoryRenderer.Opacity = 1f;
    }

    private void CacheComponents()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        circleCollider = GetComponent<CircleCollider2D>();
        trailRenderer = GetComponent<TrailRenderer>();
        rigidBody = GetComponent<Rigidbody2D>();
        transform = GetComponent<Transform>();
        audioListener = GetComponent<AudioListener>();
        glowParticleSystem = GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// Built at runtime at the parent's local origin and hidden from the hierarchy. PrepareJump and
    /// Jump move it between the bunny and the scene root.
    /// </summary>
    private TrajectoryRenderer CreateTrajectoryRenderer(Transform parentTransform)
    {
        GameObject trajectoryRendererObject = new GameObject();
        trajectoryRendererObject.transform.parent = parentTransform;
        trajectoryRendererObject.transform.localPosition = Vector3.zero;
        trajectoryRendererObject.name = "TrajectoryRenderer";
        trajectoryRendererObject.hideFlags = HideFlags.HideInHierarchy;
        return trajectoryRendererObject.AddComponent<TrajectoryRenderer>();
    }
    /// <summary>
    /// The setter ignores an unchanged value, and IDLE is the enum's default. This therefore runs
    /// the IDLE entry only when the serialized _state holds another state.
    /// </summary>
    private void Start()
    {
        State = BunnyState.IDLE;
    }

    /// <summary>
    /// True widens the preview to 30 horizontal units; false returns it to 6.
    /// </summary>
    public void SetTrajectoryLineOfSight(bool fullTrajectory)
    {
        if (fullTrajectory)
        {
            trajectoryRenderer.LineOfSight = 30f;
        }
        else
        {
            trajectoryRenderer.LineOfSight = 6f;
        }
    }

    private void ResetVelocity() => rigidBody.velocity = Vector2.zero;

    private void ResetAngularVelocity() => rigidBody.angularVelocity = 0;

    private void ResetRotation() => transform.rotation = Quaternion.Euler(Vector3.zero);

    /// <summary>
    /// Restores a fresh run: bunny visuals, IDLE state, start position from GameManager, score and
    /// hop counters, platform memory, trail and revive count.
    /// </summary>
    public void ResetPlayer()
    {
        SelectedBunny.ResetBunny();

        // If the bunny is already IDLE, the setter skips the IDLE entry reset.
        State = BunnyState.IDLE;
        transform.position = GameManager.Instance.playerStartPosition;
        Score = 0;
        numCreditedSegments = 0;
        trajectoryRenderer.Opacity = 1f;
        numHops = 0;
        numSuperHops = 0;
        headStarted = false;

        lastFlatSegmentLandedOn = null;
        lastSlopedSegmentLandedOn = null;
        lastCreditedSegment = null;

        // LateUpdate reassigns collider flags from the state every frame and disables both in
        // IDLE.
        boxCollider.enabled = true;
        circleCollider.enabled = false;
        spriteRenderer.enabled = true;
        SelectedBunny.gameObject.SetActive(true);

        // Old trail points are cleared before re-enabling, so no streak is drawn from the previous
        // position.
        trailRenderer.Clear();
        trailRenderer.enabled = true;

        timesRevived = 0;
    }

    // Update is called once per frame
    private void Update()
    {
        // Only input waits on control; FixedUpdate's physics and state timing still run.
        if (!isControllable)
        {
            return;
        }

        switch (State)
        {
            case BunnyState.IDLE:
                // A held button starts a squash only once, because gotButtonDown stays set until
                // release.
                if (Input.GetButton("Fire1") && !gotButtonDown)
                {
                    gotButtonDown = true;
                    PrepareJump();
                }
                else if (Input.GetButtonUp("Fire1"))
                {
                    gotButtonDown = false;
                }
                
                break;

            // Holding keeps charging through Squash, and the release frame launches with the
            // charge from CalculateSquashTime.
            case BunnyState.SQUASHING:
                if (Input.GetButton("Fire1"))
                {
                    Squash();
                }
                else if (Input.GetButtonUp("Fire1"))
                {
                    Jump();
                    gotButtonDown = false;
                }

                break;
        }
    }

    /// <summary>
    /// Physics-step half of the state machine: custom gravity while airborne or lost, scripted
    /// head-start and revive paths, and transitions timed by stateTime.
    /// </summary>
    public void FixedUpdate()
    {
        switch (State)
        {
            case BunnyState.IDLE:
                // Any tilt while idle is corrected by re-snapping onto the last flat platform and
                // clearing all motion.
                if (transform.rotation.eulerAngles.z != 0)
                {
                    SnapToFlatPlatform(lastFlatSegmentLandedOn);
                    ResetVelocity();
                    ResetRotation();
                    ResetAngularVelocity();
                }
                break;
            case BunnyState.SQUASHING:
                break;
            // JUMPING uses full GRAVITY, while DROWNING and TUMBLING use LOW_GRAVITY. Below y
            // -1000 the velocity and spin end each step at zero, which holds a fallen bunny in
            // place.
            case BunnyState.JUMPING:
                ApplyCustomGravity(false);
                if (transform.position.y < -1000)
                {
                    ApplyCustomGravity(false);
                    rigidBody.velocity = Vector2.zero;
                    rigidBody.angularVelocity = 0;
                }
                break;
            case BunnyState.DROWNING:
                ApplyCustomGravity(true);
                if (transform.position.y < -1000)
                {
                    ApplyCustomGravity(false);
                    rigidBody.velocity = Vector2.zero;
                    rigidBody.angularVelocity = 0;
                }
                break;
            case BunnyState.TUMBLING:
                ApplyCustomGravity(true);
                if (transform.position.y < -1000)
                {
                    ApplyCustomGravity(false);
                    rigidBody.velocity = Vector2.zero;
                    rigidBody.angularVelocity = 0;
                }
                break;
            case BunnyState.SMACKING:
                // SlideDownSlope switches the state to TUMBLING, so this fires only on the first
                // step past the delay.
                if (stateTime >= DELAY_BETWEEN_SNAPPING_AND_SLIDING_BACK)
                {
                    // Once the character has settled on the slope for a certain amount of time,
                    // start scooting down. Do not let player recover their balance
                    // because hoppers are too hard to control.
                    SlideDownSlope(lastSlopedSegmentLandedOn, false);
                }
                break;
            case BunnyState.HEADSTARTING:
                // The flight ignores the rigidbody and sets the transform from the closed-form
                // trajectory on each step.
                elapsedHeadStartTime += Time.fixedDeltaTime;

                if (elapsedHeadStartTime > totalHeadStartTime)
                {
                    // Assigned before Land because Land snaps to lastFlatSegmentLandedOn.
                    lastFlatSegmentLandedOn = headStartTargetPlatform;
                    Land();
                    SnapToFlatPlatform(headStartTargetPlatform);

                    //snap to center of platform so bunny doesnt fly off the edge
                    Vector3 platformPos = transform.position;
                    platformPos.x = headStartTargetPlatform.transform.position.x;
                    transform.position = platformPos;

                    // Ends the camera's head-start mode, reports the landing to WorldManager and
                    // pans with a duration argument of 10.
                    cameraController.EndHeadStartMode();
                    WorldManager.Instance.OnBunnyLandedOnPlatform(headStartTargetPlatform);
                    cameraController.PanToPlatform(headStartTargetPlatform, transform.position, 10, false);
                    // Set directly rather than through CreditSegment, so the flight itself adds no
                    // score or hop.
                    lastCreditedSegment = headStartTargetPlatform;

                    lastPlatformPannedTo = headStartTargetPlatform;
                }
                else
                {
                    // Example with start (0, 0), launch (20, 133) and t = 0.5: x = 10 and y = -240
                    // * 0.25 * 0.5 + 66.5 = 36.5.
                    Vector3 position = GRAVITY * elapsedHeadStartTime * elapsedHeadStartTime * 0.5f
                                     + initialHeadStartVelocity * elapsedHeadStartTime
                                     + headStartInitialPosition;

                    // The sum is built from 2D vectors and so has z = 0, which is why z is
                    // restored here.
                    position.z = INITIAL_POSITION.z;

                    transform.position = position;

                    float currentAngle = transform.rotation.eulerAngles.z;
                    transform.rotation = Quaternion.Euler(new Vector3(0, 0, currentAngle + HEAD_START_ANGULAR_VELOCITY * Time.fixedDeltaTime));
                }
                break;

            case BunnyState.REVIVING:
                // After REVIVE_TIME the bunny regains control, enters IDLE (clearing the tilt),
                // snaps onto the credited platform and the glow stops.
                if (stateTime > REVIVE_TIME)
                {
                    isControllable = true;
                    State = BunnyState.IDLE;
                    SnapToFlatPlatform(lastCreditedSegment);
                    glowParticleSystem.Stop();
                }
                else
                {
                    // t runs from 0 to 1. At t = 0.5 the tilt is 7.5 degrees and the bunny is
                    // halfway down the 15-unit drop.
                    float t = stateTime / REVIVE_TIME;
                    float rotationAngle = (1f - t) * REVIVE_SPAWN_ANGLE;
                    Vector3 position = Vector3.Lerp(reviveSpawnPosition, reviveEndPosition, t);
                    Transform.position = position;
                    Transform.rotation = Quaternion.Euler(0f, 0f, rotationAngle);
                }
                break;
        }
        // Advanced after the switch, so a state entered during this step already shows one
        // fixedDeltaTime on its next step.
        stateTime += Time.fixedDeltaTime;
    }

    /// <summary>
    /// Outside the tutorial, if the bunny is idle or squashing, the camera pans back to the last
    /// credited platform. The trail is re-enabled in every case.
    /// </summary>
    public void OnReviveAnimationEnded()
    {
        if (State == BunnyState.IDLE || State == BunnyState.SQUASHING)
        {
            if (!GameManager.Instance.IsTutorialActive)
            {
                cameraController.PanToPlatform(lastCreditedSegment, furthestPositionReached, 1f, revived: false);
            }
        }

        trailRenderer.enabled = true;
    }

    /// <summary>
    /// Picks colliders after each frame's logic: none while idle, reviving or tipping over, the
    /// circle while tumbling, and the box in the other listed states. DROWNING is not listed and
    /// keeps the last setting.
    /// </summary>
    private void LateUpdate()
    {
        switch (_state)
        {
            case BunnyState.IDLE:
                boxCollider.enabled = false;
                circleCollider.enabled = false;
                break;
            case BunnyState.REVIVING:
                boxCollider.enabled = false;
                circleCollider.enabled = false;
                break;
            case BunnyState.TIPPINGOVER:
                boxCollider.enabled = false;
                circleCollider.enabled = false;
                break;
            case BunnyState.TUMBLING:
                boxCollider.enabled = false;
                circleCollider.enabled = true;
                break;
            case BunnyState.SQUASHING:
                boxCollider.enabled = true;
                circleCollider.enabled = false;
                break;
            case BunnyState.HEADSTARTING:
                boxCollider.enabled = true;
                circleCollider.enabled = false;
                break;
            case BunnyState.SMACKING:
                boxCollider.enabled = true;
                circleCollider.enabled = false;
                break;
            case BunnyState.JUMPING:
                boxCollider.enabled = true;
                circleCollider.enabled = false;
                break;
        }
    }

    /// <summary>
    /// With a 0.02 s step this adds -4.8 to vertical velocity, or -1.2 with low gravity.
    /// </summary>
    private void ApplyCustomGravity(bool low)
    {
        rigidBody.velocity += (low ? LOW_GRAVITY : GRAVITY) * Time.fixedDeltaTime;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("SlopedTerrain") && !Lost)
        {
            HandleCollisionWithSlopedSegment(collision);
        }
        else if (collision.gameObject.CompareTag("FlatTerrain") && !Lost)
        {
            HandleCollisionWithFlatSegment(collision);
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.CompareTag("Carrot") && !Lost)
        {
            CollectCarrot(collider.gameObject);
        }

        // The waterfall check, unlike the carrot check, also runs while lost, so a lost bunny that
        // reaches it still drowns. Tipping over and already drowning are excluded.
        if (collider.gameObject.CompareTag("Waterfall") && State != BunnyState.DROWNING && State != BunnyState.TIPPINGOVER)
        {
            Drowned();
        }
    }

    private void Drowned()
    {
        // Lost is read before State changes, so the camera centers on the bunny only for a first
        // loss outside the tutorial.
        if (!Lost && !GameManager.Instance.IsTutorialActive)
        {
            CameraController.Instance.PanToBunny(CameraBunnyOffset.None, 1f);
        }

        State = BunnyState.DROWNING;
        trajectoryRenderer.Hide();
        trailRenderer.Clear();
        trailRenderer.enabled = false;
    }

    /// <summary>
    /// Delegates the pickup to Carrot.OnCollected and plays the carrot sound; the carrot count is
    /// not changed here.
    /// </summary>
    private void CollectCarrot(GameObject carrot)
    {
        Carrot carrotComponent = carrot.GetComponent<Carrot>();

        carrotComponent.OnCollected();
        SfxManager.PlaySfx(SfxManager.SfxAudioId.CARROT);
    }

    /// <summary>
    /// Decides what a slope contact means: nothing at the peak corner, a rebound or smack while
    /// jumping, or a re-snap to the flat platform while idle.
    /// </summary>
    private void HandleCollisionWithSlopedSegment(Collision2D collision)
    {
        UpdateLastSlopedSegmentLandedOn(collision.gameObject);

        float correctedAngle = Landform.GetCorrectedAngleOfSegment(lastSlopedSegmentLandedOn);
        // A positive corrected angle puts the peak at the upper-left corner; otherwise it is the
        // upper-right.
        Vector3 peakCorner = Landform.GetCornerOfPlatform(lastSlopedSegmentLandedOn, (correctedAngle > 0) ? PlatformCorner.UpperLeft : PlatformCorner.UpperRight);

        // A contact with no points, or one at the peak corner, counts as standing on the peak and
        // changes nothing.
        if (collision.contacts.Length == 0 || MathUtils.ArePointsAlmostEqual(peakCorner, collision.contacts[0].point))
        {
            return; // At peak
        }

        if (State == BunnyState.JUMPING)
        {
            if (IsCloseCallWithSlopedSegment(collision.contacts[0].point))
            {
                HandleCloseCallWithSlopedSegment();
            }
            else
            {
                // A full hit pins the bunny to the slope and enters SMACKING. The camera follows
                // if the bunny is past the view's right edge and otherwise shakes.
                SnapToSlope(collision.contacts[0].point);
                if (IsOffscreen)
                {
                    cameraController.PanToBunny(CameraBunnyOffset.None, 2.5f);
                }
                else
                {
                    cameraController.Shake();
                }
            }
            trajectoryRenderer.Hide();
        }
        else if (State == BunnyState.IDLE)
        {
            // An idle bunny touching a slope is put back onto its flat platform.
            SnapToFlatPlatform(lastFlatSegmentLandedOn);
        }
    }

    /// <summary>
    /// A hit is a close call when it lies within SAFE_ZONE_WIDTH of the slope's upper corner
    /// opposite the peak. With 0.5, a contact 0.4 away rebounds and one 0.6 away smacks.
    /// </summary>
    private bool IsCloseCallWithSlopedSegment(Vector3 collisionPoint)
    {
        // HACK: I apologise for this terrible code, time constraints >.<
        if (GameManager.Instance.IsTutorialActive)
        {
            // In the tutorial, while any landform other than Landforms[2] is in play, only the
            // slope two platforms from that landform's LeftWall counts as a close call, whatever
            // the distance.
            Landform lastTutorialLandform = WorldManager.Instance.Landforms[2];
            GameObject lastTutorialRightSlope = lastTutorialLandform.GetPlatformRelativeToThisPlatform(lastTutorialLandform.LeftWall, 2);
            Landform currentLandform = WorldManager.Instance.CurrentLandformInPlay;

            if (currentLandform != lastTutorialLandform)
            {
                return lastSlopedSegmentLandedOn == lastTutorialRightSlope;
            }
        }


        float correctedAngle = Landform.GetCorrectedAngleOfSegment(lastSlopedSegmentLandedOn);
        // Mirrors the peak choice: UpperRight for a positive angle, UpperLeft otherwise.
        Vector3 nearestCorner = Landform.GetCornerOfPlatform(lastSlopedSegmentLandedOn, (correctedAngle > 0) ? PlatformCorner.UpperRight : PlatformCorner.UpperLeft);
        return Vector3.Distance(nearestCorner, collisionPoint) <= SAFE_ZONE_WIDTH;
    }

    private bool LandedPoorlyOnFlatSegment()
    {
        Vector3 leftCorner = Landform.GetCornerOfPlatform(lastFlatSegmentLandedOn, PlatformCorner.UpperLeft);
        Vector3 rightCorner = Landform.GetCornerOfPlatform(lastFlatSegmentLandedOn, PlatformCorner.UpperRight);

        // With the threshold at 0.5 the margin is zero. For a left corner at x 4, a landing at x
        // 3.9 is poor and one at 4.0 is fine.
        return ((transform.position.x + (BUNNY_FLOAT_THRESHOLD - 0.5f) * BUNNY_BOTTOM_WIDTH) < leftCorner.x) ||
               ((transform.position.x - (BUNNY_FLOAT_THRESHOLD - 0.5f) * BUNNY_BOTTOM_WIDTH) > rightCorner.x);
    }

    /// <summary>
    /// Stops the bunny in place and hands over to the tip-over coroutine. The camera follows an
    /// offscreen bunny; otherwise it goes idle and shakes.
    /// </summary>
    private void HandlePoorLandingOnFlatSegment()
    {
        ResetVelocity();
        ResetAngularVelocity();
        ResetRotation();
        StartCoroutine(TipOverAndSlideCoroutine());

        if (IsOffscreen)
        {
            cameraController.PanToBunny(CameraBunnyOffset.None, 2.5f);
        }
        else
        {
            cameraController.MakeIdle();
            cameraController.Shake();
        }
    }

    /// <summary>
    /// Tips the bunny onto the slope beside the edge it overhangs, waits for the camera and a short
    /// pause, then starts the slide into TUMBLING.
    /// </summary>
    private IEnumerator TipOverAndSlideCoroutine()
    {
        State = BunnyState.TIPPINGOVER;
        ResetAngularVelocity();
        ResetRotation();
        ResetVelocity();

        // Tip over

        int startRotation = 0;
        // A bunny left of the platform's center uses the neighboring platform at -1; otherwise it
        // uses the one at +1.
        bool isTippingBackwards = transform.position.x < lastFlatSegmentLandedOn.transform.position.x;
        GameObject adjacentSlopedSegment = WorldManager.Instance.GetPlatformRelativeToThisPlatform(lastFlatSegmentLandedOn, isTippingBackwards ? -1 : 1);
        float trueEndRotation = Landform.GetCorrectedAngleOfSegment(adjacentSlopedSegment);
        // The visible tilt is capped at 62.5 degrees either way, while trueEndRotation keeps the
        // real angle for the position offset.
        float clampedEndRotation = Mathf.Clamp(Landform.GetCorrectedAngleOfSegment(adjacentSlopedSegment), -62.5f, 62.5f);
        float range = startRotation - clampedEndRotation;

        // Since sin(x + pi/2) = cos x, rotation = cos(20.94395 t) * range/2 + end + range/2. For
        // end 30 and range -30, t = 0 gives 0, and t = 0.15 gives cos of about pi, so rotation
        // reaches 30.
        float sinusoidFactor = 20.94395f;
        float timeElapsed = 0;

        Vector3 upperLeftCorner = Landform.GetCornerOfPlatform(adjacentSlopedSegment, PlatformCorner.UpperLeft);
        Vector3 upperRightCorner = Landform.GetCornerOfPlatform(adjacentSlopedSegment, PlatformCorner.UpperRight);
        // Gradient of the slope's top edge from its two upper corners; its sign is flipped if
        // needed to match the corrected angle.
        float slope = (upperLeftCorner.y - upperRightCorner.y) / (upperLeftCorner.x - upperRightCorner.x);
        if (slope * Landform.GetCorrectedAngleOfSegment(adjacentSlopedSegment) < 0)
        {
            slope *= -1;
        }

        //we want to find where the y-pos of the platform = the y-pos of the corner + sin(angle of slope - 90) * y unit vector
        float abscissaOfParallelProjection = (transform.position.y - upperRightCorner.y) / slope + upperRightCorner.x;//x = (y-y1)/m+x1 from point-slope form;
        // The point-slope x above is where the top line meets the bunny's height. This shift,
        // (0.971 - DEFAULT_PLATFORM_WIDTH / 2) / sin(trueEndRotation), is subtracted from it to
        // place the tipped bunny.
        float parallelDistanceFromProjection = (Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS - Landform.DEFAULT_PLATFORM_WIDTH / 2f) / Mathf.Sin(trueEndRotation * Mathf.Deg2Rad);
        Vector3 pos = transform.position;
        pos.x = abscissaOfParallelProjection - parallelDistanceFromProjection;

        bool isSlidingDownWaterfall = false;
        // A gradient above 63.5 in size is steeper than about 89 degrees. The bunny is then placed
        // by fixed offsets from the upper-left corner for a negative gradient or the upper-right
        // otherwise, and slides at waterfall speed.
        if (Mathf.Abs(slope) > 63.5f)
        {
            pos = slope < 0 ? upperLeftCorner : upperRightCorner;
            float tempxPos = pos.x;
            float xOffset = slope < 0 ? 0.41217f : -0.41217f;
            pos.x = tempxPos + xOffset;
            pos.y += 0.5733269f;
            isSlidingDownWaterfall = true;
        }

        transform.position = pos;

        // Steps once per physics update, about eight steps with a 0.02 s step.
        while (timeElapsed <= TIPPING_OVER_DURATION)
        {
            float currentRotation = Mathf.Sin(sinusoidFactor * timeElapsed + Mathf.PI / 2) * (range / 2.0f) + (clampedEndRotation + range / 2.0f);
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, currentRotation));

            timeElapsed += Time.fixedDeltaTime;

            yield return new WaitForFixedUpdate();
        }

        // Slide down
        while (cameraController.IsInMotion)
        {
            // The slide waits until the camera stops moving, so a pan or shake from the poor
            // landing finishes first.
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForSeconds(DELAY_BETWEEN_TIPPING_OVER_AND_SLIDING_BACK);
        SlideDownSlope(adjacentSlopedSegment, true, isSlidingDownWaterfall);
    }

    /// <summary>
    /// Sets velocity to (-5 * sign(angle), 15), so a positive angle bounces back left at (-5, 15).
    /// The state stays JUMPING, so full custom gravity keeps acting.
    /// </summary>
    private void HandleCloseCallWithSlopedSegment()
    {
        ResetVelocity();
        ResetAngularVelocity();
        ResetRotation();

        float correctedAngle = Landform.GetCorrectedAngleOfSegment(lastSlopedSegmentLandedOn);
        rigidBody.velocity = new Vector2(Mathf.Sign(correctedAngle) * REBOUND_VELOCITY.x, REBOUND_VELOCITY.y);
        SfxManager.PlaySfx(SfxManager.SfxAudioId.BOUNCEBACK);
    }

    /// <summary>
    /// On a jump landing: records the landing speed, then either tips over or lands, credits a new
    /// platform, starts the one-time head start, pans the camera and checks for a peak reward.
    /// </summary>
    private void HandleCollisionWithFlatSegment(Collision2D collision)
    {
        UpdateLastFlatSegmentLandedOn(collision.gameObject);

        if (State == BunnyState.JUMPING)
        {
            // Read before Land, because entering IDLE zeroes velocity.
            landingSpeed = rigidBody.velocity.magnitude;
            SelectedBunny.SetLandingSpeed(landingSpeed);

            if (LandedPoorlyOnFlatSegment())
            {
                HandlePoorLandingOnFlatSegment();
            }
            else
            {
                Land();
                
                // Landing again on the credited platform earns nothing.
                if (lastFlatSegmentLandedOn != lastCreditedSegment)
                {
                    CreditSegment();
                }

                // headStarted limits the head start to once per run; ResetPlayer clears it.
                if (GameManager.Instance.IsHeadStartActivated && headStarted == false)
                {
                    headStarted = true;
                    DoHeadStartJump();
                    Vector3 peakPosition = headStartTargetPlatform.transform.position;
                    peakPosition.y += 0.961f;
                    // DoHeadStartJump must run first, because it sets the target platform and
                    // flight time this call reads.
                    cameraController.BeginHeadStartMode(totalHeadStartTime, headStartTargetPlatform, peakPosition);
                    WorldManager.Instance.LowerSpring();
                }
                else if (lastPlatformPannedTo != lastFlatSegmentLandedOn)
                {
                    // HACK: I apologise for this terrible code, time constraints >.<
                    if (GameManager.Instance.IsTutorialActive)
                    {
                        Landform currentLandform = WorldManager.Instance.CurrentLandformInPlay;

                        if (currentLandform is Cliff)
                        {
                            cameraController.PanToPlatform(lastFlatSegmentLandedOn, transform.position, 1f, followHeight: true);
                        }
                        else if (currentLandform is Hill)
                        {
                            cameraController.PanToTutorialHill();
                        }
                        else if (WorldManager.Instance.CurrentMountainInPlay.Index == 0)
                        {
                            float minimumDistanceToNextLandform = WorldManager.Instance.CurrentMountainInPlay.Elevation + 2f;
                            // Example: elevation 8 gives 10, so a score of 3 sets opacity 0.7 and
                            // a score of 9 gives 0.1, clamped to 0.2.
                            float opacity = Mathf.Clamp((minimumDistanceToNextLandform - Score) / (minimumDistanceToNextLandform), 0.2f, 1);

                            trajectoryRenderer.Opacity = opacity;
                            UIManager.Instance.tutorialUI.SetOpacity(opacity);
                            cameraController.PanToPlatform(lastFlatSegmentLandedOn, transform.position, 1f);
                        }
                        else
                        {
                            // A tutorial landing past the first mountain pans the camera and ends
                            // the tutorial.
                            cameraController.PanToPlatform(lastFlatSegmentLandedOn, transform.position, 1f);
                            GameManager.Instance.OnTutorialEnded();
                        }
                    }
                    else
                    {
                        cameraController.PanToPlatform(lastFlatSegmentLandedOn, transform.position, 1f);
                    }

                    // Recorded on both the tutorial and normal paths, so the next landing here
                    // skips the pan.
                    lastPlatformPannedTo = lastFlatSegmentLandedOn;
                }

                Landform currentLandformInPlay = WorldManager.Instance.CurrentLandformInPlay;

                if (currentLandformInPlay is Mountain)
                {
                    Mountain mountain = currentLandformInPlay as Mountain;

                    // Landing on a mountain's peak platform that still has a skin reward reveals
                    // it, breaks the cage, plays the sound, starts the unlock and shakes the
                    // camera.
                    if (mountain.PeakPlatform == lastFlatSegmentLandedOn && mountain.SkinReward != null)
                    {
                        mountain.SkinReward.gameObject.SetActive(true);
                        mountain.CagedBunny.SetActive(false);
                        SfxManager.Instance.PlaySfx(SfxManager.SfxAudioId.CAGEBREAK);
                        mountain.CageBreak.SetActive(true);
                        StartCoroutine(OnPeakSkinUnlockedCoroutine(mountain.SkinReward));
                        // DOTween shake: 0.33 s, strength 1, vibrato 10, randomness 90, no
                        // snapping, fading out.
                        CameraController.Instance.Transform.DOShakePosition(0.33f, 1f, 10, 90f, false, true);
                    }
                }
            }

            trajectoryRenderer.Hide();
        }
    }


    /// <summary>
    /// With a prior credited platform, adds the score between the two platforms, counts the hop and
    /// any super hop, and notifies WorldManager. The landed platform then becomes the new
    /// reference.
    /// </summary>
    private void CreditSegment()
    {
        // if head start is activated, don't credit the starting platform
        if (GameManager.Instance.IsHeadStartActivated == false || Score != 0)
        {
            // With head start on, the landing at score 0 is not reported; every other landing is.
            WorldManager.Instance.OnBunnyLandedOnPlatform(lastFlatSegmentLandedOn);
        }

        // The first credited landing has nothing to measure from, so it only becomes the
        // reference.
        if (lastCreditedSegment != null)
        {
            // Get score
            int platformScore = WorldManager.Instance.CalculateScore(lastCreditedSegment, lastFlatSegmentLandedOn, out bool isSuperHop);

            Score += platformScore;
            numHops += 1;
            if (isSuperHop)
            {
                numSuperHops += 1;
            }

            WorldManager.Instance.OnNewPlatformCredited(lastFlatSegmentLandedOn);
            numCreditedSegments += 1;
        }

        lastCreditedSegment = lastFlatSegmentLandedOn;
    }

    /// <summary>
    /// Stops all motion and tilts the bunny to the slope angle. It then places the lower-right
    /// corner for a positive angle, or lower-left otherwise, on the snap point, rotating that
    /// corner offset by the same angle before subtracting it.
    /// </summary>
    private void SnapToSlope(Vector3 collisionPoint)
    {
        ResetAngularVelocity();
        ResetRotation();
        ResetVelocity();

        Vector3 snapPoint = CalculateSnapPointToSlope(lastSlopedSegmentLandedOn, collisionPoint);

        float correctedAngle = Landform.GetCorrectedAngleOfSegment(lastSlopedSegmentLandedOn);
        transform.rotation = Quaternion.Euler(0f, 0f, correctedAngle);
        transform.position = snapPoint - MathUtils.RotateVectorIn2D(
            (correctedAngle > 0) ? LOWER_RIGHT_CORNER_POSITION : LOWER_LEFT_CORNER_POSITION,
             correctedAngle * Mathf.Deg2Rad
        );

        // Entered last, so SMACKING's velocity reset applies to the snapped pose.
        State = BunnyState.SMACKING;
    }

    /// <summary>
    /// Hits within BUNNY_BOTTOM_WIDTH of the slope's upper corner opposite the peak are moved one
    /// foot-width along the slope from that corner; farther hits keep the contact point.
    /// </summary>
    private Vector3 CalculateSnapPointToSlope(GameObject slope, Vector3 collisionPoint)
    {
        float correctedAngle = Landform.GetCorrectedAngleOfSegment(slope);
        Vector3 peakCorner = Landform.GetCornerOfPlatform(
            slope,
            correctedAngle > 0 ? PlatformCorner.UpperRight : PlatformCorner.UpperLeft
        );

        float distanceToCorner = Vector2.Distance(peakCorner, collisionPoint);

        Vector3 snapPoint;

        if (distanceToCorner < BUNNY_BOTTOM_WIDTH)
        {
            // Snap to edge
            Vector3 extensionToPlace = new Vector3(BUNNY_BOTTOM_WIDTH, 0f, 0f);
            // For a non-positive angle, the extra 180 degrees reverses the offset so the placement
            // mirrors for slopes facing the other way.
            float tangentOffset = correctedAngle > 0 ? correctedAngle : correctedAngle + 180f; // 180 = Landform mirrored across y-axis
            extensionToPlace = MathUtils.RotateVectorIn2D(extensionToPlace, tangentOffset * Mathf.Deg2Rad);
            snapPoint = peakCorner + extensionToPlace;
        }
        else
        {
            // Snap to collision point
            snapPoint = collisionPoint;
        }

        return snapPoint;
    }

    private void UpdateLastFlatSegmentLandedOn(GameObject flatSegment)
    {
        lastFlatSegmentLandedOn = flatSegment;
    }

    private void UpdateLastSlopedSegmentLandedOn(GameObject slopedSegment)
    {
        lastSlopedSegmentLandedOn = slopedSegment;
    }

    /// <summary>
    /// Sets the center 0.971 above the platform's center and keeps x unless x - 0.75 is at or past
    /// the right edge. For an edge at 10 and x = 11, 10.25 &gt;= 10, so x becomes 9.25 and the
    /// lower-right corner sits on the edge.
    /// </summary>
    public void SnapToFlatPlatform(GameObject flatPlatform)
    {
        Vector3 position = transform.position;
        position.y = flatPlatform.gameObject.transform.position.y + Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS;

        Vector3 rightCorner = Landform.GetCornerOfPlatform(flatPlatform, PlatformCorner.UpperRight);
        if (position.x + LOWER_LEFT_CORNER_POSITION.x >= rightCorner.x)
        {
            position.x = rightCorner.x - LOWER_RIGHT_CORNER_POSITION.x;
        }

        transform.position = position;
    }

    /// <summary>
    /// Records the start time before entering SQUASHING. With trajectories on, the preview is
    /// reattached to the bunny at its current position.
    /// </summary>
    private void PrepareJump()
    {
        squashStartTime = UnityEngine.Time.time;
        State = BunnyState.SQUASHING;
        if (GameManager.Instance.IsTrajectoryActivated)
        {
            trajectoryRenderer.transform.parent = transform;
            trajectoryRenderer.transform.position = transform.position;
            trajectoryRenderer.Hide();
            trajectoryRenderer.Show();
        }
    }

    /// <summary>
    /// Called each frame the button is held. rawSquashTime includes an extra 0.1 s, so even a tap
    /// counts 0.1 s.
    /// </summary>
    private void Squash()
    {
        if (State != BunnyState.SQUASHING)
        {
            return;
        }

        if (squashStartTime < 0)
        {
            return;
        }

        float rawSquashTime = Time.time - squashStartTime + 0.1f;
        // Example with minSquashTime 0.3 and maxSquashTime 1: a 0.5 s hold gives raw 0.6, squash
        // 0.6 and fraction 0.6, while a 0.1 s hold gives raw 0.2, squash 0.3 and fraction 0.2.
        float squashTime = Mathf.Clamp(rawSquashTime, minSquashTime, maxSquashTime);

        float t = Mathf.Clamp(rawSquashTime, 0f, maxSquashTime) / maxSquashTime;
        // The fraction is passed with the 0.85 to 1.15 range, so the squash sound's pitch follows
        // the charge.
        float pitch = VelveZo.Range.Convert(t, 0f, 1f, 0.85f, 1.15f);
        SfxManager.SetSfxPitch(SfxManager.SfxAudioId.SQUASH, pitch);

        // Wiggle if squashed too long
        if (rawSquashTime > maxSquashTime)
        {
            Wiggle();
        }

        // Force unsquash if squashed too long
        if (rawSquashTime > maxSquashTime + UNSQUASH_DELAY)
        {
            Unsquash();
        }
        else if (GameManager.Instance.IsTrajectoryActivated)
        {
            // The preview receives the same product Jump applies, so it shows the launch for the
            // current clamped charge.
            trajectoryRenderer.OnForceUpdate(BASE_JUMP_VELOCITY * squashTime * JUMP_CHARGE_SCALE);
        }
    }

    private void Wiggle()
    {
        if (!playedWiggle)
        {
            playedWiggle = true;
            SelectedBunny.Animate("Wiggle");
        }
    }

    /// <summary>
    /// Acts only while squashing: sets the UNSQUASH transition, returns to IDLE, stops the squash
    /// sound and hides the preview.
    /// </summary>
    public void Unsquash()
    {
        if (State == BunnyState.SQUASHING)
        {
            idleTransition = IdleTransition.UNSQUASH;
            State = BunnyState.IDLE;
            SfxManager.StopSfx(SfxManager.SfxAudioId.SQUASH);
            trajectoryRenderer.Hide();
        }
    }

    /// <summary>
    /// Within maxSquashTime + UNSQUASH_DELAY the time is clamped between the min and max; beyond
    /// that the maximum is used.
    /// </summary>
    private float CalculateSquashTime()
    {
        float squashTime = Time.time - squashStartTime + 0.1f;
        if (squashTime < maxSquashTime + UNSQUASH_DELAY)
        {
            return Mathf.Clamp(squashTime, minSquashTime, maxSquashTime);
        }
        else
        {
            return maxSquashTime;
        }
    }

    /// <summary>
    /// Starts a scripted slide and enters TUMBLING. The base vector points left for a positive
    /// angle and right otherwise, is scaled, and is then rotated by the slope angle.
    /// </summary>
    private void SlideDownSlope(GameObject slope, bool isSlidingDownFromCorner, bool isSlidingDownWaterfall = false)
    {
        float correctedAngle = Landform.GetCorrectedAngleOfSegment(slope);
        Vector3 velocity = new Vector3(-1 * Mathf.Sign(correctedAngle), 0, 0);
        // The conditional groups first, so a waterfall slide uses 15 with no factor. Otherwise the
        // speed is 30, or 30 * 0.67 = 20.1 from a corner.
        velocity *= isSlidingDownWaterfall ? WATERFALL_SLIDE_BACK_SPEED : SLIDE_BACK_SPEED * ((isSlidingDownFromCorner) ? 0.67f : 1);
        velocity = MathUtils.RotateVectorIn2D(velocity, correctedAngle * Mathf.Deg2Rad);
        rigidBody.velocity = velocity;
        State = BunnyState.TUMBLING;
        SfxManager.PlaySfx(SfxManager.SfxAudioId.GAMEOVER);
    }

    /// <summary>
    /// JUMPING's entry stops the squash sound and plays the jump effects before the velocity is set
    /// below.
    /// </summary>
    private void Jump()
    {
        State = BunnyState.JUMPING;
        ResetVelocity();
        ResetAngularVelocity();
        ResetRotation();

        // We only want the bunny to jump once per input.
        // A button press
        // The bunny can't increase it's velocity midair or vice versa
        if (squashStartTime < 0)
        {
            return;
        }

        // Example: a 0.8 s charge within the bounds gives (20, 60) * 0.8 * 1.2 = (19.2, 57.6).
        float squashTime = CalculateSquashTime();
        rigidBody.velocity = BASE_JUMP_VELOCITY * squashTime * JUMP_CHARGE_SCALE;
        // Consumes the charge so no later call can launch with it.
        squashStartTime = -1;
        // Detaching leaves the preview where the jump began instead of following the bunny.
        trajectoryRenderer.transform.parent = null;
    }

    private void Land()
    {
        // Must be set before entering IDLE so the landing animation and sound play; callers set
        // lastFlatSegmentLandedOn first.
        idleTransition = IdleTransition.LAND;
        State = BunnyState.IDLE;
        SnapToFlatPlatform(lastFlatSegmentLandedOn);
        // Taken after the snap, so revives and pans return to a resting position.
        furthestPositionReached = transform.position;
        // Stopping before playing restarts both bursts even if earlier ones are still running.
        rightParticleSystem.Stop();
        leftParticleSystem.Stop();
        rightParticleSystem.Play();
        leftParticleSystem.Play();
    }

    /// <summary>
    /// Solves y = y0 + v t + GRAVITY.y t²/2 for a launch that reaches the raised target in
    /// INITIAL_JUMP_DURATION: vx = dx / 0.25 and vy = (dy + 7.5) / 0.25. A target 10 right and 5 up
    /// gives (40, 50).
    /// </summary>
    public void DoInitialJump()
    {
        GameObject targetPlatform = WorldManager.Instance.InitialJumpTargetPlatform;

        Vector3 currentPosition = transform.position;
        Vector3 targetPosition = targetPlatform.transform.position;
        targetPosition.y += 0.961f;

        Vector3 newInitialVelocity;
        newInitialVelocity = new Vector3();
        newInitialVelocity.x = (targetPosition.x - currentPosition.x) / INITIAL_JUMP_DURATION;
        newInitialVelocity.y = (targetPosition.y - currentPosition.y - GRAVITY.y * INITIAL_JUMP_DURATION * INITIAL_JUMP_DURATION * 0.5f) / INITIAL_JUMP_DURATION;

        rigidBody.velocity = newInitialVelocity;

        // JUMPING's entry does not touch velocity, so the launch stands.
        State = BunnyState.JUMPING;
    }

    /// <summary>
    /// Plans the head-start flight to the current landform's peak for an odd checkpoint, or its
    /// starting platform for an even one. It picks a vertical speed, then solves the flight time
    /// and horizontal speed.
    /// </summary>
    private void DoHeadStartJump()
    {
        bool goToPeak = PlayerDataManager.Instance.Checkpoint % 2 != 0;
        headStartTargetPlatform = goToPeak ? WorldManager.Instance.CurrentLandformInPlay.PeakPlatform : WorldManager.Instance.CurrentLandformInPlay.StartingPlatform;
        headStartInitialPosition = transform.position;

        Vector3 targetPosition = headStartTargetPlatform.transform.position;
        targetPosition.y += 0.961f;

        int checkpointsPastBeginning = Mathf.FloorToInt(PlayerDataManager.Instance.Checkpoint / 2.0f);
        // Checkpoint 3 aims at the peak: 133 + 40 * 0 = 133. Checkpoint 4 aims at the start: 133 +
        // 40 * 1 * 0.5 = 153.
        float verticalSpeed = HEAD_START_BASE_VERTICAL_SPEED + (HEAD_START_VERTICAL_SPEED_INCREMENT * (checkpointsPastBeginning - 1)) * (goToPeak ? 1f : 0.5f);
        // Speed needed just to reach the target's height, sqrt(|2 * GRAVITY.y * dy|), plus 10. A
        // target 20 above needs sqrt(9600) + 10, about 108, which keeps the root below real for
        // higher targets.
        float minimumVerticalSpeedToPeak = Mathf.Pow(Mathf.Abs(2 * GRAVITY.y * (headStartInitialPosition.y - targetPosition.y)), 0.5f) + 10;

        if (verticalSpeed < minimumVerticalSpeedToPeak)
        {
            verticalSpeed = minimumVerticalSpeedToPeak;
        }

        // Takes the later, descending root of the height equation. For a target 20 above and speed
        // 133, sqrt(17689 - 9600) is about 89.9, so the time is (-133 - 89.9) / -240, about 0.93
        // s.
        float time = (-verticalSpeed - Mathf.Pow(verticalSpeed * verticalSpeed - 2 * (headStartInitialPosition.y - targetPosition.y) * GRAVITY.y, 0.5f)) / GRAVITY.y;

        // Horizontal speed covers the x distance in that same time.
        float horizontalSpeed = (targetPosition.x - headStartInitialPosition.x) / time;

        initialHeadStartVelocity = new Vector2(horizontalSpeed, verticalSpeed);

        totalHeadStartTime = time;
        elapsedHeadStartTime = 0;
        State = BunnyState.HEADSTARTING;
    }

    /// <summary>
    /// Freezes input and hides the UI, then after the realtime delay unlocks the skin and plays its
    /// sound.
    /// </summary>
    private IEnumerator OnPeakSkinUnlockedCoroutine(PeakSkin peakSkin)
    {
        isControllable = false;
        UIManager.Instance.HideAllUI(false);
        yield return new WaitForSecondsRealtime(PEAK_SKIN_UNLOCK_START_DELAY);
        peakSkin.OnUnlocked();
        SfxManager.Instance.PlaySfx(SfxManager.SfxAudioId.BUNNYUNLOCKED);
    }

    /// <summary>
    /// Does nothing until a platform has been credited. Otherwise enters REVIVING, sets the drop
    /// from 15 units above the end point, resets the bunny, starts the revive animation, pans the
    /// camera, notifies WorldManager and counts the revive when allowed.
    /// </summary>
    public void Revive(bool dontCount = false)
    {
        if (lastCreditedSegment != null)
        {
            State = BunnyState.REVIVING;

            if (GameManager.Instance.IsTutorialActive)
            {
                // The tutorial revives onto the credited platform raised by 0.961; normal play
                // uses the last landing position.
                reviveEndPosition = lastCreditedSegment.transform.position;
                reviveEndPosition.y += 0.961f;
                reviveSpawnPosition = reviveEndPosition + REVIVE_SPAWN_OFFSET;
            }
            else
            {
                reviveEndPosition = furthestPositionReached;
                reviveSpawnPosition = reviveEndPosition + REVIVE_SPAWN_OFFSET;
            }

            SelectedBunny.ResetBunny();
            RevivingAngels.instance.ReviveBunny();

            // Outside the tutorial the pan lasts REVIVE_TIME, matching the descent, and is
            // recorded so the next landing there skips the pan.
            if (!GameManager.Instance.IsTutorialActive)
            {
                cameraController.PanToPlatform(lastCreditedSegment, furthestPositionReached, REVIVE_TIME, revived: true);
                lastPlatformPannedTo = lastCreditedSegment;
            }
            // HACK: I apologise for this terrible code, time constraints >.<
            else if (WorldManager.Instance.CurrentLandformInPlay is Cliff)
            {
                cameraController.PanToTutorialCliff();
            }
            else if (WorldManager.Instance.CurrentLandformInPlay is Hill)
            {
                cameraController.PanToTutorialHill();
            }
            else
            {
                cameraController.PanToPlatform(lastCreditedSegment, furthestPositionReached, REVIVE_TIME, revived: true);
                lastPlatformPannedTo = lastCreditedSegment;
            }

            WorldManager.Instance.OnBunnyRevived(lastCreditedSegment);

            // Tutorial revives and calls with dontCount true are not counted.
            if (!GameManager.Instance.IsTutorialActive && !dontCount)
            {
                timesRevived += 1;
            }
        }
    }

    /// <summary>
    /// Passes dontCount true and bypasses the coroutine field, so a pending automatic revive does
    /// not block it.
    /// </summary>
    public void ReviveAfterDelay(float delay)
    {
        StartCoroutine(ReviveAfterDelay_Coroutine(delay, true));
    }

    private IEnumerator ReviveAfterDelay_Coroutine(float delay, bool dontCount = false)
    {
        yield return new WaitForSeconds(delay);
        Revive(dontCount);

        // Cleared after Revive so a later loss can queue a new automatic revive.
        reviveAfterDelayCoroutine = null;
    }

    /// <summary>
    /// Makes the peak the new spawn point: raised by 0.981 with the stored z, saved as
    /// INITIAL_POSITION and as GameManager's start position for ResetPlayer, and the bunny moved
    /// there.
    /// </summary>
    public void ReInitializeAtPeak(Vector3 peakPosition)
    {
        Vector3 position = peakPosition;
        position.y += 0.981f;
        position.z = INITIAL_POSITION.z;
        INITIAL_POSITION = position;
        GameManager.Instance.playerStartPosition = INITIAL_POSITION;
        transform.position = INITIAL_POSITION;
    }
}
