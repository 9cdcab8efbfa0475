// Stand-in for Unity's UnityEngine.Mathf and UnityEngine.Random.
using System;
namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = MathF.PI, Infinity = float.PositiveInfinity, NegativeInfinity = float.NegativeInfinity, Deg2Rad = PI / 180f, Rad2Deg = 180f / PI;
		public static readonly float Epsilon = float.Epsilon;
		public static float Sin(float f) => MathF.Sin(f);
		public static float Cos(float f) => MathF.Cos(f);
		public static float Tan(float f) => MathF.Tan(f);
		public static float Acos(float f) => MathF.Acos(f);
		public static float Atan2(float y, float x) => MathF.Atan2(y, x);
		public static float Sqrt(float f) => MathF.Sqrt(f);
		public static float Abs(float f) => MathF.Abs(f);
		public static int Abs(int i) => Math.Abs(i);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Pow(float f, float p) => MathF.Pow(f, p);
		public static float Round(float f) => MathF.Round(f, MidpointRounding.ToEven);
		public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
		public static int FloorToInt(float f) => (int)MathF.Floor(f);
		public static float Sign(float f) => f >= 0 ? 1 : -1;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static bool Approximately(float a, float b) => Abs(b - a) < Max(1e-6f * Max(Abs(a), Abs(b)), Epsilon * 8);
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		/// <summary>
		/// A seed starts a System.Random sequence, so the values differ from those Unity produces
		/// for the same seed.
		/// </summary>
		public static void InitState(int seed) { rng = new System.Random(seed); }
		public static float value => Range(0f, 1f);
		public static float Range(float min, float max) { double t = rng.NextDouble() * (1.0 + 1e-7); if (t > 1) t = 1; return (float)(min + (max - min) * t); }
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : max < min ? rng.Next(max + 1, min + 1) : min;
	}
}
