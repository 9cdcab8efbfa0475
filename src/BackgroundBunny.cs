/*
 * Drives a decorative bunny that hops along a fixed chain of jump targets on a background
 * mountain, then moves on to the next mountain. A small state machine in FixedUpdate cycles from
 * Idle to Squashing to Jumping and back to Idle. In each state, stateTime counts up from zero and
 * stateToggleTime marks when the state ends. Initialize must run before RandomizePosition or any
 * physics step, because every position is built from the mountain transform plus a target's local
 * position. Reaching the last target raises a flag that LateUpdate handles by reparenting to the
 * next mountain from BackgroundMountainsManager and snapping to its first target.
 */
using UnityEngine;

public class BackgroundBunny : MonoBehaviour
{
    /// <summary>
    /// Height above a jump target at which the bunny stands at full scale; while squashing, this
    /// offset shrinks in proportion to the height.
    /// </summary>
    private const float VERTICAL_OFFSET_FROM_JUMP_TARGET = 0.036123f;
    private const float MIN_IDLE_TIME = 1f;
    private const float MAX_IDLE_TIME = 3f;
    private const float SQUASH_TIME = 2f;
    /// <summary>
    /// Captured from the prefab's scale in Awake; both squash lerps run between its y and
    /// SQUASH_END_SCALE.
    /// </summary>
    private Vector3 SQUASH_START_SCALE;
    private const float SQUASH_END_SCALE = 0.33f;
    /// <summary>
    /// Scales the player's gravity down for the background hop, both in the flight-time formula and
    /// in the per-step velocity update.
    /// </summary>
    private const float GRAVITY_SCALE = 0.001f;

    private enum BackgroundBunnyState
    {
        Idle,
        Jumping,
        Squashing
    }

    /// <summary>
    /// Hides Component.transform with a reference cached in Awake.
    /// </summary>
    private new Transform transform;
    private int mountainIndex;
    private Transform mountainTransform;
    private int currentJumpTargetIndex;
    private Transform[] jumpTargetTransforms;

    private BackgroundBunnyState state;
    private float stateTime;
    private float stateToggleTime;
    private Vector3 velocity;

    private bool switchMountains;

    private void Awake()
    {
        transform = GetComponent<Transform>();
        SQUASH_START_SCALE = transform.localScale;
    }

    public void Initialize(int mountainIndex, Transform mountainTransform, Transform[] jumpTargetTransforms)
    {
        this.mountainIndex = mountainIndex;
        this.mountainTransform = mountainTransform;
        this.jumpTargetTransforms = jumpTargetTransforms;

        transform.parent = this.mountainTransform;
        SetState(BackgroundBunnyState.Idle);
    }

    /// <summary>
    /// Only stateTime is reset; for Jumping the stateToggleTime stored by Jump is kept, so Jump
    /// must compute the flight time before calling this.
    /// </summary>
    private void SetState(BackgroundBunnyState state)
    {
        this.state = state;
        stateTime = 0f;
        if (state == BackgroundBunnyState.Idle)
        {
            stateToggleTime = Random.Range(MIN_IDLE_TIME, MAX_IDLE_TIME);
        } else if (state == BackgroundBunnyState.Squashing)
        {
            stateToggleTime = SQUASH_TIME;
        }
    }

    public void RandomizePosition()
    {
        // The integer Random.Range excludes its upper bound, so the index falls in 0..Length-2 and
        // at least one target always lies ahead for Jump to move to.
        currentJumpTargetIndex = Random.Range(0, jumpTargetTransforms.Length - 1);
        SnapPositionToJumpTarget();
    }

    private void SnapPositionToJumpTarget()
    {
        Transform target = jumpTargetTransforms[currentJumpTargetIndex];
        Vector3 newPosition = mountainTransform.position + target.localPosition;
        newPosition.y += VERTICAL_OFFSET_FROM_JUMP_TARGET;
        transform.position = newPosition;
    }

    private void Squash()
    {
        SetState(BackgroundBunnyState.Squashing);
    }
    
    private void Jump()
    {
        // Targets are visited in array order, one index per hop.
        currentJumpTargetIndex++;
        Vector3 startPos = transform.position;
        Vector3 endPos = mountainTransform.position + jumpTargetTransforms[currentJumpTargetIndex].localPosition;
        endPos.y += VERTICAL_OFFSET_FROM_JUMP_TARGET;


        // The launch direction copies the slope of the player's base jump velocity; only the speed
        // along it is solved for.
        float launchSlope = PlayerController.instance.BASE_JUMP_VELOCITY.y / PlayerController.instance.BASE_JUMP_VELOCITY.x;

        // Solves y_end = y0 + s*dx + g*t^2/2 for the flight time t, with s the launch slope, g the
        // scaled gravity, vy = s*vx and dx = vx*t. Example: s = 1, dx = 2, dy = 0 and g = -0.04
        // give t^2 = 2*(0-2)/(-0.04) = 100, so t = 10 and vx = vy = 0.2.
        float t2 = 2 * (endPos.y - launchSlope * (endPos.x - startPos.x) - startPos.y);
        t2 /= (PlayerController.instance.GRAVITY.y * GRAVITY_SCALE);
        t2 = Mathf.Sqrt(t2);

        stateToggleTime = t2;

        float vx = (endPos.x - startPos.x)/t2;

        velocity = new Vector3(vx, vx * launchSlope, 0);
        

        SetState(BackgroundBunnyState.Jumping);
    }

    private void FixedUpdate()
    {
        switch (state)
        {
            case BackgroundBunnyState.Idle:
                if (stateTime >= stateToggleTime)
                {
                    Squash();
                }

                break;
            case BackgroundBunnyState.Squashing:
                if (stateTime >= stateToggleTime)
                {
                    Jump();
                }
                else
                {
                    // Height shrinks linearly from full to SQUASH_END_SCALE over SQUASH_TIME. The
                    // offset above the target shrinks by the same ratio, so the bunny crouches in
                    // place.
                    transform.localScale = new Vector3(SQUASH_START_SCALE.x,
                        (Mathf.Lerp(SQUASH_START_SCALE.y, SQUASH_END_SCALE, stateTime / SQUASH_TIME)),
                        SQUASH_START_SCALE.z);
                    Vector3 pos = mountainTransform.position + jumpTargetTransforms[currentJumpTargetIndex].localPosition;
                    pos.y += VERTICAL_OFFSET_FROM_JUMP_TARGET * (transform.localScale.y/SQUASH_START_SCALE.y);
                    transform.position = pos;
                }

                break;
            case BackgroundBunnyState.Jumping:
                if (stateTime >= stateToggleTime)
                {
                    // Snapping to the exact target removes drift left by the step-wise flight
                    // integration.
                    SnapPositionToJumpTarget();
                    SetState(BackgroundBunnyState.Idle);
                    if (currentJumpTargetIndex == jumpTargetTransforms.Length-1)
                    {
                        // The mountain change is deferred to LateUpdate through this flag.
                        switchMountains = true;
                    }
                }
                else
                {
                    // Euler step: move by the current velocity, then apply scaled gravity for the
                    // next step.
                    transform.Translate(velocity * Time.fixedDeltaTime);
                    velocity.y += PlayerController.instance.GRAVITY.y * GRAVITY_SCALE * Time.fixedDeltaTime;
                    // During the first SQUASH_TIME seconds of flight, the squash is undone by
                    // running the same lerp backwards.
                    if (stateTime < SQUASH_TIME)
                    {
                        transform.localScale = new Vector3(SQUASH_START_SCALE.x,
                            (Mathf.Lerp(SQUASH_START_SCALE.y, SQUASH_END_SCALE, 1 - (stateTime / SQUASH_TIME) ) ),
                            SQUASH_START_SCALE.z);
                    }

                }

                break;
        }

        // Incremented after the switch, so a state entered during this step sees stateTime 0 on
        // its first step.
        stateTime += Time.fixedDeltaTime;
    }
    
    private void LateUpdate()
    {
        if (switchMountains)
        {
            // Returns the following mountain and writes its index back into mountainIndex; the
            // bunny restarts at target 0 there.
            mountainTransform = BackgroundMountainsManager.Instance.GetNextMountainTransform(mountainIndex, out mountainIndex);
            currentJumpTargetIndex = 0;
            transform.parent = mountainTransform;
            SnapPositionToJumpTarget();
            switchMountains = false;
        }
    }
}
