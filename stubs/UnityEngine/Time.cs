// Stand-in for Unity's UnityEngine.Time (engine not available here): simulated clocks advanced by Engine.Step.
namespace UnityEngine
{
	public static class Time
	{
		static float dt, udt;
		static double t, ut, ft;
		internal static bool inFixed;
		public static float timeScale { get; set; } = 1;
		static float fdt = 0.02f;
		public static float fixedDeltaTime { get => fdt; set => fdt = Mathf.Max(value, 0.0001f); }
		public static float deltaTime => inFixed ? fixedDeltaTime : dt;
		public static float unscaledDeltaTime => udt;
		public static float fixedUnscaledDeltaTime => timeScale > 0 ? fixedDeltaTime / timeScale : fixedDeltaTime;
		public static float time => (float)(inFixed ? ft : t);
		/// <summary>
		/// Sums stepped frame times instead of reading the real clock as Unity does.
		/// </summary>
		public static float realtimeSinceStartup => (float)ut;
		public static int frameCount { get; private set; }

		internal static void NewFrame(float d) { udt = d; dt = d * timeScale; ut += d; t += dt; frameCount++; }
		internal static void BeginFixed() { inFixed = true; ft += fixedDeltaTime; }
		internal static void Reset() { dt = udt = 0; t = ut = ft = 0; frameCount = 0; timeScale = 1; fdt = 0.02f; inFixed = false; }
	}
}
