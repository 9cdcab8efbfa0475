// Stand-in for DOTween (not available here): the tween the scripts start, advanced by the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public class Tween
	{
		static readonly List<Tween> running = new List<Tween>();
		UnityEngine.Object target;
		float duration, elapsed;
		Action<float> apply;

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Register() { Engine.FrameSteps.Add(StepAll); }

		internal static T Start<T>(T t, UnityEngine.Object target, float duration, Action<float> apply) where T : Tween
		{
			t.target = target; t.duration = duration; t.apply = apply;
			running.Add(t);
			return t;
		}

		static void StepAll()
		{
			foreach (Tween t in running.ToArray())
			{
				if (t.target == null) { running.Remove(t); continue; }
				t.elapsed += Time.deltaTime;
				bool done = t.elapsed >= t.duration - 1e-5f;
				t.apply(done ? 1f : t.elapsed / t.duration);
				if (done) running.Remove(t);
			}
		}
	}

	public class Tweener : Tween { }

	public static class ShortcutExtensions
	{
		/// <summary>
		/// Fixed seed: every run shakes along the same offsets, unlike DOTween, whose shakes differ
		/// between runs.
		/// </summary>
		static readonly System.Random rnd = new System.Random(1);

		public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
		{
			Vector3 start = target.localPosition;
			// Each offset is held as a jump, where DOTween moves smoothly between its shake
			// points.
			int n = Mathf.Max(2, (int)(vibrato * duration));
			Vector3[] offsets = new Vector3[n];
			float a = (float)rnd.NextDouble() * 360f;
			for (int i = 0; i < n; i++, a += 180f + ((float)rnd.NextDouble() * 2f - 1f) * randomness)
				offsets[i] = new Vector3(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad), 0f) * strength;
			return Tween.Start(new Tweener(), target, duration, p =>
			{
				if (p >= 1f) { target.localPosition = start; return; }
				Vector3 v = start + offsets[Mathf.Min((int)(p * n), n - 1)] * (fadeOut ? 1f - p : 1f);
				target.localPosition = snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
			});
		}
	}
}
