using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class PeakRewardUIController : MonoBehaviour, IUIController
{
	public static PeakRewardUIController Instance;
	[HideInInspector] public string Name => gameObject.name;

	/// <summary>
	/// Rect with image, anchored to bottom left corner. Blocks user input.
	/// </summary>
	public RectTransform inputBlocker;

	/// <summary>
	/// Text that displays what bunny the user got.
	/// </summary>
	public Text bunnyNameText;

    /* private fields */
    [SerializeField] private GameObject screenshotOverlay = null;
    [SerializeField] private Button shareButton = null;
    [SerializeField] private Image screenshotImage = null;
    [SerializeField] private GameObject screenshotPopup = null;
	private Animator animator;

	/// <summary>
	/// Prevents the share button from being responsive, even when active.
	/// </summary>
	private bool ignoreShareButton = true;


	// Use this for initialization
	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			Destroy(this.gameObject);
			return;
		}

		CacheComponents();
	}

	private void CacheComponents()
	{
		animator = GetComponent<Animator>();
	}

	public void SetBunnyName(string bunnyName)
	{
		bunnyNameText.text = bunnyName;
	}

	public void Show()
	{
		UIManager.Instance.ActiveUI = this;
		gameObject.SetActive(true);
		animator.SetTrigger("Show");

		// Ignore share button while panel is animating in
		ignoreShareButton = true;
		shareButton.gameObject.SetActive(true);
	}

	/// <param name="immediately">If true, immediately deactive controller.</param>
	public void Hide(bool immediately = false)
	{
		if (UIManager.Instance.ActiveUI != null && UIManager.Instance.ActiveUI.Name == Name) {
			UIManager.Instance.ActiveUI = null;
		}

		if (!gameObject.activeSelf) {
			return;
		}
		else if (immediately) {
			Disable();
		}
		else {
			ResetTriggers();
			animator.SetTrigger("Hide");
		}
	}

	public void OnShareButtonClick()
	{
		if (!ignoreShareButton)
		{
			CameraController.Instance.OnSharePopupActive();
			GameManager.Instance.Pause(true);
			StartCoroutine(TakeAndShareSnapshot());
		}
	}

	private IEnumerator TakeAndShareSnapshot()
	{
		/* 1. Delete previous screenshot if it exists */
		string screenshotName = "FatBunny.png";
		string screenShotPath = Path.Combine(Application.persistentDataPath, screenshotName);

		if (File.Exists(screenShotPath)) {
			File.Delete(screenShotPath);
		}

		/* 2. Take a screenshot!  */
		screenshotOverlay.SetActive(true);
		shareButton.gameObject.SetActive(false);
        yield return new WaitForSecondsRealtime(0.1f);
		ScreenCapture.CaptureScreenshot(screenshotName);

        {
            int tries = 100;
            while (!File.Exists(screenShotPath) && tries > 0)
            {
                yield return new WaitForSecondsRealtime(0.05f);
                tries--;
            }
        }

		screenshotOverlay.SetActive(false);

		if (!File.Exists(screenShotPath)) {
			OnSharePopupHidden();
		}
		else {
			/* 3. Display image on share popup */
            byte[] fileData = File.ReadAllBytes(screenShotPath);

            Texture2D tex = new Texture2D(73, 73);
            tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.

            Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, Screen.width, Screen.height), Vector2.one * 0.5f);
			screenshotImage.sprite = sprite;

			/* 4. Show the share popup! */
			ShowSharePopup();

			/* Start share message */
            NativeShare.Share(string.Empty, screenShotPath, string.Empty, string.Empty, "image/png", true, string.Empty);
		}
	}


	public void OnSharePopupHidden()
	{
		CameraController.Instance.OnSharePopupInactive();
		GameManager.Instance.Pause(false);
		screenshotPopup.SetActive(false);
	}

	private void ShowSharePopup()
	{
		screenshotPopup.SetActive(true);
		animator.SetTrigger("ShowSharePopup");
	}

	public void HideSharePopup()
	{
        Debug.Log("HIDE SHARE POPUP");
		animator.SetTrigger("HideSharePopup");
	}

	public void ShowShareButton()
	{
		ignoreShareButton = false;
		animator.SetTrigger("ShowShareButton");
	}

	public void HideShareButton()
	{
		ignoreShareButton = true;
		animator.SetTrigger("HideShareButton");
	}

	public void OnBackClick()
	{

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
		this.gameObject.SetActive(false);
	}

	private void ResetTriggers()		/* This is critical for making the screen re-animate if activated twice */
	{
		if (!gameObject.activeInHierarchy) {
			return;
		}

		animator.ResetTrigger("Idle");
		animator.ResetTrigger("Show");
		animator.ResetTrigger("Hide");
	}
}
