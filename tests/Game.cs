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

	// A fresh game in a fresh data folder; with tutorialDone the first-run data says the tutorial is done.
	public static void NewGame(bool tutorialDone = true)
	{
		Dir = Path.Combine(Path.GetTempPath(), "bunny-tests", Guid.NewGuid().ToString("N"));
		Reboot();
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

	public static void Wait(float s) => GameHost.Run("wait " + s.ToString(CultureInfo.InvariantCulture));

	// A round from the main menu on a world made from the seed.
	public static void StartRound(int seed = 1)
	{
		UnityEngine.Random.InitState(seed);
		GameManager.Instance.InitializeWorld();
		Do("click GameManager.Play false", "wait 1");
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

	// Frames to hold so the bunny comes down at x on a flat whose top is at y (the jump as PlayerController makes it).
	public static float LandingX(int frames, float top)
	{
		float s = Mathf.Clamp(frames / 60f + 0.1f, Player.minSquashTime, Player.maxSquashTime);
		Vector2 v = Player.BASE_JUMP_VELOCITY * s * PlayerController.JUMP_CHARGE_SCALE, p = Player.transform.position;
		for (int k = 0; k < 400; k++)
		{
			v += Player.GRAVITY * 0.02f;
			p += v * 0.02f;
			if (v.y < 0 && p.y - 0.82f <= top) return p.x;
		}
		return float.NaN;
	}

	public static int HoldFor(float x, float top) =>
		Enumerable.Range(1, 60).OrderBy(n => Math.Abs(LandingX(n, top) - x) is float d && float.IsNaN(d) ? 99 : Math.Abs(LandingX(n, top) - x)).First();

	// Holds so the bunny lands on the middle of the flat `flats` ahead, or `dx` off the middle.
	public static void Hop(int flats = 1, float dx = 0)
	{
		var t = FlatAhead(flats);
		float top = Landform.GetCornerOfPlatform(t, Landform.PlatformCorner.UpperLeft).y;
		int n = HoldFor(t.transform.position.x + dx, top);
		Do("hold " + (n / 60f).ToString("0.#####", CultureInfo.InvariantCulture), "wait 1.5");
	}

	public static string Score => UIManager.Instance.inGameUI.scoreText.text;
}
