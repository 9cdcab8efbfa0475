/// <summary>
/// Lists the languages: English and two Chinese scripts.
/// </summary>
public enum Language { English, ChineseSimplified, ChineseTraditional }
