/*
 * Loads localized UI strings from a languages XML resource into a lookup keyed by
 * LocalizableElementId, and keeps one instance alive across scenes through the static Instance
 * field. Awake enforces the single instance and creates two empty dictionaries. Start registers
 * every XML string id against its enum value before it parses the XML, because parsing translates
 * each XML id through that registration table. Which language section is read depends on
 * LanguageManager's system language, with English as the fallback. After Start,
 * GetLocalizedElement answers lookups and returns an empty string for any id the chosen language
 * did not supply.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;


// This script will store localized strings in key/value pairs where the
// keys are enum references
public class LocalizationDictionary : MonoBehaviour {
	/// <summary>
	/// Maps the id attribute text of each XML child element to its enum value. Keys are matched
	/// exactly, case included, so ids in the XML must be spelled exactly as they are registered
	/// here.
	/// </summary>
	private Dictionary<string, LocalizableElementId> xmlIdsToLocalizeableElementIds;
	/// <summary>
	/// Final lookup from enum value to the text of the loaded language, filled once in Start. For
	/// Image-type UI elements, LocalizationManager treats the stored text as a Resources path to a
	/// sprite.
	/// </summary>
	private Dictionary<LocalizableElementId, string> localizedElements;

	/// <summary>
	/// Set by the first instance to run Awake. It is null before that, and lookups made through it
	/// between Awake and Start find an empty dictionary.
	/// </summary>
	public static LocalizationDictionary Instance;

	void Awake () {
		// only instantiate once
		if (Instance == null) {
			// The first instance claims the slot and is marked to persist across scene loads.
			Instance = this;
			// Keeping this GameObject across scenes also keeps the filled dictionaries, so the XML
			// is parsed only once per run.
			DontDestroyOnLoad(this.gameObject);
		} else if (Instance != this) {
			// A later copy, such as one in a scene loaded afterwards, destroys its whole
			// GameObject. The return stops it from allocating dictionaries of its own.
			Destroy(gameObject);
			return;
		}

		// Make sure object stays through all scenes
		DontDestroyOnLoad(gameObject);

		// The tables are created here rather than in Start so they exist as soon as the instance
		// is registered. A lookup made before Start then gets the logged empty-string result
		// instead of a null reference.
		xmlIdsToLocalizeableElementIds = new Dictionary<string, LocalizableElementId>();
		localizedElements = new Dictionary<LocalizableElementId, string>();
	}

	// Use this for initialization
	void Start () {
		// fill xmlNames to localizedString dictionary to build language.xml and dictionary
		FillXmlNamesToLocalizedStrings();
		// fill up the dictionary with the correct language
		FillLocalizedStrings();
	}

	/// <summary>
	/// Registers the fixed table from XML id to enum value. Dictionary.Add throws ArgumentException
	/// on a repeated key, so each string here must be unique. A new localizable element needs both
	/// an enum value and a line here; otherwise any XML entry carrying its id stops loading with a
	/// KeyNotFoundException in FillLocalizedStrings.
	/// </summary>
	private void FillXmlNamesToLocalizedStrings() {
		// fill xmlstringIds to localizeableElementIds
		this.xmlIdsToLocalizeableElementIds.Add("AreYouSure", LocalizableElementId.AreYouSure);
		this.xmlIdsToLocalizeableElementIds.Add("Art", LocalizableElementId.Art);
		this.xmlIdsToLocalizeableElementIds.Add("Audio", LocalizableElementId.Audio);
		this.xmlIdsToLocalizeableElementIds.Add("Bingo", LocalizableElementId.Bingo);
		this.xmlIdsToLocalizeableElementIds.Add("BingoBunnies", LocalizableElementId.BingoBunnies);
		this.xmlIdsToLocalizeableElementIds.Add("Buy", LocalizableElementId.Buy);
		this.xmlIdsToLocalizeableElementIds.Add("BuyThisBunny", LocalizableElementId.BuyThisBunny);
		this.xmlIdsToLocalizeableElementIds.Add("By", LocalizableElementId.By);
		this.xmlIdsToLocalizeableElementIds.Add("CarrotStore", LocalizableElementId.CarrotStore);
		this.xmlIdsToLocalizeableElementIds.Add("CollectCarrots", LocalizableElementId.CollectCarrots);
		this.xmlIdsToLocalizeableElementIds.Add("CollectCarrotsWith", LocalizableElementId.CollectCarrotsWith);
		this.xmlIdsToLocalizeableElementIds.Add("Continue", LocalizableElementId.Continue);
		this.xmlIdsToLocalizeableElementIds.Add("Credits", LocalizableElementId.Credits);
		this.xmlIdsToLocalizeableElementIds.Add("DeleteEverything", LocalizableElementId.DeleteEverything);
		this.xmlIdsToLocalizeableElementIds.Add("Developed", LocalizableElementId.Developed);
		this.xmlIdsToLocalizeableElementIds.Add("ExclamationMark", LocalizableElementId.ExclamationMark);
		this.xmlIdsToLocalizeableElementIds.Add("Feedback", LocalizableElementId.Feedback);
		this.xmlIdsToLocalizeableElementIds.Add("Gachapon", LocalizableElementId.Gachapon);
		this.xmlIdsToLocalizeableElementIds.Add("GameOver", LocalizableElementId.GameOver);
		this.xmlIdsToLocalizeableElementIds.Add("GetHops", LocalizableElementId.GetHops);
		this.xmlIdsToLocalizeableElementIds.Add("GetHopsWith", LocalizableElementId.GetHopsWith);
		this.xmlIdsToLocalizeableElementIds.Add("GetPoints", LocalizableElementId.GetPoints);
		this.xmlIdsToLocalizeableElementIds.Add("GetPointsWith", LocalizableElementId.GetPointsWith);
		this.xmlIdsToLocalizeableElementIds.Add("GetCarrots", LocalizableElementId.GetCarrots);
		this.xmlIdsToLocalizeableElementIds.Add("GotIt", LocalizableElementId.GotIt);
		this.xmlIdsToLocalizeableElementIds.Add("Groovy", LocalizableElementId.Groovy);
		this.xmlIdsToLocalizeableElementIds.Add("HeadStart", LocalizableElementId.HeadStart);
		this.xmlIdsToLocalizeableElementIds.Add("HighScore", LocalizableElementId.HighScore);
		this.xmlIdsToLocalizeableElementIds.Add("HoldAndRelease", LocalizableElementId.HoldAndRelease);
		this.xmlIdsToLocalizeableElementIds.Add("Loading", LocalizableElementId.Loading);
		this.xmlIdsToLocalizeableElementIds.Add("MountainBunnies", LocalizableElementId.MountainBunnies);
		this.xmlIdsToLocalizeableElementIds.Add("NewHighScore", LocalizableElementId.NewHighScore);
		this.xmlIdsToLocalizeableElementIds.Add("NotEnoughCarrots", LocalizableElementId.NotEnoughCarrots);
		this.xmlIdsToLocalizeableElementIds.Add("NumCarrots", LocalizableElementId.NumCarrots);
		this.xmlIdsToLocalizeableElementIds.Add("NumPoints", LocalizableElementId.NumPoints);
		this.xmlIdsToLocalizeableElementIds.Add("OK", LocalizableElementId.OK);
		this.xmlIdsToLocalizeableElementIds.Add("PowerUpAlreadyActivated", LocalizableElementId.PowerUpAlreadyActivated);
		this.xmlIdsToLocalizeableElementIds.Add("PremiumBunnies", LocalizableElementId.PremiumBunnies);
		this.xmlIdsToLocalizeableElementIds.Add("PreviewYourJump", LocalizableElementId.PreviewYourJump);
		this.xmlIdsToLocalizeableElementIds.Add("Programming", LocalizableElementId.Programming);
		this.xmlIdsToLocalizeableElementIds.Add("QuestionMark", LocalizableElementId.QuestionMark);
		this.xmlIdsToLocalizeableElementIds.Add("ReachMountain", LocalizableElementId.ReachMountain);
		this.xmlIdsToLocalizeableElementIds.Add("ReachMountainWith", LocalizableElementId.ReachMountainWith);
		this.xmlIdsToLocalizeableElementIds.Add("ResetProgress", LocalizableElementId.ResetProgress);
		this.xmlIdsToLocalizeableElementIds.Add("Score", LocalizableElementId.Score);
		this.xmlIdsToLocalizeableElementIds.Add("ShopBunnies", LocalizableElementId.ShopBunnies);
		this.xmlIdsToLocalizeableElementIds.Add("StartAtCheckpoint", LocalizableElementId.StartAtCheckpoint);
		this.xmlIdsToLocalizeableElementIds.Add("ThanksTo", LocalizableElementId.ThanksTo);
		this.xmlIdsToLocalizeableElementIds.Add("Trajectory", LocalizableElementId.Trajectory);
		this.xmlIdsToLocalizeableElementIds.Add("UnlockAtMountain", LocalizableElementId.UnlockAtMountain);
		this.xmlIdsToLocalizeableElementIds.Add("UnlockByBingo", LocalizableElementId.UnlockByBingo);
		this.xmlIdsToLocalizeableElementIds.Add("Unlocked", LocalizableElementId.Unlocked);
		this.xmlIdsToLocalizeableElementIds.Add("WatchAd", LocalizableElementId.WatchAd);
		// bunnies
		this.xmlIdsToLocalizeableElementIds.Add("AlienBunny", LocalizableElementId.AlienBunny);
		this.xmlIdsToLocalizeableElementIds.Add("AstroBunny", LocalizableElementId.AstroBunny);
		this.xmlIdsToLocalizeableElementIds.Add("BadBunny", LocalizableElementId.BadBunny);
		this.xmlIdsToLocalizeableElementIds.Add("BoneBunny", LocalizableElementId.BoneBunny);
		this.xmlIdsToLocalizeableElementIds.Add("BossBunny", LocalizableElementId.BossBunny);
		this.xmlIdsToLocalizeableElementIds.Add("CatBoyBunny", LocalizableElementId.CatBoyBunny);
		this.xmlIdsToLocalizeableElementIds.Add("CatGirlBunny", LocalizableElementId.CatGirlBunny);
		this.xmlIdsToLocalizeableElementIds.Add("CaveBunny", LocalizableElementId.CaveBunny);
		this.xmlIdsToLocalizeableElementIds.Add("ClownBunny", LocalizableElementId.ClownBunny);
		this.xmlIdsToLocalizeableElementIds.Add("DummyBunny", LocalizableElementId.DummyBunny);
		this.xmlIdsToLocalizeableElementIds.Add("FatBunny", LocalizableElementId.FatBunny);
		this.xmlIdsToLocalizeableElementIds.Add("FrostyBunny", LocalizableElementId.FrostyBunny);
		this.xmlIdsToLocalizeableElementIds.Add("GhostBunny", LocalizableElementId.GhostBunny);
		this.xmlIdsToLocalizeableElementIds.Add("GladiatorBunny", LocalizableElementId.GladiatorBunny);
		this.xmlIdsToLocalizeableElementIds.Add("GothBunny", LocalizableElementId.GothBunny);
		this.xmlIdsToLocalizeableElementIds.Add("GroovyBunny", LocalizableElementId.GroovyBunny);
		this.xmlIdsToLocalizeableElementIds.Add("KungFuBunny", LocalizableElementId.KungFuBunny);
		this.xmlIdsToLocalizeableElementIds.Add("ManiacBunny", LocalizableElementId.ManiacBunny);
		this.xmlIdsToLocalizeableElementIds.Add("MimeBunny", LocalizableElementId.MimeBunny);
		this.xmlIdsToLocalizeableElementIds.Add("PirateBunny", LocalizableElementId.PirateBunny);
		this.xmlIdsToLocalizeableElementIds.Add("PooBunny", LocalizableElementId.PooBunny);
		this.xmlIdsToLocalizeableElementIds.Add("PrincessBunny", LocalizableElementId.PrincessBunny);
		this.xmlIdsToLocalizeableElementIds.Add("PumpkinBunny", LocalizableElementId.PumpkinBunny);
		this.xmlIdsToLocalizeableElementIds.Add("RetroBunny", LocalizableElementId.RetroBunny);
		this.xmlIdsToLocalizeableElementIds.Add("RoboBunny", LocalizableElementId.RoboBunny);
		this.xmlIdsToLocalizeableElementIds.Add("SamuraiBunny", LocalizableElementId.SamuraiBunny);
		this.xmlIdsToLocalizeableElementIds.Add("SeniorBunny", LocalizableElementId.SeniorBunny);
		this.xmlIdsToLocalizeableElementIds.Add("ShadowBunny", LocalizableElementId.ShadowBunny);
		this.xmlIdsToLocalizeableElementIds.Add("ShinyBunny", LocalizableElementId.ShinyBunny);
		this.xmlIdsToLocalizeableElementIds.Add("SirBunny", LocalizableElementId.SirBunny);
		this.xmlIdsToLocalizeableElementIds.Add("SpookyBunny", LocalizableElementId.SpookyBunny);
		this.xmlIdsToLocalizeableElementIds.Add("UnicornBunny", LocalizableElementId.UnicornBunny);
		this.xmlIdsToLocalizeableElementIds.Add("ZombieBunny", LocalizableElementId.ZombieBunny);
		this.xmlIdsToLocalizeableElementIds.Add("ChinesePrincessBunny", LocalizableElementId.ChinesePrincessBunny);
		this.xmlIdsToLocalizeableElementIds.Add("EmperorBunny", LocalizableElementId.EmperorBunny);
		this.xmlIdsToLocalizeableElementIds.Add("MoneyGodBunny", LocalizableElementId.MoneyGodBunny);
		this.xmlIdsToLocalizeableElementIds.Add("MonkeyKingBunny", LocalizableElementId.MonkeyKingBunny);
		this.xmlIdsToLocalizeableElementIds.Add("ShibaBunny", LocalizableElementId.ShibaBunny);

		// Registration order does not affect lookups; only the uniqueness of each key matters.
		this.xmlIdsToLocalizeableElementIds.Add("Carrots", LocalizableElementId.Carrots);
		// The UI element's LocalizableElementType in LocalizationManager decides whether the
		// stored text is shown as text or loaded as a sprite path, not anything in this table.
		this.xmlIdsToLocalizeableElementIds.Add("GameOverSprite", LocalizableElementId.GameOverSprite);
		// Buy_ is a separate key from Buy. Matching is exact, so the XML id must include the
		// trailing underscore.
		this.xmlIdsToLocalizeableElementIds.Add("Buy_", LocalizableElementId.Buy_);
		// Prices are looked up as plain localized text like any other entry; nothing here computes
		// or formats them.
		this.xmlIdsToLocalizeableElementIds.Add("CarrotPack1Price", LocalizableElementId.CarrotPack1Price);
		this.xmlIdsToLocalizeableElementIds.Add("CarrotPack2Price", LocalizableElementId.CarrotPack2Price);
		this.xmlIdsToLocalizeableElementIds.Add("CarrotPack3Price", LocalizableElementId.CarrotPack3Price);
		this.xmlIdsToLocalizeableElementIds.Add("RestorePurchases", LocalizableElementId.RestorePurchases);
		this.xmlIdsToLocalizeableElementIds.Add("TryABunny", LocalizableElementId.TryABunny);
		this.xmlIdsToLocalizeableElementIds.Add("CongratsYouGot", LocalizableElementId.CongratsYouGot);
		this.xmlIdsToLocalizeableElementIds.Add("RateTheGame", LocalizableElementId.RateTheGame);
		this.xmlIdsToLocalizeableElementIds.Add("NoInternetConnection", LocalizableElementId.NoInternetConnection);
		this.xmlIdsToLocalizeableElementIds.Add("PremiumBunnyPrice", LocalizableElementId.PremiumBunnyPrice);
		this.xmlIdsToLocalizeableElementIds.Add("BingoSeparator", LocalizableElementId.BingoSeparator);
		this.xmlIdsToLocalizeableElementIds.Add("GachaponSeparator", LocalizableElementId.GachaponSeparator);
		this.xmlIdsToLocalizeableElementIds.Add("ShopSeparator", LocalizableElementId.ShopSeparator);
		this.xmlIdsToLocalizeableElementIds.Add("PremiumSeparator", LocalizableElementId.PremiumSeparator);
		this.xmlIdsToLocalizeableElementIds.Add("MountainSeparator", LocalizableElementId.MountainSeparator);
		this.xmlIdsToLocalizeableElementIds.Add("RestoreSuccessful", LocalizableElementId.RestoreSuccessful);
		this.xmlIdsToLocalizeableElementIds.Add("DORSALIOSubtitle", LocalizableElementId.DORSALIOSubtitle);
		this.xmlIdsToLocalizeableElementIds.Add("HowToPlay", LocalizableElementId.HowToPlay);
		this.xmlIdsToLocalizeableElementIds.Add("Next", LocalizableElementId.Next);
		this.xmlIdsToLocalizeableElementIds.Add("ComeBackIn", LocalizableElementId.ComeBackIn);
		this.xmlIdsToLocalizeableElementIds.Add("DontHitTheSlopes", LocalizableElementId.DontHitTheSlopes);
		this.xmlIdsToLocalizeableElementIds.Add("Try", LocalizableElementId.Try);
		this.xmlIdsToLocalizeableElementIds.Add("SignOut", LocalizableElementId.SignOut);
		this.xmlIdsToLocalizeableElementIds.Add("SnapshotShareMessage", LocalizableElementId.SnapshotShareMessage);
		this.xmlIdsToLocalizeableElementIds.Add("ChineseNewYearShopMessage", LocalizableElementId.ChineseNewYearShopMessage);
		this.xmlIdsToLocalizeableElementIds.Add("CheckBingo", LocalizableElementId.CheckBingo);
		this.xmlIdsToLocalizeableElementIds.Add("PremiumBunnyPromoPrice", LocalizableElementId.PremiumBunnyPromoPrice);
		this.xmlIdsToLocalizeableElementIds.Add("EasterBunny", LocalizableElementId.EasterBunny);
		this.xmlIdsToLocalizeableElementIds.Add("VikingBunny", LocalizableElementId.VikingBunny);
		this.xmlIdsToLocalizeableElementIds.Add("VampireBunny", LocalizableElementId.VampireBunny);
		this.xmlIdsToLocalizeableElementIds.Add("RuskiBunny", LocalizableElementId.RuskiBunny);
		this.xmlIdsToLocalizeableElementIds.Add("PoliceBunny", LocalizableElementId.PoliceBunny);
		this.xmlIdsToLocalizeableElementIds.Add("CactusBunny", LocalizableElementId.CactusBunny);
		this.xmlIdsToLocalizeableElementIds.Add("SuperBunny", LocalizableElementId.SuperBunny);
		this.xmlIdsToLocalizeableElementIds.Add("FiftyPercentOff", LocalizableElementId.FiftyPercentOff);
		this.xmlIdsToLocalizeableElementIds.Add("QuitTheGame", LocalizableElementId.QuitTheGame);
		this.xmlIdsToLocalizeableElementIds.Add("SigningIn", LocalizableElementId.SigningIn);
		this.xmlIdsToLocalizeableElementIds.Add("BuyNow", LocalizableElementId.BuyNow);
		this.xmlIdsToLocalizeableElementIds.Add("EasterPromotion", LocalizableElementId.EasterPromotion);
		this.xmlIdsToLocalizeableElementIds.Add("Only", LocalizableElementId.Only);
		this.xmlIdsToLocalizeableElementIds.Add("BoyBunny", LocalizableElementId.BoyBunny);
		this.xmlIdsToLocalizeableElementIds.Add("GirlBunny", LocalizableElementId.GirlBunny);
		this.xmlIdsToLocalizeableElementIds.Add("ChildrensDayPromotion", LocalizableElementId.ChildrensDayPromotion);
		this.xmlIdsToLocalizeableElementIds.Add("ChefBunny", LocalizableElementId.ChefBunny);
		this.xmlIdsToLocalizeableElementIds.Add("FarmerBunny", LocalizableElementId.FarmerBunny);
		this.xmlIdsToLocalizeableElementIds.Add("IdolBunny", LocalizableElementId.IdolBunny);
		this.xmlIdsToLocalizeableElementIds.Add("RefereeBunny", LocalizableElementId.RefereeBunny);
		this.xmlIdsToLocalizeableElementIds.Add("CheerleaderBunny", LocalizableElementId.CheerleaderBunny);
		this.xmlIdsToLocalizeableElementIds.Add("FootBallBunny", LocalizableElementId.FootBallBunny);
		this.xmlIdsToLocalizeableElementIds.Add("MatryoshkaBunny", LocalizableElementId.MatryoshkaBunny);
		this.xmlIdsToLocalizeableElementIds.Add("FootballAcademyPromotion", LocalizableElementId.FootballAcademyPromotion);
		this.xmlIdsToLocalizeableElementIds.Add("TaoTaoBearsPromotion", LocalizableElementId.TaoTaoBearsPromotion);
		this.xmlIdsToLocalizeableElementIds.Add("StarBear", LocalizableElementId.StarBear);
		this.xmlIdsToLocalizeableElementIds.Add("CowboyBear", LocalizableElementId.CowboyBear);
		this.xmlIdsToLocalizeableElementIds.Add("SantaBunny", LocalizableElementId.SantaBunny);
		this.xmlIdsToLocalizeableElementIds.Add("ReindeerBunny", LocalizableElementId.ReindeerBunny);
		this.xmlIdsToLocalizeableElementIds.Add("GrouchBunny", LocalizableElementId.GrouchBunny);
		this.xmlIdsToLocalizeableElementIds.Add("StarBearShareMessage", LocalizableElementId.StarBearShareMessage);
		this.xmlIdsToLocalizeableElementIds.Add("CowboyBearShareMessage", LocalizableElementId.CowboyBearShareMessage);
		this.xmlIdsToLocalizeableElementIds.Add("TeacherBella", LocalizableElementId.TeacherBella);
		this.xmlIdsToLocalizeableElementIds.Add("Kiki", LocalizableElementId.Kiki);
		this.xmlIdsToLocalizeableElementIds.Add("ProfessorLeo", LocalizableElementId.ProfessorLeo);
		this.xmlIdsToLocalizeableElementIds.Add("TeachersDayPromotion", LocalizableElementId.TeachersDayPromotion);

		// Each title variant, with or without the _Kawaii suffix, is its own key and needs its own
		// XML entry in a language section before it can be shown.
		this.xmlIdsToLocalizeableElementIds.Add("Title_NoPromo", LocalizableElementId.Title_NoPromo);
		this.xmlIdsToLocalizeableElementIds.Add("Title_NoPromo_Kawaii", LocalizableElementId.Title_NoPromo_Kawaii);
		this.xmlIdsToLocalizeableElementIds.Add("Title_ChineseNewYear", LocalizableElementId.Title_ChineseNewYear);
		this.xmlIdsToLocalizeableElementIds.Add("Title_ChineseNewYear_Kawaii", LocalizableElementId.Title_ChineseNewYear_Kawaii);
		this.xmlIdsToLocalizeableElementIds.Add("Title_Easter", LocalizableElementId.Title_Easter);
		this.xmlIdsToLocalizeableElementIds.Add("Title_Easter_Kawaii", LocalizableElementId.Title_Easter_Kawaii);
		this.xmlIdsToLocalizeableElementIds.Add("Title_ChildrensDay", LocalizableElementId.Title_ChildrensDay);
		this.xmlIdsToLocalizeableElementIds.Add("Title_ChildrensDay_Kawaii", LocalizableElementId.Title_ChildrensDay_Kawaii);
		this.xmlIdsToLocalizeableElementIds.Add("Title_WorldCup", LocalizableElementId.Title_WorldCup);
		this.xmlIdsToLocalizeableElementIds.Add("Title_WorldCup_Kawaii", LocalizableElementId.Title_WorldCup_Kawaii);
		this.xmlIdsToLocalizeableElementIds.Add("Title_TeachersDay", LocalizableElementId.Title_TeachersDay);
		this.xmlIdsToLocalizeableElementIds.Add("Title_TeachersDay_Kawaii", LocalizableElementId.Title_TeachersDay_Kawaii);
		this.xmlIdsToLocalizeableElementIds.Add("Title_Christmas", LocalizableElementId.Title_Christmas);
		this.xmlIdsToLocalizeableElementIds.Add("GroomBunny", LocalizableElementId.GroomBunny);
		this.xmlIdsToLocalizeableElementIds.Add("BrideBunny", LocalizableElementId.BrideBunny);
		this.xmlIdsToLocalizeableElementIds.Add("FatPig", LocalizableElementId.FatPig);
		this.xmlIdsToLocalizeableElementIds.Add("FairyBunny", LocalizableElementId.FairyBunny);
		this.xmlIdsToLocalizeableElementIds.Add("MonkBunny", LocalizableElementId.MonkBunny);
		this.xmlIdsToLocalizeableElementIds.Add("Title_NewYear2019", LocalizableElementId.Title_NewYear2019);
		this.xmlIdsToLocalizeableElementIds.Add("NewYear2019Promotion", LocalizableElementId.NewYear2019Promotion);
		// Game and Over are registered separately from GameOver, so each of the three needs its
		// own XML entry.
		this.xmlIdsToLocalizeableElementIds.Add("Game", LocalizableElementId.Game);
		this.xmlIdsToLocalizeableElementIds.Add("Over", LocalizableElementId.Over);
		this.xmlIdsToLocalizeableElementIds.Add("PremiumEpicBunnyPrice", LocalizableElementId.PremiumEpicBunnyPrice);
		this.xmlIdsToLocalizeableElementIds.Add("PremiumRareBunnyPrice", LocalizableElementId.PremiumRareBunnyPrice);
		this.xmlIdsToLocalizeableElementIds.Add("PremiumCommonBunnyPrice", LocalizableElementId.PremiumCommonBunnyPrice);
		this.xmlIdsToLocalizeableElementIds.Add("YourTrialHasEnded", LocalizableElementId.YourTrialHasEnded);
		this.xmlIdsToLocalizeableElementIds.Add("Common", LocalizableElementId.Common);
		this.xmlIdsToLocalizeableElementIds.Add("Rare", LocalizableElementId.Rare);
		this.xmlIdsToLocalizeableElementIds.Add("Epic", LocalizableElementId.Epic);
		this.xmlIdsToLocalizeableElementIds.Add("EpicBunnies", LocalizableElementId.EpicBunnies);
		this.xmlIdsToLocalizeableElementIds.Add("RareBunnies", LocalizableElementId.RareBunnies);
		this.xmlIdsToLocalizeableElementIds.Add("CommonBunnies", LocalizableElementId.CommonBunnies);
		this.xmlIdsToLocalizeableElementIds.Add("YouAlreadyOwnThisBunny", LocalizableElementId.YouAlreadyOwnThisBunny);
		this.xmlIdsToLocalizeableElementIds.Add("GetABunny", LocalizableElementId.GetABunny);
		this.xmlIdsToLocalizeableElementIds.Add("HoldReleaseSprite", LocalizableElementId.HoldReleaseSprite);
		this.xmlIdsToLocalizeableElementIds.Add("DoubleYourCarrots", LocalizableElementId.DoubleYourCarrots);
		this.xmlIdsToLocalizeableElementIds.Add("HereIs", LocalizableElementId.HereIs);
		this.xmlIdsToLocalizeableElementIds.Add("CarrotsBack", LocalizableElementId.CarrotsBack);
	}
	
	/// <summary>
	/// Reads the languages TextAsset and copies one language's entries into localizedElements.
	/// FillXmlNamesToLocalizedStrings must run first. No exception is caught, and the fill stops
	/// partway, keeping the entries added so far, in any of these cases: malformed XML, a missing
	/// language section, a child node without an id attribute (including XML comment nodes, which
	/// have no attributes), an id not registered above, or two entries mapping to the same enum
	/// value.
	/// </summary>
	private void FillLocalizedStrings() {
		// The as-cast yields null when no TextAsset named languages exists in a Resources folder,
		// and reading its text then throws NullReferenceException.
		TextAsset textAsset = Resources.Load("languages") as TextAsset;
		XmlDocument xmlDoc = new XmlDocument();
		// LoadXml throws XmlException if the asset text is not well-formed XML.
		xmlDoc.LoadXml(textAsset.text);

		// get our language string from languageManager
		string language = string.Empty;
		// Without a LanguageManager the English section is used, so the strings still load in
		// scenes that lack one.
		if (LanguageManager.Instance == null) {
			language = "English";
		} else if (LanguageManager.Instance.SystemLanguage == Language.ChineseSimplified) {
			// These names must equal the name attribute of a language element in the XML. Only
			// simplified and traditional Chinese have their own sections; every other system
			// language falls back to English.
			language = "SimplifiedChinese";
		} else if (LanguageManager.Instance.SystemLanguage == Language.ChineseTraditional) {
			language = "TraditionalChinese";
		} else {
			// The chosen name is matched against the name attribute of the language elements under
			// the languages root, and the first match is used. If no section has that name, the
			// selection is null and the loop throws NullReferenceException. Example: in a section
			// named English, a child with id "OK" has its InnerText stored under
			// LocalizableElementId.OK.
			language = "English";
		}
		// get our strings from File
		XmlNode locStrings = xmlDoc.SelectSingleNode("/languages/language[@name = '" + language + "']");

		// go though all elements and populate our localized strings dictionary
		foreach (XmlNode childrenNode in locStrings.ChildNodes) {
			// map the xml id to its element id and store the localized text
			localizedElements.Add(xmlIdsToLocalizeableElementIds[childrenNode.Attributes.GetNamedItem("id").Value], childrenNode.InnerText);
		}
	}

	/// <summary>
	/// Returns the text for the id in the loaded language. If the id is absent, because the XML
	/// section lacked it or because Start has not run yet, it logs the id and returns an empty
	/// string. An entry whose XML text is empty returns the same empty string, and
	/// LocalizationManager treats both cases as "leave the UI element unchanged".
	/// </summary>
	public string GetLocalizedElement(LocalizableElementId localizableElementId) {
		// check if we have a valid localizableElementId
		if (!localizedElements.ContainsKey(localizableElementId)) {
			// The enum value prints as its member name, which shows which entry the language
			// section needs.
			Debug.Log("Localization Error: key not found in Dictionary: " + localizableElementId);
			// return empty string and log which key id is missing
			return string.Empty;
		}

		return localizedElements[localizableElementId];
	}
}
