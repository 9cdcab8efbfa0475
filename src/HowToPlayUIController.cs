/*
 * Runs a two-picture tutorial panel whose transitions are played through Animator triggers. Show
 * makes this the UIManager's active UI, resets to the first picture and plays the Show animation.
 * Next and Previous swap the pictures and fire matching triggers. OK or Back hides the panel and
 * calls GameManager.Instance.Play(false). Each transition clears all pending triggers first, so
 * only the newest one fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class HowToPlayUIController : MonoBehaviour, IUIController
{
    /// <summary>
    /// Set in Awake, so if several instances exist, the last one to wake up is the one stored here.
    /// </summary>
    public static HowToPlayUIController Instance;

    [Header("References")]
    public Animator animator;
    public RectTransform nextButton;
    public RectTransform okButton;
    public RectTransform inputBlocker;
    public GameObject imageOne;
    public GameObject imageTwo;

    [HideInInspector]
    public string Name => gameObject.name;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Localize();
    }

    void Localize()
    {
    }

    public void Show()
    {
        UIManager.Instance.ActiveUI = this;
        // The object must be active before ResetTriggers runs, because ResetTriggers does nothing
        // while the object is inactive.
        gameObject.SetActive(true);

        imageOne.SetActive(true);
        imageTwo.SetActive(false);

        nextButton.gameObject.SetActive(true);
        okButton.gameObject.SetActive(false);

        ResetTriggers();
        animator.SetTrigger("Show");
    }

    public void Hide(bool immediately = false)
    {
        // The check compares game object names, so the active UI is cleared only when its name
        // matches this one.
        if (UIManager.Instance.ActiveUI != null && UIManager.Instance.ActiveUI.Name == Name)
        {
            UIManager.Instance.ActiveUI = null;
        }

        // An inactive panel has nothing to animate, so Hide stops here.
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (immediately)
        {
            // Passing immediately skips the Hide animation and deactivates the object at once.
            Disable();
        }
        else
        {
            ResetTriggers();
            animator.SetTrigger("Hide");
        }
    }

    public void OnBackClick()
    {
        OnOkClick();
    }

    public void OnNextClick()
    {
        ResetTriggers();

        imageOne.SetActive(false);
        imageTwo.SetActive(true);

        animator.SetTrigger("Next");

        nextButton.gameObject.SetActive(false);
        okButton.gameObject.SetActive(true);
    }

    public void OnPreviousClick()
    {
        ResetTriggers();

        imageOne.SetActive(true);
        imageTwo.SetActive(false);

        animator.SetTrigger("Previous");

        nextButton.gameObject.SetActive(true);
        okButton.gameObject.SetActive(false);
    }

    public void OnOkClick()
    {
        Hide();
        GameManager.Instance.Play(false);
    }

    public void EnableInput()
    {
        inputBlocker.gameObject.SetActive(false);
    }

    public void DisableInput()
    {
        inputBlocker.gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    void ResetTriggers()
    {
        // An inactive animator is skipped, which makes the call safe from Hide and the click
        // handlers at any time.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        animator.ResetTrigger("Idle");
        animator.ResetTrigger("Show");
        animator.ResetTrigger("Hide");
        animator.ResetTrigger("Next");
        animator.ResetTrigger("Previous");
    }
}
