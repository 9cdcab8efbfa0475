using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class BingoSystemController : MonoBehaviour
{
    #region Singleton implementation
    public static BingoSystemController instance;
    #endregion
    // In seconds
    public const int BINGO_COOLDOWN = 24 * 3600;

    // Bingo card file path is inside persistent data path + /bingo.txt
    // Reference: https://docs.unity3d.com/ScriptReference/Application-persistentDataPath.html
    private const string BINGO_CARD_SAVE_PATH = "/bingo.txt";

    ///////////////////////////
    //  Bingo winning phase  //
    ///////////////////////////
    private const float DELAY_TO_START_STAMPING = 1.333f;
    // Give time to finish stamping animation
    private const float DELAY_BETWEEN_EVERY_STAMP = 0.5f;
    // Delay that allows to see better bingo card stamped and what it gets you
    private const float DELAY_AFTER_LAST_STAMP = 1.0f;
    // Give time to bunny to be seen as it pops up on the screen
    private const float DELAY_TO_START_STAMP_ANIMATIONS = 1f;
    // Duration of stamp flashing show to display stamp win
    private const float DURATION_OF_STAMP_FLASHING = 0.5f;
    // Delay to be applied in between every stamp win display
    private const float DELAY_BETWEEN_STAMP_ANIMATIONS = 0.15f;

    private BingoCard currentCard;
    public BingoCard CurrentCard { get { return currentCard; } }
    public bool IsBingoAvailable
    {
        get
        {
            // Taking the test variable into account
            if (DebugOptions.NoBingoCooldown)
            {
                return true;
            }
            DateTime currentTime = DateTime.Now;
            TimeSpan difference = currentTime - PlayerDataManager.Instance.LastTimeBingoCardWasCompleted;
            return difference.TotalSeconds > BINGO_COOLDOWN;
        }
    }

    [SerializeField]
    private Bunny[] bingoBunnies;

    private void Awake()
    {
        instance = this;
        LoadCard();
    }

    private void Start()
    {
        BingoUIController.instance.SetCard(currentCard);
    }

    // Load bingo card data from file, or if there is none, generate a new one that will automatically be saved to a file
    private void LoadCard()
    {
        if (!File.Exists(Application.persistentDataPath + BINGO_CARD_SAVE_PATH) || DebugOptions.ForceNewBingoCard)
        {
            // Generate new card on first play (with Easy difficulty)
            currentCard = new BingoCard(BingoDifficulty.Easy);
            currentCard.Generate();

            SaveCard();
        }
        else
        {
            using (FileStream fs = new FileStream(Application.persistentDataPath + BINGO_CARD_SAVE_PATH, FileMode.Open))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                currentCard = (BingoCard)formatter.Deserialize(fs);
            }
        }
    }

    // Save bingo card data to file
    private void SaveCard()
    {
        if (currentCard != null)
        {
            using (FileStream fs = new FileStream(Application.persistentDataPath + BINGO_CARD_SAVE_PATH, FileMode.Create))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(fs, currentCard);
            }
        }
    }

    public void OnResetPlayerData()
    {
        // Clear data by generating a new bingo card with easy difficulty
        currentCard = new BingoCard(BingoDifficulty.Easy);
        currentCard.Generate();
        SaveCard();
        BingoUIController.instance.SetCard(currentCard);
    }

    // Check for new matches by pickup/card type, for each active tile, checking the bunny/character match if the type matches
    public bool CheckForNewMatches(BunniesManager.BunnyId bunny,
                                 int score,
                                 int mountainReached,
                                 int numCarrots,
                                 int numHops,
                                 int numSuperHops)
    {
        int[] matches = currentCard.CheckForNewMatches(bunny, score, mountainReached, numCarrots, numHops, numSuperHops);
        SaveCard();
        
        if (matches.Length>0)
        {
            int[] matchesToStamp;
            if (currentCard.IsCompleted)
            {
                int[] winningCombination = currentCard.WinningCombination;

                List<int> listMatchesToStamp = new List<int>(BingoCard.NUM_TILES);
                for (int i = 0; i < matches.Length; i++)
                {
                    for (int j = 0; j < winningCombination.Length; j++)
                    {
                        if (matches[i] == winningCombination[j])
                        {
                            listMatchesToStamp.Add(winningCombination[j]);
                            break;
                        }
                    }
                }

                matchesToStamp = listMatchesToStamp.ToArray();
            }
            else
            {
                matchesToStamp = matches;
            }

            UIManager.Instance.ShowBingoUI(false);
            StartCoroutine(StampCoroutine(matchesToStamp));

            return true;
        }
        
        return false;
    }

    
    private IEnumerator StampCoroutine(int[] indicesOfTilesToStamp)
    {
        // Wait until all tiles are onscreen before starting to stamp
        yield return new WaitForSeconds(DELAY_TO_START_STAMPING);

        // Stamp matches
        int numTilesToStamp = indicesOfTilesToStamp.Length;
        for (int i = 0; i < numTilesToStamp; i++)
        {
            Debug.Log("StampTile");
            BingoUIController.instance.StampTile(indicesOfTilesToStamp[i]);
            // NOTE : Extra delay in between stamps, not applied to last stamp
            if (i < numTilesToStamp - 1)
            {
                yield return new WaitForSeconds(DELAY_BETWEEN_EVERY_STAMP);
            }
        }

        // Bingo! Reveal reward
        if (currentCard.IsCompleted)
        {
            int[] winningCombination = currentCard.WinningCombination;
            
            // Flash winning tiles
            yield return new WaitForSeconds(DELAY_AFTER_LAST_STAMP);
            for (int i = 0; i < winningCombination.Length; i++)
            {
                BingoUIController.instance.PlayStampAnimation(winningCombination[i]);
                yield return new WaitForSeconds(DELAY_BETWEEN_STAMP_ANIMATIONS);
            }

            // Some delay so stamp flash can be appreciated
            yield return new WaitForSeconds(DURATION_OF_STAMP_FLASHING);

            // Trigger revealing animation and reward claiming
            SfxManager.Instance.PlaySfx(SfxManager.SfxAudioId.BINGOREWARD, 0f);
            BingoUIController.instance.PlayRewardAnimation();
            // Claim the reward (within Bingo Card class)
            currentCard.Reward.Claim();

            // Generate new card
            GenerateNewBingoCard();

            PlayerDataManager.Instance.LastTimeBingoCardWasCompleted = DateTime.Now;

            GooglePlayGamesManager.Instance.TriggerAchievement(GooglePlayGamesManager.FatBunnyAchievements.Bingo);
        }
        // No bingo
        else
        {
            yield return new WaitForSeconds(DELAY_AFTER_LAST_STAMP);
            
            // Allow going back to main menu now that all matches have been marked
            BingoUIController.instance.ShowBackButton();
        }
    }

    private void GenerateNewBingoCard()
    {
        if (currentCard != null && currentCard.Reward is BingoSkinReward)
        {
            PlayerDataManager.Instance.NumBingoCardsCompleted++;
        }

        BingoDifficulty difficulty;
        int numBingoCardsCompleted = PlayerDataManager.Instance.NumBingoCardsCompleted;
        if (numBingoCardsCompleted <= 1)
        {
            difficulty = BingoDifficulty.Easy;
        }
        else if (numBingoCardsCompleted <= 4)
        {
            difficulty = BingoDifficulty.Medium;
        }
        else
        {
            difficulty = BingoDifficulty.Hard;
        }

        currentCard = new BingoCard(difficulty);
        currentCard.Generate();
        SaveCard();
    }

    public void OnOldRewardHidden()
    {
        BingoUIController.instance.SetCard(currentCard);
    }

    public void OnNewBingoCardShown()
    {
        BingoUIController.instance.HideBackButton(true);
        BingoUIController.instance.ShowBackButton();
    }

    public Bunny GetRandomLockedBingoBunny()
    {
        List<Bunny> lockedBunnies = new List<Bunny>();
        foreach (Bunny bunny in bingoBunnies)
        {
            if (!bunny.IsOwned) lockedBunnies.Add(bunny);
        }

        if (lockedBunnies.Count == 0) return null;
        return lockedBunnies[UnityEngine.Random.Range(0, lockedBunnies.Count)];
    }
}
