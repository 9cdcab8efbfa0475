// Stand-in for the Unity player loop (engine not available here): object registry, messages, frame stepping and scene loading for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly List<Action<float>> PhysicsSteps = new List<Action<float>>();
		public static readonly List<Action> FrameSteps = new List<Action>();
		public static string DataPath { get; set; } = ".";
		public static bool QuitRequested { get; internal set; }
		public static bool IsLoadingScene { get; private set; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		internal static readonly List<Component> toFill = new List<Component>();
		static readonly List<(Object o, float t)> destroys = new List<(Object, float)>();
		static readonly List<(Action a, int f)> queued = new List<(Action, int)>();
		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static int current = -1, pending = -1;
		static float fixedAcc;
		static long awakes;

		public static void OnNextFrame(Action a) => queued.Add((a, Time.frameCount));
		public static void RegisterScene(string name, Action build) => scenes.Add((name, build));
		public static void Start(string sceneName) => Load(scenes.FindIndex(s => s.name == sceneName));
		public static GameObject NewPrefab(string name) => new GameObject(name) { prefab = true };
		public static IEnumerable<GameObject> SceneRoots() => objects.Where(g => g.InScene && g.transform.parent == null).ToArray();

		public static void Step(float dt)
		{
			Time.NewFrame(dt);
			Input.NewFrame();
			RunStarts();
			for (fixedAcc += Time.deltaTime; fixedAcc >= Time.fixedDeltaTime * 0.999f; fixedAcc -= Time.fixedDeltaTime)
			{
				Time.BeginFixed();
				Broadcast(0);
				Coroutine.Run(true);
				foreach (var p in PhysicsSteps.ToArray()) Try(() => p(Time.fixedDeltaTime));
				Time.inFixed = false;
			}
			RunStarts();
			Broadcast(1);
			Coroutine.Run(false);
			foreach (var f in FrameSteps.ToArray()) Try(f);
			var r = queued.Where(q => q.f < Time.frameCount).ToArray();
			queued.RemoveAll(q => q.f < Time.frameCount);
			foreach (var q in r) Try(q.a);
			Broadcast(2);
			foreach (var d in destroys.ToArray()) if (d.t <= Time.time) { destroys.Remove(d); DestroyNow(d.o); }
			if (pending >= 0) { int i = pending; pending = -1; Load(i); }
		}

		static void Try(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

		static void RunStarts()
		{
			for (int n = 0; n < 100; n++)
			{
				var l = comps.Where(c => c.live && !c.started).OrderBy(c => c.awakeOrder).ToArray();
				if (l.Length == 0) return;
				foreach (var c in l) if (c.live && !c.started) { c.started = true; Send(c, "Start"); }
			}
		}

		static readonly Dictionary<Type, MethodInfo[]> loops = new Dictionary<Type, MethodInfo[]>();
		internal static MethodInfo[] Loop(Type t)
		{
			if (!loops.TryGetValue(t, out var m)) loops[t] = m = new[] { "FixedUpdate", "Update", "LateUpdate" }.Select(n => FindMethod(t, n, null)).ToArray();
			return m;
		}

		static void Broadcast(int i)
		{
			foreach (var c in comps.ToArray()) if (c.loop[i] != null && c.live && c.started && !c.destroyed) Invoke(c, c.loop[i], null);
		}

		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name, object arg)
		{
			var key = (type, name, arg != null);
			if (!methods.TryGetValue(key, out var m))
			{
				for (var t = type; m == null && t != null; t = t.BaseType)
				{
					var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length);
					m = arg != null ? ms.LastOrDefault() : ms.FirstOrDefault();
				}
				methods[key] = m;
			}
			return m;
		}

		internal static void Send(Component c, string msg)
		{
			var m = FindMethod(c.GetType(), msg, null);
			if (m != null && !c.destroyed) Invoke(c, m, m.GetParameters().Length == 0 ? null : new object[1]);
		}

		internal static void Invoke(Component c, MethodInfo m, object[] args)
		{
			try
			{
				if (m.Invoke(c, args) is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
		}

		static bool Enabled(Component c) => !(c is Behaviour b) || b.enabled0;

		internal static void Wake(Component c)
		{
			if (c.destroyed || !c.go.activeInHierarchy) return;
			if (!c.awoken) { c.awoken = true; c.awakeOrder = ++awakes; Send(c, "Awake"); }
			if (!c.live && Enabled(c) && !c.destroyed && c.go.activeInHierarchy) { c.live = true; Send(c, "OnEnable"); }
		}

		internal static void Activate(GameObject g)
		{
			if (g.InScene && !IsLoadingScene) g.transform.Walk(t => { foreach (var c in t.gameObject.components.ToArray()) Wake(c); }, false);
		}

		internal static void Deactivate(GameObject g) => g.transform.Walk(t => { foreach (var c in t.gameObject.components.ToArray()) Disable(c); }, true);

		static void Disable(Component c)
		{
			if (c is MonoBehaviour) Coroutine.Stop(x => ReferenceEquals(x.owner, c));
			if (c.live) { c.live = false; Send(c, "OnDisable"); }
		}

		internal static void Refresh(Behaviour b)
		{
			if (!b.go.InScene || IsLoadingScene || !b.go.activeInHierarchy) return;
			if (b.enabled0) Wake(b);
			else if (b.live) { b.live = false; Send(b, "OnDisable"); }
		}

		internal static void ScheduleDestroy(Object o, float t) => destroys.Add((o, Time.time + t));

		internal static void DestroyNow(Object o)
		{
			// This stub ignores a request to destroy a Transform without any message. Unity also
			// refuses it, but it logs an error that tells the caller to destroy the GameObject
			// instead.
			if (o.destroyed || o is Transform) return;
			if (o is GameObject g)
			{
				var all = new List<Component>();
				g.transform.Walk(t => all.AddRange(t.gameObject.components), true);
				foreach (var c in all) Disable(c);
				foreach (var c in all) if (c.awoken && !c.destroyed) { c.awoken = false; Send(c, "OnDestroy"); }
				foreach (var c in all) c.destroyed = c.go.destroyed = true;
				comps.RemoveAll(c => c.destroyed);
				objects.RemoveAll(x => x.destroyed);
				g.transform.SetParent0(null, -1);
			}
			else if (o is Component c)
			{
				Disable(c);
				if (c.awoken) Send(c, "OnDestroy");
				c.destroyed = true;
				comps.Remove(c);
				c.go.components.Remove(c);
			}
			o.destroyed = true;
		}

		internal static IEnumerable<Object> Find(Type type, bool includeInactive) =>
			(type == typeof(GameObject) ? objects.Cast<Object>() : comps.Where(type.IsInstanceOfType))
			.Where(o => { var g = o as GameObject ?? ((Component)o).go; return g.InScene && (includeInactive || g.activeInHierarchy); }).ToArray();

		static void Load(int i)
		{
			IsLoadingScene = true;
			foreach (var g in SceneRoots()) if (!g.keep) DestroyNow(g);
			current = i;
			Try(scenes[i].build);
			SceneData.Fill(toFill);
			toFill.Clear();
			IsLoadingScene = false;
			foreach (var g in SceneRoots()) Activate(g);
		}

		public static void Reset()
		{
			foreach (var g in objects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(g);
			objects.Clear(); comps.Clear(); toFill.Clear(); destroys.Clear(); Coroutine.all.Clear();
			queued.Clear(); scenes.Clear();
			current = pending = -1; fixedAcc = 0;
			IsLoadingScene = QuitRequested = false;
			Time.Reset(); Input.Reset(); PlayerPrefs.Reset();
		}
	}
}
