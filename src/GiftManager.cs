/*
 * Tracks when the free gift box can be claimed again and shows this on the gift button. Waits are
 * looked up by how many boxes have been claimed: index 0 means no wait and every later claim waits
 * three hours, because the count is clamped to the last list entry. Start decides the first state;
 * when not ready, SetGiftReady runs a once-per-second countdown coroutine that switches the button
 * to ready at zero. The instance is found lazily by the GameObject named after the class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftManager : MonoBehaviour
{

	[Header ("References")]
	public Button giftButton;
	public Animator readyIcon;
	public GameObject disabledIcon;
	public GameObject timer;
	public Text timerText;

	[Header ("Audio")]
	public AudioSource[] giftBoxAudio;
	
	
	
	/// <summary>
	/// Entry 0 is 0 seconds and entry 1 is 10800 seconds (3 × 60 × 60); counts beyond the list use
	/// the last entry.
	/// </summary>
	private List <float> giftBoxWaitingTimes;



	/// <summary>
	/// Handle to the running countdown, kept so a new countdown can stop the old one and only one
	/// updates the timer.
	/// </summary>
	private IEnumerator giftReadyCountdown;



	// Singleton setup
	private static GiftManager _instance;

	public static GiftManager Instance
	{
		get
		{
			if (_instance == null)
			{
				// Falls back to a scene object named "GiftManager" when the field is not set yet,
				// such as before Awake.
				GameObject obj = GameObject.Find(typeof(GiftManager).Name);

				if (obj != null)
					_instance = obj.GetComponent<GiftManager>();
			}

			return _instance;
		}

		private set { _instance = value; }
	}

	private void Awake ()
	{
		if (Instance == null)
		{
			Instance = this;
		}

		giftBoxWaitingTimes = new List<float>();
		giftBoxWaitingTimes.Add(0f);
		giftBoxWaitingTimes.Add(3f * 60f * 60f);
	}

	private void Start ()
	{
		bool giftReady = IsGiftBoxAvailable();
		SetGiftReady(giftReady);
	}



	public void OpenGift ()
	{
		readyIcon.SetTrigger("Open");
	}



	/// <summary>
	/// Counts down from timeUntilReady seconds. With 0 the loop never runs and the gift is set
	/// ready at once.
	/// </summary>
	private IEnumerator GiftReadyCountdown_Coroutine (int timeUntilReady)
	{
		TimeSpan timeRemaining = new TimeSpan(0, 0, timeUntilReady);

		while (timeRemaining.TotalSeconds > 0)
		{
			timeRemaining = timeRemaining.Add(Constants.MINUS_ONE_SECOND);

			// Only hours and minutes are shown, zero-padded; e.g. 3724 seconds left displays
			// "01:02".
			timerText.text = timeRemaining.Hours.ToString("d2") + ":" + timeRemaining.Minutes.ToString("d2");

			yield return new WaitForSeconds(1f);
		}
		
		SetGiftReady(true);

		// Cleared so SetGiftReady(false) does not try to stop a coroutine that has already
		// finished.
		giftReadyCountdown = null;
	}

	public void SetGiftReady (bool isReady)
	{
		if (isReady)
		{
			readyIcon.gameObject.SetActive(true);
			readyIcon.SetTrigger("Ready");

			disabledIcon.SetActive(false);

			timer.SetActive(false);

			giftButton.interactable = true;
		}
		else
		{
			giftButton.interactable = false;

			readyIcon.gameObject.SetActive(false);

			disabledIcon.SetActive(true);

			timer.SetActive(true);
			// Read on each call, so calling again after a claim restarts the timer from the new
			// claim time.
			int timeUntilReady = CalculateTimeUntilNextBox();
			if (giftReadyCountdown != null)
			{
				StopCoroutine(giftReadyCountdown);
			}
			giftReadyCountdown = GiftReadyCountdown_Coroutine(timeUntilReady);
			StartCoroutine(giftReadyCountdown);
		}
	}

	private bool IsGiftBoxAvailable ()
	{
		// The debug option makes a gift available whatever the claim time.
		if (DebugOptions.InfiniteGifts)
		{
			return true;
		}
		else
		{
			// Check if enough time has passed since last gift box was claimed
			int numberOfGiftBoxesClaimed = PlayerDataManager.Instance.NumberOfGiftBoxesClaimed;

			return (System.DateTime.Now - PlayerDataManager.Instance.LastTimeGiftBoxWasClaimed).TotalSeconds >= giftBoxWaitingTimes[Mathf.Clamp(numberOfGiftBoxesClaimed, 0, giftBoxWaitingTimes.Count - 1)];
		}
	}



	private int CalculateTimeUntilNextBox ()
	{
		int numberOfGiftBoxesClaimed = PlayerDataManager.Instance.NumberOfGiftBoxesClaimed;

		float waitingTime = giftBoxWaitingTimes[Mathf.Clamp(numberOfGiftBoxesClaimed, 0, giftBoxWaitingTimes.Count - 1)];

		// Negative results, once the wait has passed, clamp to 0 and the cast drops fractions.
		// Example: wait 10800 s and 10000.6 s elapsed gives 799.4, returned as 799.
		return (int)Mathf.Clamp((float)(waitingTime - (System.DateTime.Now - PlayerDataManager.Instance.LastTimeGiftBoxWasClaimed).TotalSeconds), 0, float.MaxValue);
	}



	public void MuteGiftAudio ()
	{
		foreach (AudioSource source in giftBoxAudio)
			source.mute = true;
	}

	public void UnMuteGiftAudio ()
	{
		foreach (AudioSource source in giftBoxAudio)
			source.mute = false;
	}
}
