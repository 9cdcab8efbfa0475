/// <summary>
/// Bingo difficulty levels, with underlying values 0 for Easy up to 2 for Hard.
/// </summary>
public enum BingoDifficulty
{
    Easy,
    Medium,
    Hard
}
