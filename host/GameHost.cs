// Stand-in for the Unity player (host/): loads the scenes and runs the player loop on typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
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
				case "click": Click(a[1], a.Skip(2).ToArray()); Step(1); break;
				case "screen": return Screen();
				case "quit": Application.Quit(); break;
				default: Console.Error.WriteLine("host: unknown command " + a[0]); break;
			}
		}
		catch (Exception e) { Console.Error.WriteLine("host: " + line + ": " + (e.InnerException ?? e)); }
		return "";
	}

	static IEnumerable<Component> All(Type t) =>
		Engine.SceneRoots().ToList().SelectMany(r => r.GetComponentsInChildren(t, true));

	static Type FindType(string name) =>
		new[] { typeof(GameManager).Assembly, typeof(Component).Assembly }.SelectMany(x => x.GetTypes())
			.FirstOrDefault(t => t.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && typeof(Component).IsAssignableFrom(t)) ?? throw new Exception("no type " + name);

	static void Click(string target, string[] args)
	{
		int dot = target.LastIndexOf('.');
		var type = FindType(target.Substring(0, dot));
		string name = target.Substring(dot + 1);
		var comps = All(type).OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).ToList();
		MethodInfo M() => type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
			.Where(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length)
			.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
		var m = M();
		var comp = comps.FirstOrDefault() ?? throw new Exception("no " + type.Name + " in the scene");
		// `click Type.Method ObjectName ...`: the component on that object, when the method doesn't take the name.
		if (args.Length > 0 && comps.FirstOrDefault(c => c.name == args[0]) is Component own && (m == null || m.GetParameters().Length < args.Length))
		{
			comp = own;
			args = args.Skip(1).ToArray();
			m = M();
		}
		if (m == null) throw new Exception("no method " + target + " for " + args.Length + " arguments");
		var ps = m.GetParameters();
		var vals = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++) vals[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
		m.Invoke(m.IsStatic ? null : comp, vals);
	}

	static object Convert(string s, Type t)
	{
		t = Nullable.GetUnderlyingType(t) ?? t;
		if (s == "null" && !t.IsValueType) return null;
		if (t == typeof(string)) return s;
		if (t.IsEnum) return Enum.Parse(t, s, true);
		if (t == typeof(bool)) return bool.Parse(s);
		if (t.IsPrimitive) return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		var named = All(typeof(Transform)).Select(x => x.gameObject).Where(g => g.name == s)
			.OrderBy(g => g.activeInHierarchy ? 0 : 1).ToList();
		if (t == typeof(GameObject)) return named.FirstOrDefault() ?? throw new Exception("no object " + s);
		return named.Select(g => g.GetComponent(t)).FirstOrDefault(c => c != null) ?? throw new Exception("no " + t.Name + " on an object " + s);
	}

	// Each active UI screen (a component implementing IUIController; the loading screen when there is no UI)
	// and the text of each active Text in it, in hierarchy order.
	public static string Screen()
	{
		var sb = new StringBuilder();
		bool ui = All(typeof(UIManager)).Any();
		foreach (var r in Engine.SceneRoots().ToList()) Walk(r.transform, null, ui, sb);
		return sb.ToString();
	}

	static void Walk(Transform t, string section, bool ui, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy) return;
		if (t.GetComponents<MonoBehaviour>().Any(c => c is IUIController || c is TimerUIController || (!ui && c is LoadingScreenManager)))
		{
			// a screen whose Hide clip has started is sliding (or has slid) off the screen
			if (t.GetComponent<Animator>()?.GetBool("Hide") == true) return;
			sb.Append('[').Append(section = t.name).Append("]\n");
		}
		var text = t.GetComponent<Text>();
		if (section != null && text != null && text.enabled && !string.IsNullOrWhiteSpace(text.text))
			sb.Append("  ").Append(text.text.Replace("\n", " ").Trim()).Append('\n');
		for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), section, ui, sb);
	}
}
