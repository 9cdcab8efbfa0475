// Stand-in for Unity's scene serialization (engine not available here): fills serialized fields the scene code left unset with the plainest placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class SceneData
	{
		internal static void Fill(List<Component> list)
		{
			for (int i = 0; i < list.Count; i++)
				if (!list[i].destroyed && list[i].GetType().Assembly != typeof(Object).Assembly)
					try { FillFields(list[i], list[i], 0); } catch (Exception e) { Debug.LogException(e); }
		}

		/// <summary>
		/// Unlike Unity, fields marked HideInInspector are skipped, though Unity still serializes
		/// them.
		/// </summary>
		static IEnumerable<FieldInfo> Serialized(Type type)
		{
			for (var t = type; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(HideInInspector)) && !f.IsNotSerialized && !f.IsInitOnly)
						yield return f;
		}

		static void FillFields(object o, Component owner, int depth)
		{
			// Nesting stops below depth 5; Unity's serializer allows up to 10.
			if (depth > 5) return;
			foreach (var f in Serialized(o.GetType()))
			{
				var v = f.GetValue(o);
				if (v == null) f.SetValue(o, v = Make(f.FieldType, f.Name, owner, depth));
				else if (v is Object) continue;
				if (v is IList l && !(v is Array a && a.GetType().GetElementType().IsValueType))
					foreach (var x in l) { if (IsPlain(x?.GetType())) FillFields(x, owner, depth + 1); }
				else if (v != null && IsPlain(v.GetType())) FillFields(v, owner, depth + 1);
			}
		}

		static bool IsPlain(Type t) => t != null && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t);

		static GameObject Child(Component owner, string name, bool rect = false)
		{
			var g = rect || owner.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
			g.transform.SetParent0(owner.transform, -1);
			g.layer = owner.gameObject.layer;
			return g;
		}

		/// <summary>
		/// Unity leaves an unassigned object reference null; here a child GameObject, component or
		/// asset named after the field is built instead.
		/// </summary>
		static object Make(Type t, string name, Component owner, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return null;
			if (t == typeof(GameObject)) return Child(owner, name);
			if (typeof(Transform).IsAssignableFrom(t)) return Child(owner, name, t == typeof(RectTransform)).transform;
			if (typeof(Component).IsAssignableFrom(t))
			{
				if (t.Assembly != typeof(Object).Assembly)
				{
					var found = Engine.Find(t, true).FirstOrDefault();
					if (found != null) return found;
				}
				return Child(owner, name).AddComponent(t);
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				var o = (Object)Activator.CreateInstance(t, true);
				o.name = name;
				if (t.Assembly != typeof(Object).Assembly) FillFields(o, owner, depth + 1);
				return o;
			}
			return IsPlain(t) ? Activator.CreateInstance(t, true) : null;
		}
	}
}
