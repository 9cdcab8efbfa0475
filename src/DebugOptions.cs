/*
 * Developer switches, all off in a normal build.
 */
public static class DebugOptions {
	public static bool InfiniteCarrots = false;
	public static bool UnlockAllBunnies = false;
	public static bool DisableBingo = false;
	public static bool EasyBingo = false;
	public static bool NoBingoCooldown = false;
	public static bool ForceNewBingoCard = false;
	public static bool ForceCarrotArcs = false;
	public static bool InfiniteGifts = false;
	// When ForceLanguage is set, LanguageManager reports Language instead of the device's.
	public static bool ForceLanguage = false;
	public static Language Language = Language.English;
}
