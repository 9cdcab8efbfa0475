/*
 * Runs a hold-and-release tutorial overlay as a small state machine and fits into UIManager's
 * screen switching through IUIController. PlayTutorial activates the overlay in IDLE. While the
 * player is controllable, Update turns the first Fire1 hold into HOLDING. Every later transition
 * happens only through the public On… methods: OnPrematureRelease restarts at IDLE, and
 * OnCorrectRelease finishes and hides the overlay. Show and Hide fire the Animator's Show and Hide
 * triggers and keep UIManager.ActiveUI in step with this screen.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialUIController : MonoBehaviour, IUIController
{
    /// <summary>
    /// Awake sets this to whichever instance woke last, with no duplicate check.
    /// </summary>
    public static TutorialUIController Instance;

    public Animator animator;

    [HideInInspector]
    public string Name                  { get { return this.gameObject.name; } }

    public RectTransform releaseIndicator;

    [SerializeField] Text tutorialText;

    public Image[] graphics;

    /// <summary>
    /// Latches true on the first Fire1 hold in IDLE and is never cleared in this class, so Update
    /// can start HOLDING at most once per instance.
    /// </summary>
    bool gotButtonDown = false;

    public enum TutorialState
    {
        NONE,
        IDLE,
        HOLDING,
        TIMETORELEASE,
        FINISHED
    }
    public TutorialState _state;
    public TutorialState State
    {
        get
        {
            return _state;
        }
        set
        {
            // Assigning the current state returns early, so repeated assignments do nothing; any
            // other value is stored after the switch.
            if (_state == value)
            {
                return;
            }

            switch (value)
            {
                case TutorialState.IDLE:
                {
                    break;
                }
                case TutorialState.HOLDING:
                {
                    break;
                }
                case TutorialState.TIMETORELEASE:
                {
                    break;
                }
                case TutorialState.FINISHED:
                {
                    break;
                }
            }

            _state = value;
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        // Input is ignored while the player is not controllable, and NONE means PlayTutorial has
        // not run yet.
        if (GameManager.Instance.player.isControllable)
        {
            if (State != TutorialState.NONE)
            {
                switch (State)
                {
                    case TutorialState.IDLE:
                    {
                        if (Input.GetButton("Fire1") && !gotButtonDown)
                        {
                            gotButtonDown = true;
                            OnHoldStarted();
                        }
                        break;
                    }
                    case TutorialState.HOLDING:
                    {
                        break;
                    }
                    case TutorialState.TIMETORELEASE:
                    {
                        break;
                    }
                }
            }
        }
    }

    public void PlayTutorial()
    {
        this.gameObject.SetActive(true);
        State = TutorialState.IDLE;
    }

    public void OnHoldStarted()
    {
        State = TutorialState.HOLDING;
    }

    public void OnPrematureRelease()
    {
        // Restarts through PlayTutorial, which reactivates the object and returns the state to
        // IDLE.
        PlayTutorial();
    }

    public void OnTimeToRelease()
    {
        State = TutorialState.TIMETORELEASE;
    }

    public void OnCorrectRelease()
    {
        State = TutorialState.FINISHED;
        EndTutorial();
    }

    public void EndTutorial()
    {
        Hide();
    }

    public void SetOpacity(float opacity)
    {
        foreach (Image imgGraphic in graphics)
        {
            // Keeps each image's RGB and replaces only alpha; for example, SetOpacity(0.5f) on a
            // white image gives (1, 1, 1, 0.5).
            imgGraphic.color = new Color(imgGraphic.color.r, imgGraphic.color.g, imgGraphic.color.b, opacity);
        }
    }

    public void Show()
    {
        UIManager.Instance.ActiveUI = this;

        this.gameObject.SetActive(true);
        // Triggers are cleared before Show is set so that a pending Hide trigger from an earlier
        // call cannot fire straight after the Show animation.
        ResetTriggers();
        animator.SetTrigger("Show");
    }

    public void Hide(bool immediately = false)
    {
        // ActiveUI is released only if it points at this screen, compared by GameObject name, so
        // hiding a background screen leaves another screen active.
        if (UIManager.Instance.ActiveUI != null)
        {
            if (UIManager.Instance.ActiveUI.Name == this.Name)
            {
                UIManager.Instance.ActiveUI = null;
            }
        }

        // An inactive object is left as it is; a non-immediate hide only fires the Hide trigger
        // and does not deactivate the object here.
        if (this.gameObject.activeSelf)
        {
            if (immediately)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                ResetTriggers();
                animator.SetTrigger("Hide");
            }
        }
    }

    public void OnBackClick()
    {

    }

    public void EnableInput()
    {

    }

    public void DisableInput()
    {

    }

    public void Disable()
    {
        this.gameObject.SetActive(false);
    }

    void ResetTriggers()
    {
        // Returns early when the object is inactive in the hierarchy, which is why Show activates
        // the object before calling this.
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        animator.ResetTrigger("Idle");
        animator.ResetTrigger("Show");
        animator.ResetTrigger("Hide");
    }
}
