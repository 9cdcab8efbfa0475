/*
 * Xunit tests that start a fresh game through G for each case, set saved data or private fields,
 * then drive play, bingo, gifts, shop and purchase flows and assert on state and on the returned
 * screen text. Some tests reach singletons such as BingoSystemController.instance and
 * GiftManager.Instance, and two write the private BingoCard "tiles" and BingoSystemController
 * "currentCard" fields by reflection to plant known cards. The order of setup matters: data is
 * changed after G.NewGame and before G.StartRound, G.Reboot or the click that reads it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Id = BunniesManager.BunnyId;
using C = BingoCondition;

// The rules the jobs rest on, each with the cases that tell a right rule from a wrong one.
public class Rules
{
	/// <summary>
	/// The cases make the gain equal flats times a multiplier: with no earlier hops 2 flats give 2,
	/// but after 5 hops 1 flat gives 2 and 2 flats give 4, so the multiplier is 2 by then.
	/// </summary>
	[Theory]
	[InlineData(0, 2, 2)]
	[InlineData(5, 1, 2)]
	[InlineData(5, 2, 4)]
	public void Score_LandingCreditsFlatsAdvancedTimesMultiplier(int hopsBefore, int flats, int gain)
	{
		G.NewGame();
		G.StartRound();
		G.Hops(hopsBefore);
		// G.Score is a string and is parsed here; the final checks require it to agree with
		// Player.Score.
		int before = int.Parse(G.Score);
		G.Hop(flats);
		Assert.Equal(before + gain, int.Parse(G.Score));
		Assert.Equal(before + gain, G.Player.Score);
	}

	/// <summary>
	/// Only the first case shows the popup: when the popup was already shown, or after 4 earlier
	/// hops, the death goes straight to GameOverUI.
	/// </summary>
	[Theory]
	[InlineData(false, 0, true)]
	[InlineData(true, 0, false)]
	[InlineData(false, 4, false)]
	public void FirstDeath_OnTheFirstMountainOnePopupAndFreeReviveThenGameOver(bool shownBefore, int hopsBefore, bool popup)
	{
		G.NewGame();
		G.Data.ShowedFirstDeathPopup = shownBefore;
		G.StartRound();
		G.Hops(hopsBefore);
		var last = G.Player.LastCreditedPlatform;
		G.Hop(1, -4f);
		// The popup text is looked for after half a second, and GameOverUI after 3 more seconds,
		// which must appear exactly when no popup did.
		var s = G.Wait(0.5f);
		Assert.Equal(popup, s.Contains("Don't hit the slopes!"));
		s = G.Wait(3);
		Assert.Equal(!popup, G.Has(s, "GameOverUI"));
		if (!popup) return;
		Assert.True(G.Data.ShowedFirstDeathPopup);
		Assert.Equal(PlayerController.BunnyState.IDLE, G.Player.State);
		// The revived bunny stands on its last credited platform, raised by the bunny-to-terrain
		// offset, checked to 2 decimal places.
		Assert.Equal(last.transform.position.y + PlayerController.Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS, G.Player.transform.position.y, 2);
		// The free revive leaves timesRevived at 0, and the next death ends the game.
		Assert.Equal(0, G.Player.timesRevived);
		Assert.True(G.Has(G.Die(), "GameOverUI"));
	}

	// A bunny that drowns in the tutorial comes back on its last platform and hops on from there.
	[Fact]
	public void Tutorial_ADrownedBunnyRevivesOnItsLastPlatformAndHopsOn()
	{
		G.NewGame(false);
		// Clicks through the tutorial prompts, then makes three held hops of the given lengths
		// with pauses between them.
		G.Do("click NextButton", "wait 1", "click OKButton", "wait 2", "hold 0.57", "wait 1.5", "hold 0.62", "wait 1.5", "hold 0.62", "wait 6");
		var hill = G.World.Landforms[1];
		Assert.Equal(PlayerController.BunnyState.IDLE, G.Player.State);
		Assert.Contains(G.Player.LastCreditedPlatform, hill.Platforms);
		G.Hop();
		Assert.Equal(PlayerController.BunnyState.IDLE, G.Player.State);
		// The world still holds exactly a cliff, a hill and a mountain, in that order.
		Assert.Equal(new[] { "Cliff", "Hill", "Mountain" }, G.World.Landforms.Select(l => l.GetType().Name));
	}

	/// <summary>
	/// Each goal is met at its value and missed one below it; a bunny-bound tile matches only when
	/// FATBUNNY is the bunny checked, and a Buy tile for FATBUNNY passes with all counts at zero.
	/// </summary>
	[Theory]
	[InlineData(null, C.Carrots, 20, 20, 0, 0, 0, true)]
	[InlineData(null, C.Carrots, 20, 19, 0, 0, 0, false)]
	[InlineData(null, C.Hops, 10, 0, 10, 0, 0, true)]
	[InlineData(null, C.Hops, 10, 0, 9, 0, 0, false)]
	[InlineData(null, C.Mountain, 2, 0, 0, 1, 0, true)]
	[InlineData(null, C.Mountain, 2, 0, 0, 0, 0, false)]
	[InlineData(null, C.Points, 20, 0, 0, 0, 20, true)]
	[InlineData(null, C.Points, 20, 0, 0, 0, 19, false)]
	[InlineData(Id.FATBUNNY, C.Hops, 10, 0, 10, 0, 0, true)]
	[InlineData(Id.POOBUNNY, C.Hops, 10, 0, 10, 0, 0, false)]
	[InlineData(Id.POOBUNNY, C.Buy, 0, 0, 0, 0, 0, false)]
	[InlineData(Id.FATBUNNY, C.Buy, 0, 0, 0, 0, 0, true)]
	public void BingoTile_MatchesItsGoalOnceForItsBunny(Id? bunny, C condition, int value, int carrots, int hops, int mountain, int score, bool met)
	{
		G.NewGame();
		var tile = new BingoTile(bunny, condition, value);
		// Verify takes score, mountain, carrots and hops in a different order from the case data.
		Assert.Equal(met, tile.Verify(Id.FATBUNNY, score, mountain, carrots, hops, 0));
		Assert.Equal(met, tile.IsCompleted);
		// A second Verify with the same numbers is false even for a met tile, so a tile reports
		// its match once.
		Assert.False(tile.Verify(Id.FATBUNNY, score, mountain, carrots, hops, 0));
	}

	/// <summary>
	/// Plants nine carrot tiles by reflection: indices listed in met need 1 carrot and the rest
	/// 999, so a check with 1 carrot matches exactly those.
	/// </summary>
	static BingoCard Card(params int[] met)
	{
		var card = new BingoCard(BingoDifficulty.Easy);
		var tiles = Enumerable.Range(0, 9).Select(i => new BingoTile(null, C.Carrots, met.Contains(i) ? 1 : 999)).ToArray();
		typeof(BingoCard).GetField("tiles", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(card, tiles);
		return card;
	}

	/// <summary>
	/// The cases treat indices 0 to 8 as a 3 by 3 grid read row by row: a row, a column and both
	/// diagonals complete the card, while 0,1,3 and 1,5,6,8 hold no line.
	/// </summary>
	[Theory]
	[InlineData(true, 0, 1, 2)]
	[InlineData(true, 0, 3, 6)]
	[InlineData(true, 0, 4, 8)]
	[InlineData(true, 2, 4, 6)]
	[InlineData(false, 0, 1, 3)]
	[InlineData(false, 1, 5, 6, 8)]
	public void BingoCard_AFullLineCompletesTheCard(bool line, params int[] met)
	{
		G.NewGame();
		var card = Card(met);
		// The check returns the newly matched indices, here the whole met list in order.
		Assert.Equal(met, card.CheckForNewMatches(Id.FATBUNNY, 0, 0, 1, 0, 0));
		Assert.Equal(line, card.IsCompleted);
		if (line) Assert.Equal(met, card.WinningCombination);
		Assert.Equal(line, card.Reward != null);
		// a later check keeps the reward the completed card shows
		var reward = card.Reward;
		card.CheckForNewMatches(Id.FATBUNNY, 0, 0, 1, 0, 0);
		Assert.Same(reward, card.Reward);
	}

	[Fact]
	public void BingoLine_ClaimsItsRewardMakesANewCardAndWaits24Hours()
	{
		G.NewGame();
		// with every bingo bunny owned the reward is carrots
		foreach (var id in MainScene.Roster.Bingo) G.Data.SetBunnyOwnership(id, true);
		var bingo = BingoSystemController.instance;
		// The planted card has the middle row 3,4,5 ready, so the first check wins.
		typeof(BingoSystemController).GetField("currentCard", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(bingo, Card(3, 4, 5));
		Assert.True(bingo.IsBingoAvailable);
		Assert.True(bingo.CheckForNewMatches(Id.FATBUNNY, 0, 0, 1, 0, 0));
		var s = G.Wait(8);
		// After the win, BingoUI shows a card with its ninth tile and back button and no
		// congratulation text.
		Assert.True(G.Has(s, "BingoUI") && s.Contains("<Tile8>") && s.Contains("<BackButton>") && !s.Contains("Congrats"), s);
		// The controller now holds a fresh card with no tile completed.
		var won = (typeof(BingoSystemController).GetField("currentCard", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bingo) as BingoCard);
		Assert.False(won.IsCompleted);
		Assert.All(won.Tiles, t => Assert.False(t.IsCompleted));
		// Reads only the digits of a tile's text; Buy tiles show none and other tiles show their
		// Value.
		string Shown(GameObject tile) => new string(tile.GetComponentInChildren<BingoUITileSetter>(true).text.text.Where(char.IsDigit).ToArray());
		Assert.Equal(won.Tiles.Select(t => t.Condition == C.Buy ? "" : t.Value.ToString()), BingoUIController.instance.tiles.Select(Shown));
		// With every bingo bunny owned, the reward leaves the carrot count at 30, 100 or 300.
		Assert.Contains(G.Data.Carrots, new[] { 30, 100, 300 });
		Assert.True((DateTime.Now - G.Data.LastTimeBingoCardWasCompleted).TotalMinutes < 1);
		Assert.False(bingo.IsBingoAvailable);
		s = G.Do("key escape", "wait 2", "click BingoButton", "wait 1");
		// Reopening bingo shows a countdown that starts at 23:59.
		Assert.Contains("  23:59:", s);
	}

	[Theory]
	[InlineData(20, "03:59:")]
	[InlineData(25, null)]
	public void BingoWait_CountsDownADayFromTheLastCard(int hoursAgo, string countdown)
	{
		G.NewGame();
		// Twenty hours ago leaves a countdown of 03:59, while 25 hours ago makes bingo available
		// with no colon on screen.
		G.Data.LastTimeBingoCardWasCompleted = DateTime.Now.AddHours(-hoursAgo);
		Assert.Equal(countdown == null, BingoSystemController.instance.IsBingoAvailable);
		var s = G.Do("click BingoButton", "wait 1");
		if (countdown != null) Assert.Contains("  " + countdown, s);
		else Assert.DoesNotContain(":", s);
	}

	[Fact]
	public void BingoCard_MadeFromTheEasyGoalsAndKeptInTheDataFolder()
	{
		G.NewGame();
		var file = Path.Combine(G.Dir, "bingo.txt");
		// The goal values an easy card may draw for each condition.
		var values = new[] { (C.Carrots, new[] { 20, 30, 40 }), (C.Mountain, new[] { 2, 3 }), (C.Hops, new[] { 10, 20, 30 }), (C.Points, new[] { 20, 30, 40 }) }.ToDictionary(x => x.Item1, x => x.Item2);
		for (int seed = 1; seed <= 10; seed++)
		{
			var old = File.ReadAllBytes(file);
			UnityEngine.Random.InitState(seed);
			// Each seed builds a new card, which must rewrite bingo.txt so its bytes differ from
			// before.
			BingoSystemController.instance.OnResetPlayerData();
			var tiles = BingoSystemController.instance.CurrentCard.Tiles;
			Assert.Equal(9, tiles.Length);
			var buy = tiles.Where(t => t.Condition == C.Buy).Select(t => t.Bunny.Value).ToList();
			Assert.All(buy, b => Assert.Contains(b, new[] { Id.SPOOKYBUNNY, Id.POOBUNNY }));
			// Buy tiles name only SPOOKYBUNNY or POOBUNNY and never the same bunny twice; other
			// tiles never repeat a condition and value pair.
			Assert.Equal(buy.Count, buy.Distinct().Count());
			var goals = tiles.Where(t => t.Condition != C.Buy).ToList();
			Assert.All(goals, t => Assert.Contains(t.Value.Value, values[t.Condition]));
			Assert.Equal(goals.Count, goals.Select(t => (t.Condition, t.Value)).Distinct().Count());
			Assert.NotEqual(old, File.ReadAllBytes(file));
		}
		var card = BingoSystemController.instance.CurrentCard.Tiles.Select(t => (t.Condition, t.Value, t.Bunny)).ToArray();
		G.Reboot();
		// After a reboot the card read back equals the last one built.
		Assert.Equal(card, BingoSystemController.instance.CurrentCard.Tiles.Select(t => (t.Condition, t.Value, t.Bunny)).ToArray());
	}

	/// <summary>
	/// The first gift is ready at once; one claimed 1 hour ago shows 01:59 left of three hours, and
	/// after 3.01 hours it is ready again.
	/// </summary>
	[Theory]
	[InlineData(0, 0, true, null)]
	[InlineData(1, 1, false, "01:59")]
	[InlineData(1, 3.01, true, null)]
	public void Gift_FirstAtOnceThenEveryThreeHoursWithACountdown(int claimed, double hoursAgo, bool ready, string countdown)
	{
		G.NewGame();
		G.Data.NumberOfGiftBoxesClaimed = claimed;
		if (claimed > 0) G.Data.LastTimeGiftBoxWasClaimed = DateTime.Now.AddHours(-hoursAgo);
		// Saved before rebooting so the claim count and time are read back at start.
		G.Data.SaveData();
		G.Reboot();
		Assert.Equal(ready, GiftManager.Instance.giftButton.interactable);
		var s = G.Do();
		Assert.Equal(ready, !s.Contains("Come back in"));
		if (countdown == null) return;
		Assert.Contains("Come back in\n  " + countdown + "\n", s);
		// After 61 seconds the countdown text has moved on.
		Assert.DoesNotContain("Come back in\n  " + countdown + "\n", G.Wait(61));
	}

	[Fact]
	public void TrialBunny_BoughtFromTheGameOverOfferEndsTheTrial()
	{
		G.NewGame();
		// Owning every trial bunny outside the shop roster leaves only shop bunnies to be offered.
		foreach (var id in BunniesManager.Instance.TrialBunnies.Except(MainScene.Roster.Shop)) G.Data.SetBunnyOwnership(id, true);
		G.Data.RoundsPlayed = 2;
		G.Data.Carrots = 1500;
		G.StartRound();
		G.GameOver();
		var trial = G.UI.gameOverUI.bunnyId;
		G.Do("click TryButton", "wait 2");
		// Dying during the trial offers the bunny for sale.
		var s = G.Die();
		Assert.Contains("Buy this bunny?", s);
		s = G.Do("click BuyButton", "wait 1", "click BunniesUI/BuyButton", "wait 3");
		Assert.False(G.Data.IsBunnyTrialActive);
		Assert.True(G.Data.GetBunnyOwnership(trial));
		Assert.Equal(trial, G.Player.SelectedBunny.bunnyId);
		// Buying ends the trial, grants and selects the bunny, and the round goes on without
		// TimerUI.
		Assert.True(G.Has(s, "InGameUI") && !G.Has(s, "TimerUI"), s);
		s = G.GameOver();
		Assert.DoesNotContain("Buy this bunny?", s);
		Assert.DoesNotContain(BunniesManager.Instance.GetBunny(trial).BunnyName + "?", s);
	}

	[Fact]
	public void Gachapon_ADuplicateRefunds1000()
	{
		G.NewGame();
		foreach (Id id in Enum.GetValues(typeof(Id))) G.Data.SetBunnyOwnership(id, true);
		// With every bunny owned and the random seed fixed, any draw is a duplicate; the count
		// ends at 1000 carrots and owned bunnies do not change.
		UnityEngine.Random.InitState(7);
		int owned = BunniesManager.Instance.GetNumOwnedBunnies();
		G.Data.Carrots = 2000;
		G.Do("click GachaponButton", "click PlayButton", "wait 10");
		Assert.Equal(1000, G.Data.Carrots);
		Assert.Equal(owned, BunniesManager.Instance.GetNumOwnedBunnies());
		Assert.True(G.Data.GetBunnyOwnership(BunniesManager.Instance.ActiveBunnyId));
	}

	[Theory]
	[InlineData(4, false)]
	[InlineData(5, true)]
	public void Interstitial_ShownAtEveryFifthGameOver(int counter, bool shown)
	{
		G.NewGame();
		G.Data.InterstitialAdCounter = counter;
		// The first-death popup is marked as shown so the death goes straight to game over.
		G.Data.ShowedFirstDeathPopup = true;
		G.StartRound();
		// The ad is shown only when the counter is 5 before the death, and the counter still goes
		// up by one each time.
		Assert.Equal(shown, G.Log(() => G.Die()).Contains("[Ads] show video "));
		Assert.Equal(counter + 1, G.Data.InterstitialAdCounter);
		Assert.True(G.Has(G.Do(), "GameOverUI"));
	}

	[Theory]
	[InlineData("carrotpack1", "Unpaid", 0, null)]
	[InlineData("premiumbunny1", "Unpaid", 0, Id.GROOVYBUNNY)]
	[InlineData("carrotpack1", "Duplicate", 0, null)]
	[InlineData("premiumbunny1", "Duplicate", 0, Id.GROOVYBUNNY)]
	[InlineData("carrotpack2", "Paid", 10000, null)]
	[InlineData("premiumbunny7", "Paid", 0, Id.SHIBABUNNY)]
	public void Purchase_GrantsOnlyWhenPaidOrRestored(string product, string answer, int carrots, Id? bunny)
	{
		G.NewGame();
		var p = CodelessIAPStoreListener.Instance.GetProduct(product);
		// Paid goes through fulfilment; Duplicate fails as a duplicate transaction and Unpaid as
		// purchasing unavailable.
		if (answer == "Paid") GameManager.Instance.FullfillPurchase(p);
		else GameManager.Instance.HandleFailedPurchase(p, answer == "Duplicate" ? PurchaseFailureReason.DuplicateTransaction : PurchaseFailureReason.PurchasingUnavailable);
		G.Wait(1);
		Assert.Equal(carrots, G.Data.Carrots);
		// A duplicate failure still grants a premium bunny but no carrots, while an unpaid one
		// grants nothing.
		if (bunny != null) Assert.Equal(answer != "Unpaid", G.Data.GetBunnyOwnership(bunny.Value));
	}
}
