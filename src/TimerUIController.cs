using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The trial bunny's countdown. PlayerDataManager.LastTimeTrialInGame keeps the whole seconds of
/// the trial used so far (0 until it first counts), so a reloaded scene picks the count up again.
/// </summary>
public class TimerUIController : MonoBehaviour
{
    private const float TRIAL_DURATION = 180f;

    public static TimerUIController Instance => UIManager.Instance.timerUI;

    public GameObject trialTimerBox;
    public Text timerText;
    public GameObject carrotIcon;
    public Text carrotPriceText;
    public Text premiumPriceText;

    [HideInInspector]
    public TimeSpan timeRemaining;

    public bool PauseTimer { get; set; }
    public bool WasShownFromMainMenu { get; set; }
    public bool WasShownFromInGame { get; set; }

    private bool isTrialTimeReady;
    private float secondsUsed;

    public void Show()
    {
        gameObject.SetActive(true);
        trialTimerBox.SetActive(true);

        secondsUsed = Mathf.Min(PlayerDataManager.Instance.LastTimeTrialInGame, TRIAL_DURATION);
        UpdateTimer();
    }

    /// <summary>
    /// The countdown runs only while the trial time is ready and the timer is not paused.
    /// </summary>
    public void SetTrialTimeReady(bool ready)
    {
        isTrialTimeReady = ready;
    }

    void Update()
    {
        if (!isTrialTimeReady || PauseTimer || !PlayerDataManager.Instance.IsBunnyTrialActive)
            return;

        secondsUsed = Mathf.Min(secondsUsed + Time.deltaTime, TRIAL_DURATION);

        int wholeSecondsUsed = Mathf.CeilToInt(secondsUsed);
        if (wholeSecondsUsed != PlayerDataManager.Instance.LastTimeTrialInGame)
            PlayerDataManager.Instance.LastTimeTrialInGame = wholeSecondsUsed;

        UpdateTimer();
    }

    void UpdateTimer()
    {
        timeRemaining = TimeSpan.FromSeconds(TRIAL_DURATION - secondsUsed);
        timerText.text = timeRemaining.Minutes.ToString("D2") + ":" + timeRemaining.Seconds.ToString("D2");
    }

    /// <summary>
    /// Ends a trial whose time is up: the bunny used before the trial comes back.
    /// </summary>
    public void TrialBunnyRemoval()
    {
        if (timeRemaining.TotalSeconds > 0)
            return;

        PlayerDataManager.Instance.IsBunnyTrialActive = false;
        PlayerDataManager.Instance.LastTimeTrialInGame = 0;
        PauseTimer = false;
        trialTimerBox.SetActive(false);

        BunniesManager.Instance.ActivateBunny(PlayerDataManager.Instance.LastUsedOwnedBunnyId);
    }
}
