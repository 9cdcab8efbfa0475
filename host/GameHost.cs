// Stand-in for the Unity player (host/): loads the scenes and runs the player loop on typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class GameHost
{
	public const float Frame = 1f / 60f;
	public static bool Quit => Engine.QuitRequested;

	public static void Boot(string dataDir)
	{
		Engine.Reset();
		Directory.CreateDirectory(dataDir);
		Engine.DataPath = Path.GetFullPath(dataDir);
		Engine.RegisterScene("Main", MainScene.Build);
		Engine.RegisterScene("Loading", LoadingScene.Build);
		Engine.Start("Loading");
	}

	public static void Step(int frames)
	{
		for (int i = 0; i < frames && !Quit; i++)
		{
			try { Engine.Step(Frame); }
			catch (Exception e) { Console.Error.WriteLine("host: " + e); }
		}
	}

	static int Frames(string s) => (int)Math.Round(float.Parse(s, CultureInfo.InvariantCulture) * 60);

	// Runs one command line; returns what it prints (only `screen` prints).
	public static string Run(string line)
	{
		var a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return "";
		try
		{
			switch (a[0].ToLowerInvariant())
			{
				case "wait": Step(Frames(a[1])); break;
				case "hold":
					Input.HostSetButton("Fire1", true);
					Step(Frames(a[1]));
					Input.HostSetButton("Fire1", false);
					Step(1);
					break;
				case "key":
					Input.HostPressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
					Step(1);
					break;
				case "click": Click(a[1]); Step(1); break;
				case "screen": return Screen();
				case "quit": Application.Quit(); break;
				default: Console.Error.WriteLine("host: unknown command " + a[0]); break;
			}
		}
		catch (Exception e) { Console.Error.WriteLine("host: " + line + ": " + (e.InnerException ?? e)); }
		return "";
	}

	// Taps the button of that name as a finger would: an active, interactable button on a screen that shows,
	// the one drawn on top where several share the name; `Screen/NAME` picks one under that screen.
	static void Click(string target)
	{
		int slash = target.IndexOf('/');
		string screen = slash < 0 ? null : target.Substring(0, slash), name = target.Substring(slash + 1);
		var b = Shown().Where(x => x.t != null && (screen == null || x.screen == screen) && x.t.name == name)
			.Select(x => x.t.GetComponent<Button>()).LastOrDefault(Tappable);
		if (b == null) Console.Error.WriteLine("host: no button " + target + " to tap");
		else b.onClick.Invoke();
	}

	static bool Tappable(Button b) => b != null && b.enabled && b.interactable;

	// Each active UI screen (a component implementing IUIController; the loading screen when there is no UI),
	// the text of each active Text in it and each button that can be tapped there (`<NAME>`), in hierarchy order.
	public static string Screen()
	{
		var sb = new StringBuilder();
		foreach (var (screen, t) in Shown())
		{
			if (t == null) { sb.Append('[').Append(screen).Append("]\n"); continue; }
			if (Tappable(t.GetComponent<Button>())) sb.Append("  <").Append(t.name).Append(">\n");
			var text = t.GetComponent<Text>();
			if (text != null && text.enabled && !string.IsNullOrWhiteSpace(text.text))
				sb.Append("  ").Append(text.text.Replace("\n", " ").Trim()).Append('\n');
		}
		return sb.ToString();
	}

	// What shows, in hierarchy order: each screen (with no object) followed by the objects in it.
	static IEnumerable<(string screen, Transform t)> Shown()
	{
		bool ui = Engine.SceneRoots().Any(r => r.GetComponentInChildren<UIManager>(true) != null);
		return Engine.SceneRoots().ToList().SelectMany(r => Walk(r.transform, null, ui)).ToList();
	}

	static IEnumerable<(string, Transform)> Walk(Transform t, string screen, bool ui)
	{
		if (!t.gameObject.activeInHierarchy) yield break;
		if (t.GetComponents<MonoBehaviour>().Any(c => c is IUIController || c is TimerUIController || (!ui && c is LoadingScreenManager)))
		{
			// a screen whose Hide clip has started is sliding (or has slid) off the screen
			if (t.GetComponent<Animator>()?.GetBool("Hide") == true) yield break;
			yield return (screen = t.name, null);
		}
		if (screen != null) yield return (screen, t);
		for (int i = 0; i < t.childCount; i++)
			foreach (var x in Walk(t.GetChild(i), screen, ui)) yield return x;
	}
}
