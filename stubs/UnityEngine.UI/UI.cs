// Stand-in for Unity's UnityEngine.UI widgets (plain: values are kept, nothing is drawn) and UnityEngine.Events.
using System.Collections.Generic;
namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[System.Serializable]
	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction a) { calls.Add(a); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { foreach (var a in calls.ToArray()) a(); }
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
