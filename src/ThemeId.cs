/// <summary>
/// The themes a bunny can carry; ThemeManager looks up its Theme by this id.
/// </summary>
public enum ThemeId {
    Default,
    Easter,
    Frosty,
    Ruski,
    Viking,
    Matryoshka,
    Disco,
    Idol,
    MoneyGod
}
