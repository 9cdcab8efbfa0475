// Stand-in for Unity's Component, Behaviour and MonoBehaviour (engine not available here): component access, enabled state, coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, live, started;
		internal long awakeOrder;
		internal System.Reflection.MethodInfo[] loop;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		internal bool enabled0 = true;
		public bool enabled { get => enabled0; set { if (enabled0 != value) { enabled0 = value; Engine.Refresh(this); } } }
		public bool isActiveAndEnabled => enabled0 && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var m = Engine.FindMethod(GetType(), methodName, value);
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
		}
		Coroutine StartCoroutine(IEnumerator routine, string method)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutine.Start(this, routine, method);
		}
		public void StopCoroutine(Coroutine routine) => Coroutine.Stop(c => c == routine);
		/// <summary>
		/// This stops a matching routine whichever behaviour started it, while Unity's
		/// StopCoroutine stops only routines running on this behaviour.
		/// </summary>
		public void StopCoroutine(IEnumerator routine) => Coroutine.Stop(c => c.routine == routine);
		public void StopCoroutine(string methodName) => Coroutine.Stop(c => c.owner == this && c.method == methodName);
		public void StopAllCoroutines() => Coroutine.Stop(c => c.owner == this);
	}
}
