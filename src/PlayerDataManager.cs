/*
 * The player's saved data. Every value lives in PlayerPrefs and each setter writes it at once;
 * SaveData flushes PlayerPrefs to disk. Dates are kept as tick strings. ResetData starts a new
 * player who owns and uses only the default bunny.
 */
using System;
using UnityEngine;
using BunnyId = BunniesManager.BunnyId;

public class PlayerDataManager : MonoBehaviour {
	/// <summary>
	/// This bunny counts as owned even before any ownership key is saved.
	/// </summary>
	private const BunnyId DEFAULT_BUNNY = BunnyId.FATBUNNY;

	private static PlayerDataManager _instance;

	/// <summary>
	/// Found lazily by a GameObject named after the class; returns null if no such object exists.
	/// </summary>
	public static PlayerDataManager Instance {
		get {
			if (_instance == null) {
				GameObject obj = GameObject.Find(typeof(PlayerDataManager).Name);

				if (obj != null) {
					_instance = obj.GetComponent<PlayerDataManager>();
				}
			}

			return _instance;
		}
		private set { _instance = value; }
	}

	private void Awake() {
		if (Instance == null) {
			Instance = this;
		} else if (Instance != this) {
			Destroy(gameObject);
			return;
		}
		// Keeps the first instance alive across scene loads.
		DontDestroyOnLoad(this);
	}

	// True until ResetData has set up the first player.
	public bool IsFirstRun {
		// A missing key reads as 0, so a device with no saved data counts as a first run.
		get { return !GetBool("DataInitialized"); }
	}

	/// <summary>
	/// Integer keys that were never saved read as 0.
	/// </summary>
	public int Carrots { get { return PlayerPrefs.GetInt("Carrots"); } set { PlayerPrefs.SetInt("Carrots", value); } }
	public int Highscore { get { return PlayerPrefs.GetInt("Highscore"); } set { PlayerPrefs.SetInt("Highscore", value); } }
	public bool TutorialCompleted { get { return GetBool("TutorialCompleted"); } set { SetBool("TutorialCompleted", value); } }
	public int InterstitialAdCounter { get { return PlayerPrefs.GetInt("InterstitialAdCounter"); } set { PlayerPrefs.SetInt("InterstitialAdCounter", value); } }
	public int RoundsPlayed { get { return PlayerPrefs.GetInt("RoundsPlayed"); } set { PlayerPrefs.SetInt("RoundsPlayed", value); } }
	public int DeathsCounter { get { return PlayerPrefs.GetInt("DeathsCounter"); } set { PlayerPrefs.SetInt("DeathsCounter", value); } }
	public bool ShowedFirstDeathPopup { get { return GetBool("ShowedFirstDeathPopup"); } set { SetBool("ShowedFirstDeathPopup", value); } }
	public int TotalNumHops { get { return PlayerPrefs.GetInt("TotalNumHops"); } set { PlayerPrefs.SetInt("TotalNumHops", value); } }
	public int TotalNumCarrotsCollected { get { return PlayerPrefs.GetInt("TotalNumCarrotsCollected"); } set { PlayerPrefs.SetInt("TotalNumCarrotsCollected", value); } }
	public bool RatingDone { get { return GetBool("RatingDone"); } set { SetBool("RatingDone", value); } }
	public bool RatingDue { get { return GetBool("RatingDue"); } set { SetBool("RatingDue", value); } }
	/// <summary>
	/// Read-only here, and ResetData does not clear it.
	/// </summary>
	public int Checkpoint { get { return PlayerPrefs.GetInt("Checkpoint"); } }

	// An interstitial ad is due every INTERSTITIAL_AD_FREQUENCY game overs.
	public bool InterstitialAdDue {
		// Example with a frequency of 3: counts 3 and 6 are due, 4 is not, and 0 is excluded by
		// the first test.
		get { return InterstitialAdCounter > 0 && InterstitialAdCounter % MonetizationManager.INTERSTITIAL_AD_FREQUENCY == 0; }
	}

	// The trial bunny popup is due every TRIAL_BUNNY_POPUP_FREQUENCY rounds (never while that is 0).
	public bool TrialBunnyPopupDue {
		// Round 0 also counts: with a frequency of 5, rounds 0, 5 and 10 are due.
		get { return GameManager.TRIAL_BUNNY_POPUP_FREQUENCY > 0 && RoundsPlayed % GameManager.TRIAL_BUNNY_POPUP_FREQUENCY == 0; }
	}

	#region BUNNIES

	public bool GetBunnyOwnership(BunnyId id) {
		// The key is the enum name plus "Owned", for example "FATBUNNYOwned". The default value
		// applies only while the key is absent, so a saved 0 makes the default bunny unowned.
		return PlayerPrefs.GetInt(id + "Owned", id == DEFAULT_BUNNY ? 1 : 0) > 0;
	}

	public void SetBunnyOwnership(BunnyId id, bool owned) {
		SetBool(id + "Owned", owned);
	}

	public void SetBunnyTries(BunnyId id, bool tries) {
		SetBool(id + "Tries", tries);
	}

	/// <summary>
	/// Stored as the enum's integer value; a missing key gives the BunnyId whose value is 0.
	/// </summary>
	public BunnyId ActiveBunnyId { get { return (BunnyId)PlayerPrefs.GetInt("ActiveBunnyId"); } set { PlayerPrefs.SetInt("ActiveBunnyId", (int)value); } }
	public BunnyId LastUsedTrialBunnyId { get { return (BunnyId)PlayerPrefs.GetInt("LastUsedTrialBunnyId"); } set { PlayerPrefs.SetInt("LastUsedTrialBunnyId", (int)value); } }
	public BunnyId LastUsedOwnedBunnyId { get { return (BunnyId)PlayerPrefs.GetInt("LastUsedOwnedBunnyId"); } set { PlayerPrefs.SetInt("LastUsedOwnedBunnyId", (int)value); } }
	public bool IsBunnyTrialActive { get { return GetBool("IsBunnyTrialActive"); } set { SetBool("IsBunnyTrialActive", value); } }
	// Whole seconds of the current trial used so far.
	public int LastTimeTrialInGame { get { return PlayerPrefs.GetInt("LastTimeTrialInGame"); } set { PlayerPrefs.SetInt("LastTimeTrialInGame", value); } }
	public bool GachaponTried { get { return GetBool("GachaponTried"); } set { SetBool("GachaponTried", value); } }
	public bool GachaponIconPressed { get { return GetBool("GachaponIconPressed"); } set { SetBool("GachaponIconPressed", value); } }
	public bool NewBunniesAvailable { get { return GetBool("NewBunniesAvailable"); } set { SetBool("NewBunniesAvailable", value); } }
	public int TeaseBunnyLocation { get { return PlayerPrefs.GetInt("TeaseBunnyLocation"); } set { PlayerPrefs.SetInt("TeaseBunnyLocation", value); } }

	#endregion

	// The boosts show on the main menu once the tutorial round is done.
	public bool UnlockedTrajectoryBoost { get { return TutorialCompleted; } }
	public bool UnlockedHeadstartBoost { get { return TutorialCompleted; } }

	public int NumberOfGiftBoxesClaimed { get { return PlayerPrefs.GetInt("NumberOfGiftBoxesClaimed"); } set { PlayerPrefs.SetInt("NumberOfGiftBoxesClaimed", value); } }
	/// <summary>
	/// Stored as a ticks string; a missing or unparsable value reads back as DateTime.MinValue.
	/// </summary>
	public DateTime LastTimeGiftBoxWasClaimed { get { return GetDate("LastTimeGiftBoxWasClaimed"); } set { SetDate("LastTimeGiftBoxWasClaimed", value); } }
	// DateTime.MinValue until the first card is completed, so no cooldown runs before that.
	public DateTime LastTimeBingoCardWasCompleted { get { return GetDate("LastTimeBingoCardWasCompleted"); } set { SetDate("LastTimeBingoCardWasCompleted", value); } }
	public int NumBingoCardsCompleted { get { return PlayerPrefs.GetInt("NumBingoCardsCompleted"); } set { PlayerPrefs.SetInt("NumBingoCardsCompleted", value); } }

	// Starts a new player: no carrots or progress, only the default bunny, owned and active.
	public void ResetData() {
		Carrots = 0;
		Highscore = 0;
		TutorialCompleted = false;
		InterstitialAdCounter = 0;
		RoundsPlayed = 0;
		DeathsCounter = 0;
		ShowedFirstDeathPopup = false;
		TotalNumHops = 0;
		TotalNumCarrotsCollected = 0;
		RatingDone = false;
		RatingDue = false;

		// Walks every BunnyId value: only the default bunny stays owned, and every tries flag is
		// cleared.
		foreach (BunnyId id in Enum.GetValues(typeof(BunnyId))) {
			SetBunnyOwnership(id, id == DEFAULT_BUNNY);
			SetBunnyTries(id, false);
		}
		ActiveBunnyId = DEFAULT_BUNNY;
		LastUsedOwnedBunnyId = DEFAULT_BUNNY;
		LastUsedTrialBunnyId = DEFAULT_BUNNY;
		IsBunnyTrialActive = false;
		LastTimeTrialInGame = 0;
		GachaponTried = false;
		GachaponIconPressed = false;
		NewBunniesAvailable = false;
		TeaseBunnyLocation = 0;

		NumberOfGiftBoxesClaimed = 0;
		LastTimeGiftBoxWasClaimed = DateTime.MinValue;
		LastTimeBingoCardWasCompleted = DateTime.MinValue;
		NumBingoCardsCompleted = 0;

		// Written after all the defaults, so IsFirstRun turns false only once they are in place.
		SetBool("DataInitialized", true);
		// The setters only change PlayerPrefs in memory; this writes them to disk.
		SaveData();
	}

	public void SaveData() {
		PlayerPrefs.Save();
	}

	#region HELPER METHODS

	private bool GetBool(string key) {
		// Any positive value reads as true.
		return PlayerPrefs.GetInt(key) > 0;
	}

	private void SetBool(string key, bool value) {
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	private DateTime GetDate(string key) {
		long ticks;
		// A missing key gives an empty string, which fails to parse and yields MinValue. A stored
		// "0" gives new DateTime(0), which equals MinValue too.
		return long.TryParse(PlayerPrefs.GetString(key), out ticks) ? new DateTime(ticks) : DateTime.MinValue;
	}

	private void SetDate(string key, DateTime value) {
		PlayerPrefs.SetString(key, value.Ticks.ToString());
	}

	#endregion
}
