using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Boots the game the way host/ does and plays it as a player would.
static class G
{
	public static string Dir;
	public static PlayerDataManager Data => PlayerDataManager.Instance;
	public static PlayerController Player => PlayerController.instance;
	public static WorldManager World => WorldManager.Instance;
	public static UIManager UI => UIManager.Instance;

	// A fresh game in a fresh data folder, `frames` after the start; with tutorialDone the first-run data says the tutorial is done.
	public static void NewGame(bool tutorialDone = true, int frames = 240)
	{
		if (Dir != null && Directory.Exists(Dir)) Directory.Delete(Dir, true);
		Dir = Path.Combine(Path.GetTempPath(), "bunny-tests", Guid.NewGuid().ToString("N"));
		GameHost.Boot(Dir);
		GameHost.Step(frames);
		if (!tutorialDone) return;
		Data.TutorialCompleted = true;
		Data.SaveData();
		Reboot();
	}

	public static void Reboot()
	{
		GameHost.Boot(Dir);
		GameHost.Step(240);
	}

	// Runs the commands; returns the screen after them.
	public static string Do(params string[] commands)
	{
		foreach (var c in commands) GameHost.Run(c);
		return GameHost.Screen();
	}

	public static string Wait(float s) => Do("wait " + s.ToString(CultureInfo.InvariantCulture));

	// What the game logs while the commands run.
	public static string Log(params string[] commands) => Log(() => Do(commands));

	public static string Log(Action play)
	{
		var old = Console.Error;
		var w = new StringWriter();
		Console.SetError(w);
		try { play(); } finally { Console.SetError(old); }
		return w.ToString();
	}

	// A round from the main menu on a world made from the seed.
	public static void StartRound(int seed = 3)
	{
		UnityEngine.Random.InitState(seed);
		GameManager.Instance.InitializeWorld();
		Do("click PlayButton", "wait 1");
	}

	// The flat `flats` flats ahead of the last credited one, across into the next landform.
	public static GameObject FlatAhead(int flats = 1)
	{
		var from = Player.LastCreditedPlatform;
		var lfs = World.Landforms;
		int l = lfs.FindIndex(x => x.Platforms.Contains(from));
		int i = lfs[l].Platforms.IndexOf(from) + 2 * flats;
		while (i >= lfs[l].Platforms.Count - 1 && l + 1 < lfs.Count) { i -= lfs[l].Platforms.Count - 1; l++; }
		return lfs[l].Platforms[i];
	}

	// Where the bunny comes down on a flat whose top is at `top` after a hold of `frames` (the jump as PlayerController makes it).
	static float LandingX(int frames, float top)
	{
		float s = Mathf.Clamp(frames / 60f + 0.1f, Player.minSquashTime, Player.maxSquashTime);
		Vector2 v = Player.BASE_JUMP_VELOCITY * s * PlayerController.JUMP_CHARGE_SCALE, p = Player.transform.position;
		for (int k = 0; k < 400; k++)
		{
			v += Player.GRAVITY * 0.02f;
			p += v * 0.02f;
			if (v.y < 0 && p.y - 0.82f <= top) return p.x;
		}
		return float.MaxValue;
	}

	// Holds so the bunny comes down on the middle of the flat `flats` ahead, or `dx` off it.
	public static void Hop(int flats = 1, float dx = 0)
	{
		var t = FlatAhead(flats);
		float top = Landform.GetCornerOfPlatform(t, Landform.PlatformCorner.UpperLeft).y, x = t.transform.position.x + dx;
		int n = Enumerable.Range(1, 60).OrderBy(f => Math.Abs(LandingX(f, top) - x)).First();
		Do("hold " + (n / 60f).ToString("0.#####", CultureInfo.InvariantCulture), "wait 1.5");
	}

	// A hop that comes down short of the next flat: onto its slope, or into the waterfall before it.
	public static string Die()
	{
		Hop(1, -4f);
		return Wait(3);
	}

	// Falls until the round is over (the first fall on the first mountain is forgiven once).
	public static string GameOver()
	{
		var s = Die();
		return Has(s, "GameOverUI") || Has(s, "BingoUI") ? s : Die();
	}

	public static void Hops(int n) { for (int i = 0; i < n; i++) Hop(); }

	public static string Score => UI.inGameUI.scoreText.text;
	public static bool Has(string screen, string section) => screen.Contains("[" + section + "]");
}
