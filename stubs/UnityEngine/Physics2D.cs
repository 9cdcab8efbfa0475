// Stand-in for Unity's 2D physics (plain): bodies move by velocity and gravity, overlap-start messages, raycasts, layers.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	public class PhysicsMaterial2D : Object { }

	public struct LayerMask
	{
		static readonly string[] names = new string[32];
		/// <summary>
		/// Layer names are fixed here, while Unity takes them from the project's layer settings.
		/// </summary>
		static LayerMask() { names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI"; names[8] = "Ground"; }
		int mask;
		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
		public static int NameToLayer(string n) => Array.IndexOf(names, n);
		public static int GetMask(params string[] layers) { int m = 0; foreach (var n in layers) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
	}

	/// <summary>
	/// Only velocity, angular velocity and gravity scale act on a body here. Unity's mass, drag and
	/// body type have no counterpart in this stub.
	/// </summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity, gravityScale = 1;
		void OnEnable() { if (!Physics2D.bodies.Contains(this)) Physics2D.bodies.Add(this); }
		void OnDisable() { Physics2D.bodies.Remove(this); }
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public Rigidbody2D rigidbody;
		public ContactPoint2D[] contacts;
		public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
	}

	public struct RaycastHit2D
	{
		public Vector2 point;
		public float distance;
		public Collider2D collider;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();
		public Bounds bounds
		{
			get
			{
				Physics2D.Shape s = Shape();
				if (s.pts == null) return new Bounds(s.c, new Vector3(s.r * 2, s.r * 2, 0));
				Bounds b = new Bounds(s.pts[0], Vector3.zero);
				foreach (var p in s.pts) b.Encapsulate(p);
				return b;
			}
		}
		internal virtual Physics2D.Shape Shape() => new Physics2D.Shape { c = transform.position };
		void OnEnable() { if (!Physics2D.colliders.Contains(this)) Physics2D.colliders.Add(this); }
		void OnDisable() { Physics2D.colliders.Remove(this); }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Physics2D.Shape Shape()
		{
			Vector2 h = size * 0.5f;
			var t = transform;
			var pts = new Vector2[] { t.TransformPoint(offset + new Vector2(-h.x, -h.y)), t.TransformPoint(offset + new Vector2(h.x, -h.y)), t.TransformPoint(offset + new Vector2(h.x, h.y)), t.TransformPoint(offset + new Vector2(-h.x, h.y)) };
			if ((pts[1].x - pts[0].x) * (pts[2].y - pts[0].y) - (pts[1].y - pts[0].y) * (pts[2].x - pts[0].x) < 0) Array.Reverse(pts);
			return new Physics2D.Shape { pts = pts, c = (pts[0] + pts[2]) * 0.5f };
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override Physics2D.Shape Shape()
		{
			Vector3 s = transform.lossyScale;
			return new Physics2D.Shape { c = transform.TransformPoint(offset), r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)) };
		}
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~4;
		public static Vector2 gravity = new Vector2(0, -9.81f);
		internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		const float Skin = 0.01f;

		internal struct Shape { public Vector2[] pts; public Vector2 c; public float r; }

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Register() { Engine.PhysicsSteps.Add(Simulate); }

		static bool Live(Collider2D c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

		/// <summary>
		/// Bodies move freely and overlapping colliders are never pushed apart. Unity, by contrast,
		/// resolves contacts and changes the bodies' velocities.
		/// </summary>
		public static void Simulate(float dt)
		{
			foreach (var b in bodies.ToArray())
			{
				if (b == null || !b.gameObject.activeInHierarchy) continue;
				b.velocity += gravity * b.gravityScale * dt;
				var t = b.transform;
				t.position += (Vector3)(b.velocity * dt);
				if (b.angularVelocity != 0) t.rotation = Quaternion.Euler(0, 0, b.angularVelocity * dt) * t.rotation;
			}
			colliders.RemoveAll(c => c == null);
			var live = colliders.FindAll(Live);
			var now = new HashSet<(Collider2D, Collider2D)>();
			var events = new List<(Collider2D, Collider2D, Vector2)>();
			var shapes = new Dictionary<Collider2D, Shape>();
			Shape S(Collider2D c) { if (!shapes.TryGetValue(c, out var s)) shapes[c] = s = c.Shape(); return s; }
			var rbs = live.ConvertAll(c => c.attachedRigidbody);
			for (int i = 0; i < live.Count; i++)
			{
				if (rbs[i] == null) continue;
				for (int j = 0; j < live.Count; j++)
				{
					if (i == j || (rbs[j] != null && (j < i || rbs[j] == rbs[i]))) continue;
					Collider2D a = live[i], b = live[j];
					if (!Overlap(S(a), S(b), out Vector2 p)) continue;
					now.Add((a, b));
					if (!touching.Contains((a, b)) && !touching.Contains((b, a))) events.Add((a, b, p));
				}
			}
			touching = now;
			// Only Enter messages are sent. Unity also sends Stay and Exit messages, which this
			// stub never sends.
			foreach (var (a, b, p) in events)
			{
				if (a.isTrigger || b.isTrigger) { Send(a, "OnTriggerEnter2D", b); Send(b, "OnTriggerEnter2D", a); continue; }
				Send(a, "OnCollisionEnter2D", Hit(b, p));
				Send(b, "OnCollisionEnter2D", Hit(a, p));
			}
		}

		static void Send(Collider2D to, string m, object arg) { if (to != null) to.gameObject.SendMessage(m, arg, SendMessageOptions.DontRequireReceiver); }

		static Collision2D Hit(Collider2D other, Vector2 p)
		{
			// A collision here carries a single contact point and no normal or relative velocity,
			// both of which Unity's Collision2D provides.
			return new Collision2D
			{
				collider = other, rigidbody = other.attachedRigidbody,
				contacts = new[] { new ContactPoint2D { point = p } }
			};
		}

		static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

		static Vector2 Closest(Vector2[] pts, Vector2 q, out bool inside)
		{
			inside = true; float best = float.MaxValue; Vector2 r = q;
			for (int i = 0; i < pts.Length; i++)
			{
				Vector2 a = pts[i], e = pts[(i + 1) % pts.Length] - a;
				if (Cross(e, q - a) < 0) inside = false;
				float t = e.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(q - a, e) / e.sqrMagnitude) : 0;
				Vector2 c = a + e * t; float d = (q - c).sqrMagnitude;
				if (d < best) { best = d; r = c; }
			}
			return r;
		}

		static bool Overlap(Shape a, Shape b, out Vector2 p)
		{
			p = default;
			if (a.pts == null && b.pts == null)
			{
				Vector2 d = b.c - a.c; float m = d.magnitude;
				if (m > a.r + b.r + Skin) return false;
				p = m > 0 ? a.c + d / m * (a.r + (m - a.r - b.r) * 0.5f) : a.c;
				return true;
			}
			if (a.pts == null || b.pts == null)
			{
				Shape c = a.pts == null ? a : b, poly = a.pts == null ? b : a;
				p = Closest(poly.pts, c.c, out bool inside);
				return inside || (p - c.c).magnitude <= c.r + Skin;
			}
			foreach (var s in new[] { a, b })
				for (int i = 0; i < s.pts.Length; i++)
				{
					Vector2 e = s.pts[(i + 1) % s.pts.Length] - s.pts[i], n = new Vector2(e.y, -e.x).normalized;
					float amin = float.MaxValue, amax = float.MinValue, bmin = float.MaxValue, bmax = float.MinValue;
					foreach (var q in a.pts) { float d = Vector2.Dot(q, n); amin = Mathf.Min(amin, d); amax = Mathf.Max(amax, d); }
					foreach (var q in b.pts) { float d = Vector2.Dot(q, n); bmin = Mathf.Min(bmin, d); bmax = Mathf.Max(bmax, d); }
					if (amax < bmin - Skin || bmax < amin - Skin) return false;
				}
			var poly2 = new List<Vector2>(a.pts);
			for (int i = 0; i < b.pts.Length && poly2.Count > 0; i++)
			{
				Vector2 e0 = b.pts[i], e = b.pts[(i + 1) % b.pts.Length] - e0;
				var outp = new List<Vector2>();
				for (int k = 0; k < poly2.Count; k++)
				{
					Vector2 c = poly2[k], n = poly2[(k + 1) % poly2.Count];
					float dc = Cross(e, c - e0), dn = Cross(e, n - e0);
					if (dc >= 0) outp.Add(c);
					if ((dc >= 0) != (dn >= 0)) outp.Add(c + (n - c) * (dc / (dc - dn)));
				}
				poly2 = outp;
			}
			if (poly2.Count > 0) { foreach (var q in poly2) p += q; p /= poly2.Count; return true; }
			float best = float.MaxValue;
			foreach (var (x, y) in new[] { (a, b), (b, a) })
				foreach (var q in x.pts) { Vector2 c = Closest(y.pts, q, out _); float d = (c - q).sqrMagnitude; if (d < best) { best = d; p = (c + q) * 0.5f; } }
			return true;
		}

		public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var dir = direction.normalized;
			var hits = new List<RaycastHit2D>();
			colliders.RemoveAll(c => c == null);
			foreach (var c in colliders)
			{
				if (!Live(c) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				var s = c.Shape();
				if (!Ray(s, origin, dir, out float t) || t > distance) continue;
				hits.Add(new RaycastHit2D { point = origin + dir * t, distance = t, collider = c });
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			int k = Math.Min(hits.Count, results.Length);
			for (int i = 0; i < k; i++) results[i] = hits[i];
			return k;
		}

		static bool Ray(Shape s, Vector2 o, Vector2 d, out float t)
		{
			t = 0;
			if (s.pts == null)
			{
				Vector2 m = o - s.c; float b = Vector2.Dot(m, d), c = m.sqrMagnitude - s.r * s.r;
				if (c <= 0) return true;
				float disc = b * b - c;
				if (b > 0 || disc < 0) return false;
				t = -b - Mathf.Sqrt(disc);
				return true;
			}
			float t0 = 0, t1 = float.PositiveInfinity;
			for (int i = 0; i < s.pts.Length; i++)
			{
				Vector2 e = s.pts[(i + 1) % s.pts.Length] - s.pts[i], en = new Vector2(e.y, -e.x).normalized;
				float num = Vector2.Dot(s.pts[i] - o, en), den = Vector2.Dot(d, en);
				if (den == 0) { if (num < 0) return false; continue; }
				float u = num / den;
				if (den < 0) { if (u > t0) t0 = u; }
				else if (u < t1) t1 = u;
				if (t0 > t1) return false;
			}
			t = t0;
			return true;
		}
	}
}
