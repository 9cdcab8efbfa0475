/*
 * Drives the challenge card screen. Initialize caches each of the nine tiles' content container,
 * stamp ring and ring animation, and must run before any other call. SetCard fills the tiles from
 * a card's goals, and SetReward fills the reward panel. Stamping is a relay through the shared
 * index of the tile being stamped: StampTile moves the stamp and fires its animation,
 * OnStampCameIntoContactWithTile reveals that tile's ring, and PlayStampAnimation swaps in the
 * ring animation with a rotating sound. Show chooses between the card and a 24-hour cooldown
 * countdown, which Update then ticks down once a second.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BingoUIController : MonoBehaviour, IUIController
{
	/// <summary>
	/// Assigned in Initialize rather than on load, so it stays null until Initialize has run.
	/// </summary>
	public static BingoUIController instance;
    /// <summary>
    /// The stamp's position relative to a tile, measured once in Initialize, with x forced to zero.
    /// </summary>
    private Vector3 STAMP_PARENT_OFFSET_FROM_TILE;

	[HideInInspector] public string Name { get { return gameObject.name; } }
	/// <summary>
	/// Chooses where OnExited leads: the main menu when true, the game over screen otherwise.
	/// </summary>
	public bool WasShownFromMainMenu
	{
		get
		{
			return _wasShownFromMainMenu;
		}
		set
		{
			_wasShownFromMainMenu = value;
		}
	}
	/// <summary>
	/// Must hold exactly nine tiles. Each tile needs the children "Content", "StampRing" and
	/// "StampRingAnimation".
	/// </summary>
	public GameObject[] tiles;
	public GameObject BingoBuySkinTile;
	public GameObject BingoCarrotsTile;
	public GameObject BingoHopsTile;
	public GameObject BingoHopsAndSkinTile;
	public GameObject BingoMountainTile;
	public GameObject BingoMountainAndSkinTile;
	public GameObject BingoSkinAndCarrotsTile;
	public GameObject BingoSkinAndPointsTile;
	public GameObject BingoPointsTile;
	public GameObject BingoSuperHopsAndSkinTile;

	/// <summary>
	/// Used only in Initialize, as the reference tile for measuring the stamp offset.
	/// </summary>
	public RectTransform anyLowerTile;
	public GameObject stampParent;

	public GameObject backButton;

	public Text upperRewardBanner;
	public Image rewardImage;
	public Text lowerRewardBanner;

	/// <summary>
	/// While active it blocks input; EnableInput and DisableInput toggle it.
	/// </summary>
	public GameObject inputBlocker;

	/// <summary>
	/// Shown as the reward image for carrot rewards.
	/// </summary>
	public Sprite carrotGroupSprite;

	[SerializeField] private GameObject popUpParent;
	[SerializeField] private Text popUpText;
	[SerializeField] private GameObject tilesPanel;
	[SerializeField] private GameObject rewardPanel;
	[SerializeField] private GameObject hourglassPanel;
	[SerializeField] private Text countdownText;

	private Transform[] tileRectTransforms;
	private Transform[] tileContentContainersRectTransforms;
	private GameObject[] stampRings;
	private GameObject[] stampRingAnimations;
	private Animator animator;
	private RectTransform stampParentRectTransform;
	/// <summary>
	/// Set by StampTile and read by OnStampCameIntoContactWithTile, so a stamp must start before
	/// its contact callback arrives.
	/// </summary>
	private int indexOfTileBeingStamped;
	private bool isBingoOnCooldown;
	private TimeSpan countdownTimeSpan;
	/// <summary>
	/// Seconds left until the countdown steps down again.
	/// </summary>
	private float ticker;
	private BingoReward bingoReward;
	/// <summary>
	/// Cycles 1, 2, 3, 0 across successive PlayStampAnimation calls.
	/// </summary>
	private int indexOfBingoRingsAudio;
	private bool _wasShownFromMainMenu;

	public void Initialize()
	{
		instance = this;
		// Every array below is sized for nine tiles, so any other count throws here.
		if (tiles.Length != 9)
		{
			throw new Exception();
		}
		tileRectTransforms = new RectTransform[9];
		for (int i = 0; i < 9; i++)
		{
			tileRectTransforms[i] = tiles[i].GetComponent<RectTransform>();
		}
		tileContentContainersRectTransforms = new Transform[9];
		stampRings = new GameObject[9];
		stampRingAnimations = new GameObject[9];
		for (int i = 0; i < 9; i++)
		{
			tileContentContainersRectTransforms[i] = tileRectTransforms[i].Find("Content");
			stampRings[i] = tileRectTransforms[i].Find("StampRing").gameObject;
			stampRingAnimations[i] = tileRectTransforms[i].Find("StampRingAnimation").gameObject;
			// The ring and its animation share one random angle so they line up, and each tile
			// gets its own angle.
			float zrot = UnityEngine.Random.Range(0.0f, 360.0f);
			stampRings[i].transform.rotation = Quaternion.Euler(0, 0, zrot);
			stampRingAnimations[i].transform.rotation = Quaternion.Euler(0, 0, zrot);
		}
		animator = GetComponent<Animator>();
		stampParentRectTransform = stampParent.GetComponent<RectTransform>();
		// Example: if the stamp sits 40 units above the reference tile, the offset is (0, 40, 0),
		// so the stamp later lands centred on the tile's x and 40 units above it.
		STAMP_PARENT_OFFSET_FROM_TILE = stampParentRectTransform.position - anyLowerTile.position;
		STAMP_PARENT_OFFSET_FROM_TILE.x = 0;
	}

	public void StampTile(int tileIndex)
	{
		indexOfTileBeingStamped = tileIndex;
        // The stamp takes the tile's x, because the offset's x is zero, and keeps its fixed height
        // above the tile.
        Vector3 stampOffset = tileRectTransforms[indexOfTileBeingStamped].position + STAMP_PARENT_OFFSET_FROM_TILE;
        stampParentRectTransform.position = stampOffset;
		animator.SetTrigger("Stamp");

		SfxManager.Instance.PlaySfx (SfxManager.SfxAudioId.STAMP,0.2f);
	}

	public void PlayStampAnimation(int tileIndex)
	{
		//cache the Bingo ring audio to play next.
		indexOfBingoRingsAudio++;
		switch (indexOfBingoRingsAudio) {
		case 1:
			SfxManager.Instance.PlaySfx (SfxManager.SfxAudioId.BINGO1,0f);
			break;
		case 2:
			SfxManager.Instance.PlaySfx (SfxManager.SfxAudioId.BINGO2,0f);
			break;
		case 3:
			SfxManager.Instance.PlaySfx (SfxManager.SfxAudioId.BINGO3,0f);
			break;
		default:
			indexOfBingoRingsAudio = 1;
			SfxManager.Instance.PlaySfx (SfxManager.SfxAudioId.BINGO1,0f);
			break;
		}

		// The static ring is hidden while its animated version plays.
		stampRingAnimations[tileIndex].SetActive (true);
		stampRings[tileIndex].SetActive (false);
	}

	public void PlayRewardAnimation()
	{
		animator.SetTrigger ("PlayRewardAnimation");
	}

	public void OnStampCameIntoContactWithTile()
	{
		stampRings[indexOfTileBeingStamped].SetActive(true);
	}

    public void OnOldBingoCardHidden()
	{
		tilesPanel.SetActive(false);
		rewardPanel.SetActive(true);
    }

	/// <summary>
	/// When bingoReward is null or a skin reward, the type test fails and the player is taken to
	/// the store. Only carrot rewards bring back the back button.
	/// </summary>
	public void OnRewardShown()
	{
		if (bingoReward is BingoCarrotReward) {
			StartCoroutine (ShowBackButtonAfterDelay_Coroutine (1f));
		} else {
			StartCoroutine (TakeToBunnyStoreAfterDelay (1f));
		}
	}

	private System.Collections.IEnumerator TakeToBunnyStoreAfterDelay(float delay)
	{
		yield return new WaitForSeconds (delay);
		// Shows the store and then tells it the screen came from here.
		UIManager.Instance.ShowBunniesUI (false);
		UIManager.Instance.bunniesUI.OnShownFromBingo ();
	}

	System.Collections.IEnumerator ShowBackButtonAfterDelay_Coroutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		// The button is switched off at once so that ShowBackButton can bring it back through its
		// animation.
		HideBackButton(true);
		ShowBackButton();
	}

	/// <summary>
	/// Unity defers Destroy until the end of the frame, so childCount stays the same while this
	/// loop removes every child.
	/// </summary>
	private void Reset()
	{
		for (int i = 0; i < tileContentContainersRectTransforms.Length; i++)
		{
			for (int j = 0; j < tileContentContainersRectTransforms[i].childCount; j++)
			{
				Destroy(tileContentContainersRectTransforms[i].GetChild(j).gameObject);
			}
		}
		for (int i = 0; i < stampRings.Length; i++)
		{
            stampRings[i].SetActive(false);
			stampRingAnimations[i].SetActive (false);
		}
	}

    /// <summary>
    /// Tile i of the card goes into container i, so a card with more than nine tiles runs out of
    /// bounds. Goal tiles need tile.Value set, and Buy tiles need tile.Bunny set.
    /// </summary>
    public void SetCard(BingoCard card)
    {
        Reset();
        for (int i = 0; i < card.Tiles.Length; i++)
        {
            BingoTile tile = card.Tiles[i];
            // Each goal picks a prefab, which gets a bunny-specific variant when tile.Bunny is
            // set. The tile's BingoUITileSetter then receives its text and, for bunny tiles, the
            // bunny sprite.
            switch (tile.Condition)
            {
				case BingoCondition.Buy:
                	GameObject buySkin = Instantiate(BingoBuySkinTile, tileContentContainersRectTransforms[i]);
					BingoUITileSetter buySetter = buySkin.GetComponent<BingoUITileSetter>();
					buySetter.SetImage(BunniesManager.Instance.GetBunny(tile.Bunny.Value).sprite);
					buySetter.SetText(LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.Buy));
					break;
                case BingoCondition.Carrots:
                    if (tile.Bunny.HasValue)
					{
                        //Bunny carrot tile found
						GameObject bunnyCarrotTile = Instantiate(BingoSkinAndCarrotsTile, tileContentContainersRectTransforms[i]);
						BingoUITileSetter setter = bunnyCarrotTile.GetComponent<BingoUITileSetter>();
						setter.SetText (tile.Value.Value.ToString());
						setter.SetImage (BunniesManager.Instance.GetBunny (tile.Bunny.Value).sprite);
					}
					else
					{
						GameObject carrotTile = Instantiate(BingoCarrotsTile, tileContentContainersRectTransforms[i]);
						BingoUITileSetter setter = carrotTile.GetComponent<BingoUITileSetter>();
						setter.SetText(tile.Value.Value.ToString());

					}
					break;
                case BingoCondition.Hops:
                    if (tile.Bunny.HasValue)
					{
                        //Bunny hop tile found
                        GameObject bunnyHopTile = Instantiate(BingoHopsAndSkinTile, tileContentContainersRectTransforms[i]);
						BingoUITileSetter setter = bunnyHopTile.GetComponent<BingoUITileSetter>();
						setter.SetText(tile.Value.Value.ToString());
						setter.SetImage(BunniesManager.Instance.GetBunny(tile.Bunny.Value).sprite);
					}
					else
					{
				        GameObject hopTile = Instantiate(BingoHopsTile, tileContentContainersRectTransforms[i]);
						BingoUITileSetter setter = hopTile.GetComponent<BingoUITileSetter>();
						setter.SetText(tile.Value.Value.ToString());
					}
					break;
                case BingoCondition.Mountain:
					if (tile.Bunny.HasValue)
					{
						//Bunny mountain tile found
						GameObject mountainSkinTile = Instantiate(BingoMountainAndSkinTile, tileContentContainersRectTransforms[i]);
						BingoUITileSetter setter = mountainSkinTile.GetComponent<BingoUITileSetter>();
						setter.SetText(tile.Value.Value.ToString());
						setter.SetImage(BunniesManager.Instance.GetBunny(tile.Bunny.Value).sprite);
					}
					else
					{
						GameObject mountainTile = Instantiate(BingoMountainTile, tileContentContainersRectTransforms[i]);
						BingoUITileSetter setter = mountainTile.GetComponent<BingoUITileSetter>();
						setter.SetText(tile.Value.Value.ToString());
					}
					break;
				case BingoCondition.Points:
					if (tile.Bunny.HasValue)
					{
						//Bunny points tile found
						GameObject highscoreSkinTile = Instantiate(BingoSkinAndPointsTile, tileContentContainersRectTransforms[i]);
						BingoUITileSetter setter = highscoreSkinTile.GetComponent<BingoUITileSetter>();
                        // The localized template's "_" marks are replaced by the target number.
                        setter.SetText(LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.NumPoints).Replace("_", tile.Value.Value.ToString()));
						setter.SetImage(BunniesManager.Instance.GetBunny(tile.Bunny.Value).sprite);
					}
					else
					{
						GameObject highscoreTile = Instantiate(BingoPointsTile, tileContentContainersRectTransforms[i]);
						BingoUITileSetter setter = highscoreTile.GetComponent<BingoUITileSetter>();
                        setter.SetText(LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.NumPoints).Replace("_", tile.Value.Value.ToString()));
					}
					break;
            }
            // Tiles completed earlier show only the static ring, without the stamp animation.
            if (tile.IsCompleted)
            {
                stampRings[i].SetActive(true);
            }
        }

		// If the card has no reward, the panel and bingoReward keep their previous values.
		if (card.Reward != null) {
			SetReward (card.Reward);
		}
    }

    private string GetPopUpText(int tileIndex)
    {
        // Reads from BingoSystemController's current card, not from the card passed to SetCard, so
        // the two must match for the pop-up to describe the tile shown.
        BingoTile tile = BingoSystemController.instance.CurrentCard.Tiles[tileIndex];
        switch (tile.Condition)
        {

			case BingoCondition.Buy:
				return LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.Buy_).Replace("_", BunniesManager.Instance.GetBunny(tile.Bunny.Value).BunnyName);
            case BingoCondition.Carrots:
                if (tile.Bunny.HasValue)
                {

					//Chinese speakers need the name reversed
					if (LanguageManager.Instance.SystemLanguage == Language.ChineseSimplified || LanguageManager.Instance.SystemLanguage == Language.ChineseTraditional)
					{
						string strReversed = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.CollectCarrotsWith);
						string[] splits = strReversed.Split('_');
						strReversed = splits[0] + BunniesManager.Instance.GetBunny(tile.Bunny.Value).BunnyName + splits[1] + tile.Value.Value + splits[2];
						return strReversed;
					}

					string str = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.CollectCarrotsWith);
					string[] parts = str.Split('_');
					str = parts[0] + tile.Value.Value + parts[1] + BunniesManager.Instance.GetBunny(tile.Bunny.Value).BunnyName + parts[2];
					return str;
                }
                else
                {
                    return LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.CollectCarrots).Replace("_",tile.Value.Value.ToString());
                }
            case BingoCondition.Hops:
                if (tile.Bunny.HasValue)
                {
					//Chinese speakers need the name reversed
					if (LanguageManager.Instance.SystemLanguage == Language.ChineseSimplified || LanguageManager.Instance.SystemLanguage == Language.ChineseTraditional)
					{
						string strReversed = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.GetHopsWith);
						string[] splits = strReversed.Split('_');
						strReversed = splits[0] + BunniesManager.Instance.GetBunny(tile.Bunny.Value).BunnyName + splits[1] + tile.Value.Value + splits[2];
						return strReversed;
					}

					string str = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.GetHopsWith);
					string[] parts = str.Split('_');
					str = parts[0] + tile.Value.Value + parts[1] + BunniesManager.Instance.GetBunny(tile.Bunny.Value).BunnyName + parts[2];
					return str;
                }
                else
                {
					return LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.GetHops).Replace("_", tile.Value.Value.ToString());
                }
            case BingoCondition.Mountain:
                if (tile.Bunny.HasValue)
                {
					//Chinese speakers need the name reversed
					if (LanguageManager.Instance.SystemLanguage == Language.ChineseSimplified || LanguageManager.Instance.SystemLanguage == Language.ChineseTraditional)
					{
						string strReversed = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.ReachMountainWith);
						string[] splits = strReversed.Split('_');
						strReversed = splits[0] + BunniesManager.Instance.GetBunny(tile.Bunny.Value).BunnyName + splits[1] + tile.Value.Value + splits[2];
						return strReversed;
					}

					string str = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.ReachMountainWith);
					string[] parts = str.Split('_');
					str = parts[0] + tile.Value.Value + parts[1] + BunniesManager.Instance.GetBunny(tile.Bunny.Value).BunnyName + parts[2];
					return str;
                }
                else
                {
					return LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.ReachMountain).Replace("_", tile.Value.Value.ToString());
                }
            case BingoCondition.Points:
				if (tile.Bunny.HasValue)
				{
					//Chinese speakers need the name reversed
					if (LanguageManager.Instance.SystemLanguage == Language.ChineseSimplified || LanguageManager.Instance.SystemLanguage == Language.ChineseTraditional)
					{
						string strReversed = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.GetPointsWith);
						string[] splits = strReversed.Split('_');
						strReversed = splits[0] + BunniesManager.Instance.GetBunny(tile.Bunny.Value).BunnyName + splits[1] + tile.Value.Value + splits[2];
						return strReversed;
					}

					string str = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.GetPointsWith);
					string[] parts = str.Split('_');
					str = parts[0] + tile.Value.Value + parts[1] + BunniesManager.Instance.GetBunny(tile.Bunny.Value).BunnyName + parts[2];
					return str;
				}
				else
				{
					return LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.GetPoints).Replace("_", tile.Value.Value.ToString());
				}
            default:
                return "404: Error not found-uhhh?!?!?";
        }
    }

	public void SetReward(BingoReward reward)
	{
		// Any reward that is not a skin is cast to a carrot reward, so any third reward type would
		// throw here.
		if (reward is BingoSkinReward)
		{
			BingoSkinReward skinReward = (BingoSkinReward)reward;
			this.lowerRewardBanner.text = BunniesManager.Instance.GetBunny(skinReward.SkinId).BunnyName;
			this.rewardImage.sprite = BunniesManager.Instance.GetBunny(skinReward.SkinId).sprite;
		}
		else
		{
			BingoCarrotReward carrotReward = (BingoCarrotReward)reward;
			this.lowerRewardBanner.text = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.NumCarrots).Replace("_", carrotReward.Value.ToString());
			this.rewardImage.sprite = carrotGroupSprite;
		}

		// Stored for OnRewardShown, which uses its type to pick the next screen.
		bingoReward = reward;
	}

    public void EnableInput()
    {
        inputBlocker.gameObject.SetActive(false);
    }

    public void DisableInput()
    {
        inputBlocker.gameObject.SetActive(true);
    }

    public void DisablePopUp()
    {
        popUpParent.SetActive(false);
    }

    public void ShowPopUp(int tileNumber)
    {
        // Clearing pending triggers first keeps a stale Show or Hide from firing after the pop-up
        // trigger.
        ResetTriggers();
        popUpParent.SetActive(true);
        popUpText.text = GetPopUpText(tileNumber);
        animator.SetTrigger("ShowPopup");
    }

    public void HidePopup()
    {
        ResetTriggers();
        animator.SetTrigger("HidePopup");
    }

    public void Disable()
    {
        animator.StopPlayback();
        gameObject.SetActive(false);
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The display mode is chosen before the animation starts, so the correct panel appears. The
    /// object is activated before ResetTriggers, which does nothing while the object is inactive.
    /// </summary>
    public void Show()
    {
        ConfigureDisplayMode();
        UIManager.Instance.ActiveUI = this;
        gameObject.SetActive(true);
        ResetTriggers();
        animator.SetTrigger("Show");
    }

    void ConfigureDisplayMode()
    {
        // The countdown is 86400 seconds (one day) plus the time from now back to the last
        // completion, which is negative. Example: a card completed 20 hours ago leaves 4 hours. A
        // result of zero or less ends the cooldown unless DebugOptions.NoBingoCooldown is set.
        countdownTimeSpan = new TimeSpan(0, 0, 86400);
        countdownTimeSpan = countdownTimeSpan.Add(PlayerDataManager.Instance.LastTimeBingoCardWasCompleted - DateTime.Now);
        isBingoOnCooldown =
            countdownTimeSpan.TotalSeconds > 0 && !DebugOptions.NoBingoCooldown;
        if (isBingoOnCooldown)
        {
            rewardPanel.SetActive(false);
            tilesPanel.SetActive(false);
            hourglassPanel.SetActive(true);
            // The first step waits only for the fractional second, so later steps fall on whole
            // seconds. Example: 03:59:59.250 gives a ticker of 0.25.
            ticker = countdownTimeSpan.Milliseconds * 0.001f;
            UpdateCountdownText();
        }
        else
        {
            rewardPanel.SetActive(false);
            tilesPanel.SetActive(true);
            hourglassPanel.SetActive(false);
        }
    }
    
	public void ShowBackButton()
	{
		animator.SetTrigger("ShowBackButton");
		// The trigger fires now, and the button object becomes active one frame later.
		StartCoroutine(ShowBackButton_Coroutine());
	}

	System.Collections.IEnumerator ShowBackButton_Coroutine()
	{
		yield return null;
		backButton.SetActive(true);
	}

	public void HideBackButton(bool immediately)
	{
		if (immediately)
		{
			backButton.SetActive(false);
		}
		else
		{
			animator.SetTrigger("HideBackButton");
		}
	}

	public void Hide(bool immediately = false)
	{
		// ActiveUI is released only when it is this screen, matched by name. This happens even
		// when the screen is already hidden.
		if (UIManager.Instance.ActiveUI != null && UIManager.Instance.ActiveUI.Name == Name) {
			UIManager.Instance.ActiveUI = null;
		}

		if (!gameObject.activeSelf)
		{
			return;
		}
		if (immediately)
		{
			gameObject.SetActive(false);
		}
		else
		{
			ResetTriggers();
			animator.SetTrigger("Hide");
			// An animated hide also runs the back button's hide animation, while an immediate hide
			// just deactivates the whole object.
			HideBackButton(false);
		}
	}

	public void OnBackClick()
	{
		// Clicks do nothing until the back button is active.
		if (backButton.gameObject.activeSelf)
		{
			OnExited();
		}
	}

	private void ResetTriggers()
	{
		// The animator is not touched while the object is inactive in the hierarchy, which is why
		// callers activate it first. Only these five triggers are cleared.
		if (!this.gameObject.activeInHierarchy)
		{
			return;
		}
		animator.ResetTrigger("Idle");
		animator.ResetTrigger("Show");
		animator.ResetTrigger("Hide");
		animator.ResetTrigger("ShowPopup");
		animator.ResetTrigger("HidePopup");
	}

    public void OnExited()
    {
		if (WasShownFromMainMenu) {
			UIManager.Instance.ShowMainMenuUI(true);
		} else {
        	UIManager.Instance.ShowGameOverUI(GameManager.Instance.isNewHighscore, false);
		}
    }

    void Update()
    {
        if (isBingoOnCooldown)
        {
            ticker -= Time.deltaTime;
            if (ticker <= 0)
            {
                // Each step adds Constants.MINUS_ONE_SECOND. When the seconds component goes
                // negative, ConfigureDisplayMode recomputes the countdown from the completion time
                // and may switch back to the card. Otherwise the text updates and the next step
                // waits one second.
                countdownTimeSpan = countdownTimeSpan.Add(Constants.MINUS_ONE_SECOND);
                if (countdownTimeSpan.Seconds < 0)
                {
                    ConfigureDisplayMode();
                }
                else
                {
                    UpdateCountdownText();
                    ticker = 1f;
                }
            }
        }
    }

    void UpdateCountdownText()
    {
        // Example: 3 h 5 min 9 s shows as "03:05:09". The days component is not shown.
        countdownText.text = countdownTimeSpan.Hours.ToString("D2") + ":" + countdownTimeSpan.Minutes.ToString("D2") + ":" + countdownTimeSpan.Seconds.ToString("D2");
    }
}
