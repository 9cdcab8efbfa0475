/*
 * Builds and tracks a three-by-three bingo card of challenge tiles for one difficulty, plus the
 * reward it pays out. Generate draws nine tiles from a fixed pool of conditions, per-difficulty
 * target values and candidate bunnies, removing each draw from its pool. CheckForNewMatches is fed
 * each run's results, reports which tiles matched, and latches the first completed row, column or
 * diagonal as the winning line. A reward is created lazily on first completion, either a locked
 * bunny skin or a carrot amount. It is applied through Claim on one of the two BingoReward
 * subclasses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class BingoCard
{
    private static List<BunniesManager.BunnyId> easyShopBunnies;
    private static List<BunniesManager.BunnyId> mediumShopBunnies;
    private static List<BunniesManager.BunnyId> hardShopBunnies;

    /// <summary>
    /// Shop bunnies by tier: two easy, six medium, six hard. They seed the Buy conditions and the
    /// optional bunny requirements.
    /// </summary>
    static BingoCard()
    {
        easyShopBunnies = new List<BunniesManager.BunnyId>(7);
        easyShopBunnies.Add(BunniesManager.BunnyId.SPOOKYBUNNY);
        easyShopBunnies.Add(BunniesManager.BunnyId.POOBUNNY);

        mediumShopBunnies = new List<BunniesManager.BunnyId>(7);
        mediumShopBunnies.Add(BunniesManager.BunnyId.SHINYBUNNY);
        mediumShopBunnies.Add(BunniesManager.BunnyId.RETROBUNNY);
        mediumShopBunnies.Add(BunniesManager.BunnyId.GHOSTBUNNY);
        mediumShopBunnies.Add(BunniesManager.BunnyId.SENIORBUNNY);
        mediumShopBunnies.Add(BunniesManager.BunnyId.UNICORNBUNNY);
        mediumShopBunnies.Add(BunniesManager.BunnyId.PIRATEBUNNY);

        hardShopBunnies = new List<BunniesManager.BunnyId>(7);
        hardShopBunnies.Add(BunniesManager.BunnyId.FROSTYBUNNY);
        hardShopBunnies.Add(BunniesManager.BunnyId.CAVEBUNNY);
        hardShopBunnies.Add(BunniesManager.BunnyId.PRINCESSBUNNY);
        hardShopBunnies.Add(BunniesManager.BunnyId.BOSSBUNNY);
        hardShopBunnies.Add(BunniesManager.BunnyId.GLADIATORBUNNY);
        hardShopBunnies.Add(BunniesManager.BunnyId.ASTROBUNNY);
    }
    
    /// <summary>
    /// Tiles are stored row-major, so index = 3*row + column.
    /// </summary>
    public const int NUM_TILES = 9;
    private BingoTile[] tiles;
    private BingoDifficulty difficulty;

    public BingoTile[] Tiles => tiles;

    private bool isCompleted;
    public bool IsCompleted => isCompleted;

    /// <summary>
    /// Stays null until a line is completed.
    /// </summary>
    private int[] winningCombination;
    public int[] WinningCombination => winningCombination;

    private BingoReward reward;
    public BingoReward Reward => reward;

    /// <summary>
    /// Tiles start null; Generate must run before Tiles or CheckForNewMatches are used.
    /// </summary>
    public BingoCard(BingoDifficulty difficulty)
    {
        this.difficulty = difficulty;
        this.tiles = new BingoTile[NUM_TILES];
    }

    /// <summary>
    /// Only fills the tiles; the reward comes from GenerateReward or from the first completion.
    /// </summary>
    public void Generate()
    {
        GenerateTiles();
    }

    private void GenerateTiles()
    {
        List<BunniesManager.BunnyId> bunnies = GetListOfBunnies(difficulty);
        // Ten condition slots serve nine tiles; each draw removes its slot, so exactly one slot
        // goes unused.
        List<BingoCondition> conditions = GetListOfConditions(difficulty);
        List<BunniesManager.BunnyId> bunniesLeftToBuy = GetListOfBunniesLeftToBuy(difficulty);

        // Each list shrinks as values are drawn, so a value is used at most once per condition on
        // a card. An emptied list makes its condition ineligible in the reroll loops below.
        Dictionary<BingoCondition, List<int>> conditionValuesTable = new Dictionary<BingoCondition, List<int>>();
        conditionValuesTable.Add(BingoCondition.Carrots, GetConditionValues(BingoCondition.Carrots, difficulty));
        conditionValuesTable.Add(BingoCondition.Hops, GetConditionValues(BingoCondition.Hops, difficulty));
        conditionValuesTable.Add(BingoCondition.Points, GetConditionValues(BingoCondition.Points, difficulty));
        conditionValuesTable.Add(BingoCondition.Mountain, GetConditionValues(BingoCondition.Mountain, difficulty));

        for (int i = 0; i < tiles.Length; i++)
        {
            int conditionIndex = UnityEngine.Random.Range(0, conditions.Count);
            BingoCondition condition = conditions[conditionIndex];
            conditions.RemoveAt(conditionIndex);
            // A drawn non-Buy condition whose values are used up is replaced by a random non-Buy
            // condition that still has values.
            while (condition != BingoCondition.Buy && conditionValuesTable[condition].Count == 0)
            {
                condition = GetRandomNonBuyBingoCondition();
            }
            BunniesManager.BunnyId? bunny = null;
            if (condition == BingoCondition.Buy)
            {
                // With nothing left to buy, the tile falls back to a random non-Buy condition that
                // still has values.
                if (bunniesLeftToBuy.Count == 0)
                {
                    condition = GetRandomNonBuyBingoCondition();
                    while (conditionValuesTable[condition].Count == 0)
                    {
                        condition = GetRandomNonBuyBingoCondition();
                    }
                }
                else
                {
                    int bunnyIndex = UnityEngine.Random.Range(0, bunniesLeftToBuy.Count);
                    bunny = bunniesLeftToBuy[bunnyIndex];
                    // Removing the bunny keeps two Buy tiles from naming the same bunny.
                    bunniesLeftToBuy.RemoveAt(bunnyIndex);
                }
            }

            if (condition == BingoCondition.Points || condition == BingoCondition.Score || condition == BingoCondition.Hops || condition == BingoCondition.Mountain)
            {
                // Half the time, the tile also names a bunny to play as, drawn without repeats;
                // Carrots and Buy tiles never get one here.
                if (Random.value <= 0.5f && bunnies.Count > 0)
                {
                    int bunnyIndex = UnityEngine.Random.Range(0, bunnies.Count);
                    bunny = bunnies[bunnyIndex];
                    bunnies.RemoveAt(bunnyIndex);
                }
            }

            // Buy tiles keep -1, since their goal is the bunny and not a number.
            int value = -1;
            if (condition != BingoCondition.Buy)
            {
                List<int> values = conditionValuesTable[condition];
                int valueIndex = UnityEngine.Random.Range(0, values.Count);
                value = values[valueIndex];
                values.RemoveAt(valueIndex);
            }

            BingoTile tile = new BingoTile(bunny, condition, value);
            // This debug option replaces each tile with a one-mountain or one-carrot goal after
            // the normal draws have already consumed the pools.
            if (DebugOptions.EasyBingo)
            {
                if (UnityEngine.Random.value <= 0.5f)
                {
                    tile = new BingoTile(null, BingoCondition.Mountain, 1);
                }
                else
                {
                    tile = new BingoTile(null, BingoCondition.Carrots, 1);
                } 
            }
            tiles[i] = tile;
        }
    }

    public void GenerateReward()
    {
        Bunny lockedBingoBunny = BingoSystemController.instance.GetRandomLockedBingoBunny();
        // Half the time, when a locked bingo bunny exists, the reward is that bunny's skin;
        // otherwise it is carrots.
        if (UnityEngine.Random.value <= 0.5f && lockedBingoBunny != null)
        {
            reward = new BingoSkinReward(lockedBingoBunny.bunnyId);
        }
        else
        {
            float randomValue = UnityEngine.Random.value;
            int rewardValue = 0;
            // Roughly even thirds: values up to 0.33 give 30, up to 0.67 give 100, and the rest
            // give 300.
            if (randomValue <= 0.33f)
            {
                rewardValue = 30;
            }
            else if (randomValue <= 0.67f)
            {
                rewardValue = 100;
            }
            else
            {
                rewardValue = 300;
            }
            reward = new BingoCarrotReward(rewardValue);
        }
    }

    /// <summary>
    /// Verifies every tile against one run's results and returns the indices whose Verify returned
    /// true. The line checks read each tile's IsCompleted flag. The first completed line found
    /// fixes winningCombination, and later calls never replace it.
    /// </summary>
    public int[] CheckForNewMatches(BunniesManager.BunnyId bunny, int score, int mountainReached, int numCarrots, int numHops, int numSuperHops)
    {
        List<int> newMatches = new List<int>();
        for(int i = 0; i < tiles.Length; i++)
        {
            if (tiles[i].Verify(bunny, score, mountainReached, numCarrots, numHops, numSuperHops))
            {
                newMatches.Add(i);
            }
        }

        List<int> combo = new List<int>();
        bool found = true;
        // Check rows
        for (int i = 0; i < 3; i++)
        {
            combo.Clear();
            found = true;
            for (int j = 0; j < 3; j++)
            {
                // Row i covers indices 3i to 3i+2; for i = 1 that is 3, 4 and 5.
                combo.Add(3*i + j);
                if (!tiles[3*i + j].IsCompleted)
                {
                    found = false;
                }
            } 
            // Breaking at the first full row leaves that row in combo; if no row is full, found
            // ends false after the last row.
            if (found)
            {
                break;
            }
        }

        // Only the first completion records a line, so a full row wins over any column or diagonal
        // completed at the same time.
        if (found && !isCompleted)
        {
            isCompleted = true;
            winningCombination = combo.ToArray();
        }

        // Check Columns
        for (int i = 0; i < 3; i++)
        {
            combo.Clear();
            found = true;
            for (int j = 0; j < 3; j++)
            {
                // Column i covers i, i+3 and i+6; for i = 1 that is 1, 4 and 7.
                combo.Add(3*j + i);
                if (!tiles[3*j + i].IsCompleted)
                {
                    found = false;
                }
            } 
            if (found)
            {
                break;
            }
        }
        
        if (found && !isCompleted)
        {
            isCompleted = true; 
            winningCombination = combo.ToArray();
        }
        
        // Check Diagonals
        if (!isCompleted && tiles[0].IsCompleted && tiles[4].IsCompleted && tiles[8].IsCompleted)
        {
            isCompleted = true;
            winningCombination = new[] {0, 4, 8};
        }
        // The anti-diagonal is checked after the main diagonal, so 0, 4, 8 wins when both are
        // full.
        if (!isCompleted && tiles[2].IsCompleted && tiles[4].IsCompleted && tiles[6].IsCompleted)
        {
            isCompleted = true;
            winningCombination = new[] {2, 4, 6};
        }

        // Once completed, the reward is created on first need and passed to the UI on every later
        // call.
        if (isCompleted)
        {
            if (reward == null)
            {
                GenerateReward();
            }
            BingoUIController.instance.SetReward(reward);
        }

        return newMatches.ToArray();
    }
    
    
    /// <summary>
    /// Starts from the owned bunnies. About a third of the time it also adds the unowned easy shop
    /// bunnies for Easy and Medium cards, or the unowned medium ones for Hard cards.
    /// </summary>
    private List<BunniesManager.BunnyId> GetListOfBunnies(BingoDifficulty difficulty)
    {
        List<BunniesManager.BunnyId> ownedBunnies = BunniesManager.Instance.GetListOfOwnedBunnies();

        if (UnityEngine.Random.value <= 0.33f)
        {
            switch (difficulty)
            {
                case BingoDifficulty.Easy:
                    foreach(BunniesManager.BunnyId easyBunny in easyShopBunnies)
                    {
                        if (!BunniesManager.Instance.GetBunny(easyBunny).IsOwned)
                        {
                            ownedBunnies.Add(easyBunny);
                        }
                    }
                    break;
                case BingoDifficulty.Medium:
                    foreach(BunniesManager.BunnyId easyBunny in easyShopBunnies)
                    {
                        if (!BunniesManager.Instance.GetBunny(easyBunny).IsOwned)
                        {
                            ownedBunnies.Add(easyBunny);
                        }
                    }
                    break;
                case BingoDifficulty.Hard:
                    foreach(BunniesManager.BunnyId mediumBunny in mediumShopBunnies)
                    {
                        if (!BunniesManager.Instance.GetBunny(mediumBunny).IsOwned)
                        {
                            ownedBunnies.Add(mediumBunny);
                        }
                    }
                    break;
            }
        }

        return ownedBunnies;
    }

    private List<BingoCondition> GetListOfConditions(BingoDifficulty difficulty)
    {
        // Two slots for each of five conditions; Score appears neither here nor in
        // GetRandomNonBuyBingoCondition.
        return new List<BingoCondition>()
        {
            BingoCondition.Buy,
            BingoCondition.Buy,
            BingoCondition.Carrots,
            BingoCondition.Carrots,
            BingoCondition.Hops,
            BingoCondition.Hops,
            BingoCondition.Mountain,
            BingoCondition.Mountain,
            BingoCondition.Points,
            BingoCondition.Points
        };
    }

    /// <summary>
    /// Target values per difficulty and condition. Any other pair, such as Buy, gets an empty list,
    /// which the generation loops treat as unusable.
    /// </summary>
    private List<int> GetConditionValues(BingoCondition condition, BingoDifficulty difficulty)
    {
        switch (difficulty)
        {
            case BingoDifficulty.Easy:
                switch (condition)
                {
                    case BingoCondition.Carrots:
                        return new List<int>() { 20, 30, 40 };
                    case BingoCondition.Mountain:
                        return new List<int>() { 2, 3 };
                    case BingoCondition.Hops:
                        return new List<int>() { 10, 20, 30 };
                    case BingoCondition.Points:
                        return new List<int>() { 20, 30, 40 };
                }
                break;
            case BingoDifficulty.Medium:
                switch (condition)
                {
                    case BingoCondition.Carrots:
                        return new List<int>() { 50, 60, 70 };
                    case BingoCondition.Mountain:
                        return new List<int>() { 4, 5, 6 };
                    case BingoCondition.Hops:
                        return new List<int>() { 40, 50 };
                    case BingoCondition.Points:
                        return new List<int>() { 100, 200, 300 };
                }
                break;
            case BingoDifficulty.Hard:
                switch (condition)
                {
                    case BingoCondition.Carrots:
                        return new List<int>() { 90, 100, 110 };
                    case BingoCondition.Mountain:
                        return new List<int>() { 7, 8, 9 };
                    case BingoCondition.Hops:
                        return new List<int>() { 70, 80 };
                    case BingoCondition.Points:
                        return new List<int>() { 700, 800, 900 };
                }
                break;
        }

        return new List<int>();
    }

    /// <summary>
    /// Returns the unowned bunnies of the card's tier, falling back tier by tier to lower ones when
    /// all are owned. Easy has no fallback, and an unlisted difficulty gives an empty list.
    /// </summary>
    private List<BunniesManager.BunnyId> GetListOfBunniesLeftToBuy(BingoDifficulty difficulty)
    {
        List<BunniesManager.BunnyId> bunniesLeftToBuy = new List<BunniesManager.BunnyId>(7);
        switch (difficulty)
        {
            case BingoDifficulty.Easy:
                foreach (BunniesManager.BunnyId easyBunny in easyShopBunnies)
                {
                    if (!BunniesManager.Instance.GetBunny(easyBunny).IsOwned)
                    {
                        bunniesLeftToBuy.Add(easyBunny);
                    }
                }
                return bunniesLeftToBuy;
            case BingoDifficulty.Medium:
                // First Medium Bunnies
                foreach (BunniesManager.BunnyId mediumBunny in mediumShopBunnies)
                {
                    if (!BunniesManager.Instance.GetBunny(mediumBunny).IsOwned)
                    {
                        bunniesLeftToBuy.Add(mediumBunny);
                    }
                }
                // Then if all medium bunnies are owned, get easy ones
                if (bunniesLeftToBuy.Count == 0)
                {
                    foreach (BunniesManager.BunnyId easyBunny in easyShopBunnies)
                    {
                        if (!BunniesManager.Instance.GetBunny(easyBunny).IsOwned)
                        {
                            bunniesLeftToBuy.Add(easyBunny);
                        }
                    }
                    return bunniesLeftToBuy;
                }

                return bunniesLeftToBuy;
            case BingoDifficulty.Hard:
                // First Hard Bunnies
                foreach (BunniesManager.BunnyId hardBunny in hardShopBunnies)
                {
                    if (!BunniesManager.Instance.GetBunny(hardBunny).IsOwned)
                    {
                        bunniesLeftToBuy.Add(hardBunny);
                    }
                }
                // Then if all hard bunnies are owned, get medium ones
                if (bunniesLeftToBuy.Count == 0)
                {
                    foreach (BunniesManager.BunnyId mediumBunny in mediumShopBunnies)
                    {
                        if (!BunniesManager.Instance.GetBunny(mediumBunny).IsOwned)
                        {
                            bunniesLeftToBuy.Add(mediumBunny);
                        }
                    }
                    // Then if all medium bunnies are owned, get easy ones
                    if (bunniesLeftToBuy.Count == 0)
                    {
                        foreach (BunniesManager.BunnyId easyBunny in easyShopBunnies)
                        {
                            if (!BunniesManager.Instance.GetBunny(easyBunny).IsOwned)
                            {
                                bunniesLeftToBuy.Add(easyBunny);
                            }
                        }
                        return bunniesLeftToBuy;
                    }
                    return bunniesLeftToBuy;
                }
                return bunniesLeftToBuy;
        }

        return bunniesLeftToBuy;
    }

    /// <summary>
    /// Splits Random.value into four equal ranges: up to 0.25 gives Carrots, up to 0.5 Hops, up to
    /// 0.75 Mountain, and the rest Points.
    /// </summary>
    private BingoCondition GetRandomNonBuyBingoCondition()
    {
        float randomValue = Random.value;
        if (randomValue <= 0.25f)
        {
            return BingoCondition.Carrots;
        }

        if (randomValue <= 0.5f)
        {
            return BingoCondition.Hops;
        }

        if (randomValue <= 0.75f)
        {
            return BingoCondition.Mountain;
        }
        
        return BingoCondition.Points;
    }
}

/// <summary>
/// Reward paid when a card completes; each subclass applies it through Claim.
/// </summary>
[Serializable]
public abstract class BingoReward
{
    public abstract void Claim();
}

[Serializable]
public class BingoCarrotReward : BingoReward
{
    private int value;

    public BingoCarrotReward(int value)
    {
        this.value = value;
    }

    public int Value => value;

    public override void Claim()
    {
        // Adds to the carrot balance, then saves player data.
        PlayerDataManager.Instance.Carrots += value;
        PlayerDataManager.Instance.SaveData();
    }
}

[Serializable]
public class BingoSkinReward : BingoReward
{
    private BunniesManager.BunnyId skinId;

    public BingoSkinReward(BunniesManager.BunnyId skinId)
    {
        this.skinId = skinId;
    }

    public BunniesManager.BunnyId SkinId => skinId;

    public override void Claim()
    {
        // Grants ownership of the skin's bunny and sets the flag for newly available bunnies.
        PlayerDataManager.Instance.SetBunnyOwnership(skinId, true);
        PlayerDataManager.Instance.NewBunniesAvailable = true;
    }
}
