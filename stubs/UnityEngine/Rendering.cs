// Stand-in for Unity's rendering types (plain: values are kept, nothing is drawn): renderers, sprites, textures, materials, meshes, particles, cameras, canvas, screen.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Always returns a new shader with the given name; Unity returns null when no shader of
		/// that name exists.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { name = source.name; shader = source.shader; color = source.color; floats = new Dictionary<string, float>(source.floats); }
		public void SetFloat(string n, float v) { floats[n] = v; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public bool LoadImage(byte[] data)
		{
			// Reads only the width and height from a PNG header and keeps no pixels; Unity decodes
			// the image and also accepts JPG.
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;
		public float pixelsPerUnit = 100;
		public Bounds bounds => new Bounds(new Vector3(rect.width / 2 - pivot.x, rect.height / 2 - pivot.y) / pixelsPerUnit, new Vector3(rect.width, rect.height) / pixelsPerUnit);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
			new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
	}

	public static class SortingLayer
	{
		static readonly List<string> names = new List<string> { "Default" };
		public static int NameToID(string name) { int i = names.IndexOf(name); if (i < 0) { names.Add(name); i = names.Count - 1; } return i; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		Material mat;
		public Material material { get => mat ??= new Material(); set => mat = value; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public Vector2 size;
		public bool flipX;
	}

	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }
	public class TrailRenderer : Renderer
	{
		public void Clear() { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		public struct Particle { public Vector3 position, velocity; }
		public struct Burst { public float time; public int count; public Burst(float time, short count) { this.time = time; this.count = count; } }
		public struct EmissionModule
		{
			internal ParticleSystem ps;
			public void SetBursts(Burst[] bursts) { ps.bursts = (Burst[])bursts.Clone(); }
		}
		Burst[] bursts = new Burst[0];
		Particle[] particles = new Particle[0];
		public EmissionModule emission => new EmissionModule { ps = this };
		/// <summary>
		/// All burst particles appear at once at the object's position with zero velocity and never
		/// move; Unity emits them over time and simulates them.
		/// </summary>
		public void Play()
		{
			int n = 0;
			foreach (var b in bursts) n += b.count;
			particles = new Particle[n];
			for (int i = 0; i < n; i++) particles[i].position = transform.position;
		}
		public void Stop() { }
		public int GetParticles(Particle[] a) { int n = Math.Min(a.Length, particles.Length); Array.Copy(particles, a, n); return n; }
		public void SetParticles(Particle[] a, int size) { particles = new Particle[size]; Array.Copy(a, particles, size); }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float aspect => (float)Screen.width / Screen.height;
		public static Camera main
		{
			get
			{
				foreach (var g in GameObject.FindGameObjectsWithTag("MainCamera")) { var c = g.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
				return null;
			}
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((l.x / (orthographicSize * aspect) * 0.5f + 0.5f) * Screen.width, (l.y / orthographicSize * 0.5f + 0.5f) * Screen.height, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			var l = new Vector3((s.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, (s.y / Screen.height - 0.5f) * 2 * orthographicSize, s.z);
			return transform.position + transform.rotation * l;
		}
	}

	public class Canvas : Behaviour { }

	public static class Screen
	{
		/// <summary>
		/// Fixed portrait size; Unity reports the real screen.
		/// </summary>
		public static int width => 1080;
		public static int height => 1920;
	}
}
