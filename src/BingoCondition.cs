/// <summary>
/// Goal kinds a bingo tile checks; Verify treats Points like Score.
/// </summary>
public enum BingoCondition
{
    Buy,
    Carrots,
    Hops,
    Mountain,
    Points,
    Score
}
