using System;

/// <summary>
/// One goal of a bingo card, saved with the card. Buy is met once its bunny is owned; the others
/// when a round reaches Value (the mountain counted from 1, as shown in game), played with Bunny
/// when a bunny is set.
/// </summary>
[Serializable]
public class BingoTile
{
    private BunniesManager.BunnyId? bunny;
    private BingoCondition condition;
    private int? value;
    private bool isCompleted;

    public BunniesManager.BunnyId? Bunny => bunny;
    public BingoCondition Condition => condition;
    public int? Value => value;
    public bool IsCompleted => isCompleted;

    public BingoTile(BunniesManager.BunnyId? bunny, BingoCondition condition, int value)
    {
        this.bunny = bunny;
        this.condition = condition;
        this.value = value;
    }

    /// <summary>
    /// Returns true only when this round newly completes the tile.
    /// </summary>
    public bool Verify(BunniesManager.BunnyId bunny, int score, int mountain, int carrots, int hops, int superHops)
    {
        if (isCompleted)
        {
            return false;
        }

        if (condition == BingoCondition.Buy)
        {
            isCompleted = PlayerDataManager.Instance.GetBunnyOwnership(this.bunny.Value);
        }
        else if (this.bunny == null || this.bunny == bunny)
        {
            switch (condition)
            {
                case BingoCondition.Carrots:
                    isCompleted = carrots >= value;
                    break;
                case BingoCondition.Hops:
                    isCompleted = hops >= value;
                    break;
                case BingoCondition.Mountain:
                    isCompleted = mountain + 1 >= value;
                    break;
                case BingoCondition.Points:
                case BingoCondition.Score:
                    isCompleted = score >= value;
                    break;
            }
        }

        return isCompleted;
    }
}
