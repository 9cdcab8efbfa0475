// Stand-in for Unity's UnityEngine.Object and ScriptableObject (engine not available here): names, fake null, Instantiate (deep hierarchy clone), Destroy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1 }

	public class Object
	{
		internal bool destroyed;
		string objName = "";
		public virtual string name { get => objName; set => objName = value; }
		public HideFlags hideFlags { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => (o is null || o is Object) && this == (Object)o;
		public override int GetHashCode() => base.GetHashCode();

		public static T Instantiate<T>(T original, Transform parent = null) where T : Object
		{
			// Only GameObjects and components can be cloned here. Any other Object, such as a
			// ScriptableObject, fails this cast, while Unity clones it.
			GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var gos = new List<GameObject>();
			src.transform.Walk(t => gos.Add(t.gameObject), true);
			foreach (var s in gos)
			{
				var c = new GameObject(s.name, s.transform.GetType());
				c.activeSelf0 = s.activeSelf; c.tag = s.tag; c.layer = s.layer; c.hideFlags = s.hideFlags;
				map[s] = c; map[s.transform] = c.transform;
				foreach (var sc in s.components.Skip(1))
				{
					var cc = (Component)Activator.CreateInstance(sc.GetType(), true);
					c.Attach(cc);
					map[sc] = cc;
				}
			}
			foreach (var s in gos)
			{
				var c = (GameObject)map[s];
				if (s != src) c.transform.SetParent0((Transform)map[s.transform.parent], -1);
				for (int i = 0; i < s.components.Count; i++) CopyFields(s.components[i], c.components[i], map);
			}
			var root = (GameObject)map[src];
			root.name = src.name + "(Clone)";
			var rt = root.transform;
			if (parent != null) rt.SetParent(parent, false);
			else { rt.localPosition = src.transform.position; rt.localRotation = src.transform.rotation; rt.localScale = src.transform.lossyScale; }
			Engine.Activate(root);
			return (T)map[original];
		}

		static readonly HashSet<Type> coreTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

		static void CopyFields(object s, object c, Dictionary<object, object> map)
		{
			// Every instance field is copied, including private and non-serialized ones, and
			// dictionaries and other reference types that are not handled are shared with the
			// source. Unity copies only serialized fields, so the clone's other fields keep their
			// initial values.
			for (var t = s.GetType(); t != null && t != typeof(object); t = t.BaseType)
				if (!coreTypes.Contains(t))
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(s), n = CopyValue(v, map);
						if (!ReferenceEquals(v, n) || v is Object || v is string || v is ValueType || f.GetValue(c) == null) f.SetValue(c, n);
					}
			if (s is Behaviour b) ((Behaviour)c).enabled0 = b.enabled0;
			if (s is Transform st) { var ct = (Transform)c; ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale; }
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (map.TryGetValue(v, out var m)) return m;
			if (v is Object) return v;
			var t = v.GetType();
			if (v is Delegate d)
			{
				Delegate r = null;
				foreach (var x in d.GetInvocationList())
					r = Delegate.Combine(r, x.Target != null && map.TryGetValue(x.Target, out var nt) ? Delegate.CreateDelegate(t, nt, x.Method) : x);
				return r;
			}
			if (v is Array a)
			{
				var na = (Array)a.Clone();
				map[v] = na;
				if (!t.GetElementType().IsValueType) for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (var x in (IList)v) nl.Add(CopyValue(x, map));
				return nl;
			}
			if (!t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
			{
				var n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}

		public static void Destroy(Object obj, float t = 0) { if (obj != null) Engine.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj != null) Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null && go.transform.parent == null) go.keep = true; // as Unity: only a root object is kept
		}
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Unlike Unity, this stub sends no Awake or OnEnable message to the new instance.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
	}
}
