/*
 * Runs the carrot shop screen. Show registers it as the active UI, refreshes the balance label
 * without animation, shows the offline notice if purchasing is offline, and fires the Show
 * trigger. A rewarded ad click mutes audio and passes VideoAdCallback to the ad request. Only a
 * finished ad adds 100 carrots, saves and reports them. Input is blocked while the blocker overlay
 * is active.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class CarrotShopUIController : MonoBehaviour, IUIController
{
    [Header("References")]
    public Animator animator;
    public Text carrotsText;
    public Animator carrotIcon;
    public GameObject videoAdDisabledButton;
    public RectTransform noInternetPopup;
    public RectTransform inputBlocker;

    [HideInInspector]
    public string Name => gameObject.name;

    public void Show()
    {
        UIManager.Instance.ActiveUI = this;
        
        gameObject.SetActive(true);

        UpdateCarrotsText(false);
        
        noInternetPopup.gameObject.SetActive(MonetizationManager.Instance.IsPurchasingOffline);
        
        // ResetTriggers does nothing while the object is inactive in the hierarchy, so SetActive
        // must come first to clear stale triggers before Show.
        ResetTriggers();
        animator.SetTrigger("Show");
    }

    public void Hide(bool immediately = false)
    {
        // Only clears the registration if it is this screen, so another screen that took over
        // stays active.
        if (UIManager.Instance.ActiveUI != null && UIManager.Instance.ActiveUI.Name == Name)
            UIManager.Instance.ActiveUI = null;

        // An inactive screen skips animation, but the registration above is still cleared.
        if(!gameObject.activeSelf)
            return;
        
        if (immediately)
            gameObject.SetActive(false);
        else
        {
            ResetTriggers();
            animator.SetTrigger("Hide");
        }
    }

    public void OnBackClick()
    {
        if (UIManager.Instance.ActiveUI.Name == Name)
        {
            // Back ends the game instead of opening the menu when a bunny trial is active and the
            // timer UI was shown from in-game.
            if (PlayerDataManager.Instance.IsBunnyTrialActive && UIManager.Instance.timerUI.WasShownFromInGame)
                GameManager.Instance.OnGameOver();
            else
                UIManager.Instance.ShowMainMenuUI(true);
        }
    }

    public void OnWatchVideoAdClick()
    {
        GameManager.Instance.MuteAudioForAds();
        MonetizationManager.Instance.ShowRewardedVideoAd(VideoAdCallback, MonetizationManager.RewardedAdId.FREECARROTS);
    }

    public void VideoAdCallback(MonetizationManager.AdResult result)
    {
        GameManager.Instance.UnMuteAudioForAds();
        
        // This runs for every result, including Failed and Skipped.
        videoAdDisabledButton.SetActive(true);

        switch (result)
        {
            case MonetizationManager.AdResult.Finished:
                PlayerDataManager.Instance.Carrots += 100;
                PlayerDataManager.Instance.SaveData();
                AnalyticsManager.Instance.CarrotsEarned(100, "unityad");
                AnalyticsManager.Instance.VideoAdWatched("carrots");
                break;
            case MonetizationManager.AdResult.Failed:
                break;
            case MonetizationManager.AdResult.Skipped:
                break;
        }
        
        // The label always refreshes, but the icon animates only after a finished ad.
        UpdateCarrotsText(result == MonetizationManager.AdResult.Finished);
    }

    public void OnCarrotsPurchased()
    {
        UpdateCarrotsText();
    }

    public void UpdateCarrotsText(bool animate = true)
    {
        carrotsText.text = PlayerDataManager.Instance.Carrots.ToString();
        if (animate)
            carrotIcon.SetTrigger("Animate");
    }

    /// <summary>
    /// The blocker keeps no count, so one EnableInput undoes any number of DisableInput calls.
    /// </summary>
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

    private void ResetTriggers()
    {
        if(!gameObject.activeInHierarchy)
            return;
        
        animator.ResetTrigger("Idle");
        animator.ResetTrigger("Show");
        animator.ResetTrigger("Hide");
        animator.ResetTrigger("ShowPopup");
        animator.ResetTrigger("HidePopup");
    }
}
