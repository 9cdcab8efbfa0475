using System;
using Xunit;
using Xunit.Abstractions;
public class Explore
{
	readonly ITestOutputHelper o;
	public Explore(ITestOutputHelper o) { this.o = o; }
	void P(string s) => o.WriteLine(s);
	void S(string label) => o.WriteLine("== " + label + "\n" + G.Do());
	[Fact]
	public void Deaths()
	{
		G.NewGame();
		G.StartRound(3);
		G.Hop(1, -4f);
		P($"state {G.Player.State}");
		S("after short hop");
		G.Wait(2); S("2s later"); P($"state {G.Player.State} {G.Player.transform.position}");
		G.Wait(2); S("4s later"); P($"state {G.Player.State}");
		G.Hop(1, -4f); G.Wait(3); S("second death");
		G.Wait(3); S("later");
		P("== escape\n" + G.Do("key escape", "wait 2"));
		P(G.Data.Carrots + " hs " + G.Data.Highscore);
	}
	[Fact]
	public void Continue()
	{
		G.NewGame();
		G.Data.Carrots = 500;
		G.StartRound(3);
		for (int i = 0; i < 5; i++) G.Hop();
		S("on mountain 2");
		G.Hop(1, -4f); G.Wait(3); S("death on m2");
		S("continue click: " + G.Do("click InGameUIController.OnContinueWithCarrotsClick", "wait 3"));
		P($"state {G.Player.State} carrots {G.Data.Carrots} revived {G.Player.timesRevived}");
		G.Hop(1, -4f); G.Wait(3); S("death 2 on m2");
		S("ad: " + G.Do("click InGameUIController.OnWatchAdToContinueClick", "wait 3"));
		G.Hop(1, -4f); G.Wait(3); S("death 3 on m2");
		S("giveup: " + G.Do("click InGameUIController.OnGiveUpClick", "wait 3"));
	}
	[Fact]
	public void Menus()
	{
		G.NewGame();
		foreach (var c in new[] { "click MainMenuUIController.ShowPopup TrajectoryPopup", "click MainMenuUIController.OnBuyTrajectoryWithCarrots", "click MainMenuUIController.HidePopup",
			"click MainMenuUIController.OnGiftButtonClick GiftPopup", "click MainMenuUIController.OnGiftConfirm", "click UIManager.ShowBunniesUI true", "key escape", "click UIManager.ShowCarrotShopUI true", "key escape",
			"click UIManager.ShowSettingsUI true", "key escape", "click UIManager.ShowBingoUI true", "key escape", "click MainMenuUIController.OnGachaponClick", "key escape", "key escape" })
			P("== " + c + "\n" + G.Do(c, "wait 2"));
	}
}
