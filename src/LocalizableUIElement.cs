using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Localizable UI Element class.
/// </summary>
public class LocalizableUIElement : MonoBehaviour
{
    /// <summary> The SerialzeField localziable ID that we wish to read in this object. Made for debugging and checking if GameObject has a valid ID. </summary>
    [SerializeField]
    private LocalizableElementId localizableElementId;

    /// <summary> The SerializeField localizable type of our UI element.</summary>
    [SerializeField]
    private LocalizableElementType localizableElementType;

    /// <summary> Bool to check if this element is a special instance, as in, there's multiple objects which share ids,
    /// so if this is true, we need to use Find(name) instead of Find(name) || Find(Clone) as the naming convention.</summary>
    [SerializeField]
    private bool isSpecialCase;

    /// <summary>
    /// Gets the localizableElement ID of this object.
    /// </summary>
    public LocalizableElementId LocalizableElementId
    {
        get
        {
            return localizableElementId;
        }
    }

    /// <summary>
    /// Gets the localizableElementType of this object.
    /// </summary>
    public LocalizableElementType LocalizableElementType
    {
        get
        {
            return localizableElementType;
        }
    }

    /// <summary>
    /// Gets whether or not this object is a special sceenario object that uses Find() instead of Find() || Find(Clone) to get the game object
    /// </summary>
    public bool IsSpecialCase
    {
        get
        {
            return isSpecialCase;
        }
    }

    /// <summary>
    /// On start alert our singleton that this element is valid.
    /// </summary>
    // Use this for initialization
    void Start()
    {
        LocalizationManager.Instance.NotifyOfLocalizableUIElement(this);
    }
}
