// Stand-in for Unity's UnityEngine.GameObject (engine not available here): components, active state, tags, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf0 = true, prefab, keep;
		/// <summary>
		/// This stub accepts any string as a tag. Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => activeSelf0;
		public bool activeInHierarchy => activeSelf0 && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool IsPrefab => transform.root.gameObject.prefab;
		internal bool InScene => !destroyed && !IsPrefab;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			Attach(types != null && types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			Engine.objects.Add(this);
			if (types != null) foreach (var t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			c.loop = Engine.Loop(c.GetType());
			components.Add(c);
			Engine.comps.Add(c);
			if (Engine.IsLoadingScene) Engine.toFill.Add(c);
		}

		public bool CompareTag(string t) => tag == t;

		public void SetActive(bool value)
		{
			if (activeSelf0 == value) return;
			bool was = activeInHierarchy;
			activeSelf0 = value;
			if (was && !activeInHierarchy) Engine.Deactivate(this);
			else if (!was && activeInHierarchy) Engine.Activate(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (InScene && activeInHierarchy && !Engine.IsLoadingScene) Engine.Wake(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type t) => components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));
		public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
		internal Component[] GetComponents(Type t) => components.Where(c => !c.destroyed && t.IsInstanceOfType(c)).ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false)
		{
			var r = new List<Component>();
			transform.Walk(x => r.AddRange(x.gameObject.GetComponents(t)), includeInactive);
			return r.ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (var x = transform; x != null; x = x.parent)
				if (x.gameObject.activeInHierarchy && x.gameObject.GetComponent<T>() is T c) return c;
			return default;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			foreach (var c in components.ToArray())
			{
				var m = Engine.FindMethod(c.GetType(), methodName, value);
				if (m == null || c.destroyed) continue;
				found = true;
				Engine.Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			var path = name.Trim('/').Split('/');
			foreach (var g in Engine.objects)
			{
				if (g.name != path[path.Length - 1] || !g.InScene || !g.activeInHierarchy) continue;
				var t = g.transform;
				int i = path.Length - 1;
				while (i >= 0 && t != null && t.name == path[i]) { t = t.parent; i--; }
				if (i < 0 && (!name.StartsWith("/") || t == null)) return g;
			}
			return null;
		}
		/// <summary>
		/// An undefined tag gives an empty array here, whereas Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && g.InScene && g.activeInHierarchy).ToArray();
	}
}
