/*
 * Applies localized text or sprites from LocalizationDictionary to UI elements. Elements register
 * through NotifyOfLocalizableUIElement, wait in a growing array, and are localized in the next
 * Update, which then empties the queue. LocalizeElement can also be called directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationManager : MonoBehaviour {
    private LocalizableUIElement[] localizableElementBuffer;
    private int numElementsInBuffer;

    private static LocalizationManager _instance;

    /// <summary>
    /// Resolves lazily by finding an active GameObject named exactly LocalizationManager; if that
    /// object is renamed, this stays null until Awake sets it.
    /// </summary>
    public static LocalizationManager Instance
    {
        get {
            if (_instance == null) {
                var manager = GameObject.Find(typeof(LocalizationManager).Name);
                if (manager != null) {
                    _instance = manager.GetComponent<LocalizationManager>();
                }
            }
            return _instance;
        }

        private set { _instance = value; }
    }

    void Awake() {
        // only instantiate once
        if (Instance == null) {
            Instance = this;
        } else if (Instance != this) {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);

        // Starts with 100 slots; NotifyOfLocalizableUIElement doubles the size when full, going
        // 100, 200, 400.
        localizableElementBuffer = new LocalizableUIElement[100];
    }
	
    public void NotifyOfLocalizableUIElement(LocalizableUIElement localizableUIElement) {
        if (numElementsInBuffer == localizableElementBuffer.Length) {
            System.Array.Resize(ref localizableElementBuffer, numElementsInBuffer * 2);
        }
        localizableElementBuffer[numElementsInBuffer] = localizableUIElement;
        ++numElementsInBuffer;
    }

    /// <summary>
    /// Registered elements are localized here, in this manager's Update, and not at the moment they
    /// register.
    /// </summary>
    void Update() {
        if (numElementsInBuffer > 0) {
            for (int i = 0; i < numElementsInBuffer; ++i) {
                LocalizeElement(localizableElementBuffer[i]);
                // Clearing each slot drops the reference to an element that may be destroyed
                // later.
                localizableElementBuffer[i] = null;
            }
            numElementsInBuffer = 0;
        }
    }

    /// <summary>
    /// Does nothing for a null element or an empty lookup result, so missing keys keep the
    /// element's existing content. Image entries are loaded as Resources sprite paths. For
    /// special-case elements the values are looked up but never assigned.
    /// </summary>
    public void LocalizeElement(LocalizableUIElement localizableUIElement) {
        if (localizableUIElement == null)
        {
            return;
        }

        // do a check so we do not have an empty string return
        if (string.IsNullOrEmpty(LocalizationDictionary.Instance.GetLocalizedElement(localizableUIElement.LocalizableElementId)))
        {
            return;
        }

        // define these variables to sort out which branch was taken
        Text text = null;
        string textString = null;
        Image image = null;
        Sprite imageSprite = null;

        if (localizableUIElement.LocalizableElementType == LocalizableElementType.Text)
        {
            text = localizableUIElement.GetComponent<Text>();
            textString = LocalizationDictionary.Instance.GetLocalizedElement(localizableUIElement.LocalizableElementId);
        }
        else if (localizableUIElement.LocalizableElementType == LocalizableElementType.Image)
        {
            image = localizableUIElement.GetComponent<Image>();
            imageSprite = Resources.Load<Sprite>(LocalizationDictionary.Instance.GetLocalizedElement(localizableUIElement.LocalizableElementId));
        }

        if (!localizableUIElement.IsSpecialCase)
        {
            if (localizableUIElement.LocalizableElementType == LocalizableElementType.Text)
            {
                if (text != null && textString != null) {
                    text.text = textString;
                }
            }
            else if (localizableUIElement.LocalizableElementType == LocalizableElementType.Image && image != null && imageSprite != null)
            {
                image.sprite = imageSprite;
            }
        }
    }
}
