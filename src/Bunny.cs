/*
 * Drives an animal character's body and outline animators together, resetting every known trigger
 * before setting a new one. Each frame and again before rendering, it writes the world scale of
 * every outline sprite into that sprite's material, using a renderer map built in Awake. It can
 * swap the body and outline for the smack object, push the character back on z to show it sunk,
 * and mute its jump audio. It also exposes its theme's props and frequencies for scenery code,
 * plus ownership and a localized name looked up on each read.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bunny : MonoBehaviour
{
    #region Private Properties

    [Header("References")]
    public Sprite sprite;
    public Animator bunny;
    public Animator outline;
    public GameObject smack;

    [Header("Audio")]
    public BunnyAudio jumpAudio;

    [Header("Properties")]
    [SerializeField]
    private LocalizableElementId bunnyNameId;
    public BunniesManager.BunnyId bunnyId;

    /// <summary>
    /// No code in this class assigns this private field, so it keeps the float default of 0, and
    /// undrowning puts z back to 0.
    /// </summary>
    private float Z_NORMAL;
    private float Z_DROWNED = 10f;

    [Header("Environment")]
    [SerializeField]
    private ThemeId themeId;
    [SerializeField]
    private Sprite foregroundProp;
    [SerializeField]
    private Sprite nearBackgroundProp;
    [SerializeField]
    private Sprite farBackgroundProp;
    [SerializeField]
    private bool canPropsBeFlipped;
    [SerializeField, Range(0f, 1f)]
    private float nearBackgroundPropFrequency;
    [SerializeField, Range(0f, 1f)]
    private float farBackgroundPropFrequency;
    /// <summary>
    /// Each outline child SpriteRenderer, keyed by its transform. It is built in Awake and read
    /// every frame when scaling.
    /// </summary>
    private Dictionary<Transform, SpriteRenderer> outlineElements;
    private Vector3 drownedPosition = new Vector3();



    #endregion

    #region Public Accessors

    public ThemeId ThemeId
    {
        get { return themeId; }
    }

    public Sprite ForegroundProp
    {
        get { return foregroundProp; }
    }

    public Sprite NearBackgroundProp
    {
        get { return nearBackgroundProp; }
    }

    public Sprite FarBackgroundProp
    {
        get { return farBackgroundProp; }
    }

    public bool CanPropsBeFlipped
    {
        get { return canPropsBeFlipped; }
    }

    public float NearBackgroundPropFrequency
    {
        get { return nearBackgroundPropFrequency; }
    }

    public float FarBackgroundPropFrequency
    {
        get { return farBackgroundPropFrequency; }
    }

    public bool IsOwned
    {
        // Not cached. Each read asks PlayerDataManager, so it reflects ownership at the moment of
        // the call.
        get { return PlayerDataManager.Instance.GetBunnyOwnership(bunnyId); }
    }

    public string BunnyName
    {
        get { return LocalizationDictionary.Instance.GetLocalizedElement(bunnyNameId); }
    }
    #endregion

    #region Unity Methods

    private void Awake()
    {
         FindOutlineElements();
    }

    private void Update()
    {
        ScaleOutlineElements();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Launches an animation for this bunny.
    /// </summary>
    /// <param name="animationTrigger">Animation's trigger name. Available triggers: Idle, Squash, Wiggle, Unsquash, Jump, Land.</param>
    public void Animate(string animationTrigger)
    {
        // Clears any trigger left unconsumed from an earlier call, so it cannot fire a second
        // transition after the new one.
        ResetTriggers();
        bunny.SetTrigger(animationTrigger);

        // The outline animator is optional here, so only the body needs to be assigned.
        if (outline != null)
            outline.SetTrigger(animationTrigger);
    }

    /// <summary>
    /// Sets the Bunny LandingSpeed animator parameter.
    /// </summary>
    public void SetLandingSpeed(float landingSpeed)
    {
        bunny.SetFloat("LandingSpeed", landingSpeed);

        if (outline != null)
            outline.SetFloat("LandingSpeed", landingSpeed);
    }

    /// <summary>
    /// Activates game object.
    /// </summary>
    public void Enable()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Deactivates game object.
    /// </summary>
    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Activate bunny and deactivate smack.
    /// </summary>
    public void ResetBunny()
    {
        //Activate bunny and deactivate smack.
        bunny.gameObject.SetActive(true);
        outline.gameObject.SetActive(true);
        smack.gameObject.SetActive(false);
        // Also lifts the bunny back to normal z, so a reset undoes both the smack and the sunk
        // state.
        Drown(false);
    }

    /// <summary>
    /// Deactivate bunny and activate smack.
    /// </summary>
    public void Smack()
    {
        //Deactivate bunny and activate smack.
        bunny.gameObject.SetActive(false);
        outline.gameObject.SetActive(false);
        smack.gameObject.SetActive(true);
    }

    /// <summary>
    /// Set Bunny's Z position to normal or drowned (Z=10)
    /// </summary>
    public void Drown(bool isDrowned = true)
    {
        // Only z changes. For example, a local position of (2, 3, 0) becomes (2, 3, 10) when
        // drowned and (2, 3, 0) again when not.
        drownedPosition.Set(transform.localPosition.x, transform.localPosition.y, isDrowned ? Z_DROWNED : Z_NORMAL);
        transform.localPosition = drownedPosition;
    }

    /// <summary>
    /// Mute this bunny's sounds.
    /// </summary>
    public void Mute()
    {
        if (jumpAudio != null)
        {
            jumpAudio.Mute();
        }
    }

    /// <summary>
    /// Unmute this bunny's sounds.
    /// </summary>
    public void UnMute()
    {
        if (jumpAudio != null)
        {
            jumpAudio.UnMute();
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Clears and refills the map instead of replacing it, so it can be called again after the
    /// outline's children change. It throws if outline is unassigned.
    /// </summary>
    public void FindOutlineElements()
    {
        if (outlineElements == null)
        {
            outlineElements = new Dictionary<Transform, SpriteRenderer>();
        }
        else
        {
            outlineElements.Clear();
        }
        foreach (SpriteRenderer item in outline.GetComponentsInChildren<SpriteRenderer>())
        {
            // Unity allows one SpriteRenderer per GameObject, so transform keys cannot repeat
            // here.
            outlineElements.Add(item.transform, item);
        }
    }

    private void ScaleOutlineElements()
    {
        // Builds the map on demand if scaling runs before Awake has done so.
        if (outlineElements == null)
        {
            FindOutlineElements();
        }

        foreach (KeyValuePair<Transform, SpriteRenderer> item in outlineElements)
        {
            Transform itemTransform = item.Key;
            SpriteRenderer itemRenderer = item.Value;
            // Using material rather than sharedMaterial gives each renderer its own instance, so
            // these values do not leak to other objects using the same material. lossyScale is the
            // world scale, so parent and animator scaling are included.
            itemRenderer.material.SetFloat("horizontalScale", itemTransform.lossyScale.x);
            itemRenderer.material.SetFloat("verticalScale", itemTransform.lossyScale.y);
        }
    }

    /// <summary>
    /// Animation is evaluated after Update, so scaling again just before rendering picks up that
    /// frame's animated scale instead of the previous one.
    /// </summary>
    private void OnWillRenderObject()
    {
        ScaleOutlineElements();
    }

    /// <summary>
    /// Reset all animator triggers to avoid issues with animator's events.
    /// </summary>
    private void ResetTriggers()
    {
        // Lists every trigger Animate is documented to accept. A new trigger name must be added
        // here for both animators, or it can linger.
        bunny.ResetTrigger("Idle");
        bunny.ResetTrigger("Squash");
        bunny.ResetTrigger("Wiggle");
        bunny.ResetTrigger("Unsquash");
        bunny.ResetTrigger("Jump");
        bunny.ResetTrigger("Land");

        if (outline != null)
        {
            outline.ResetTrigger("Idle");
            outline.ResetTrigger("Squash");
            outline.ResetTrigger("Wiggle");
            outline.ResetTrigger("Unsquash");
            outline.ResetTrigger("Jump");
            outline.ResetTrigger("Land");
        }
    }
    #endregion
}
