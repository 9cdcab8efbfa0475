// Stand-in for Unity's UnityEngine.UI widgets (plain: values are kept, nothing is drawn) and UnityEngine.Events.
using System.Collections.Generic;
namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[System.Serializable]
	public class UnityEvent
	{
		/// <summary>
		/// Runtime listeners only: unlike Unity's UnityEvent, there are no Inspector-set persistent
		/// calls and no RemoveListener.
		/// </summary>
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction a) { calls.Add(a); }
		public void Invoke() { foreach (var a in calls.ToArray()) a(); }
	}

	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	// Events with arguments (the IAP button's purchase answers).
	[System.Serializable]
	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> a) { calls.Add(a); }
		public void Invoke(T0 arg0) { foreach (var a in calls.ToArray()) a(arg0); }
	}

	[System.Serializable]
	public class UnityEvent<T0, T1>
	{
		List<UnityAction<T0, T1>> calls = new List<UnityAction<T0, T1>>();
		public void AddListener(UnityAction<T0, T1> a) { calls.Add(a); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (var a in calls.ToArray()) a(arg0, arg1); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	public class ScrollRect : MonoBehaviour
	{
		public float verticalNormalizedPosition;
	}
}
