// Stand-in for Unity's Transform and RectTransform (engine not available here): hierarchy, sibling order, local and world TRS.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component
	{
		Transform parent0;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get => parent0; set => SetParent(value); }
		internal Transform root => parent0 == null ? this : parent0.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, sc = lossyScale; Quaternion rot = rotation;
			bool was = go.activeInHierarchy;
			SetParent0(p, -1);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(sc.x / ps.x, sc.y / ps.y, sc.z / ps.z);
			}
			if (was && !go.activeInHierarchy) Engine.Deactivate(go);
			else if (!was && go.activeInHierarchy) Engine.Activate(go);
		}
		internal void SetParent0(Transform p, int index)
		{
			parent0?.children.Remove(this);
			parent0 = p;
			p?.children.Insert(index < 0 ? p.children.Count : index, this);
		}
		/// <summary>
		/// On a root transform this does nothing here; Unity reorders the root among the scene's
		/// roots.
		/// </summary>
		public void SetSiblingIndex(int index) { if (parent0 != null) SetParent0(parent0, Math.Min(Math.Max(index, 0), parent0.children.Count - 1)); }
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (var part in n.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		internal void Walk(Action<Transform> a, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			a(this);
			foreach (var c in children.ToArray()) c.Walk(a, includeInactive);
		}

		public Vector3 position
		{
			get => parent0 == null ? localPosition : parent0.TransformPoint(localPosition);
			set => localPosition = parent0 == null ? value : parent0.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parent0 == null ? localRotation : parent0.rotation * localRotation;
			set => localRotation = parent0 == null ? value : Quaternion.Inverse(parent0.rotation) * value;
		}
		public Vector3 lossyScale => parent0 == null ? localScale : Vector3.Scale(parent0.lossyScale, localScale);

		public Vector3 TransformPoint(Vector3 p)
		{
			p = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parent0 == null ? p : parent0.TransformPoint(p);
		}
		/// <summary>
		/// Internal here; Unity's InverseTransformPoint is public.
		/// </summary>
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parent0 != null) p = parent0.InverseTransformPoint(p);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}
		public void Translate(Vector3 t, Space relativeTo = Space.Self) => position += relativeTo == Space.World ? t : rotation * t;
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f), sizeDelta = new Vector2(100, 100);
		/// <summary>
		/// Anchors and parent size are never used, so anchoredPosition is plain localPosition; in
		/// Unity it is measured from the anchors.
		/// </summary>
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Vector2 offsetMin { get => anchoredPosition - Vector2.Scale(sizeDelta, pivot); set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); } }
		public Vector2 offsetMax { get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); } }
	}
}
