// Stand-in for Unity's coroutine types (engine not available here): Coroutine, yield instructions and their scheduling in the player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	/// <summary>
	/// Unity derives this from CustomYieldInstruction, with a public waitTime, but here it is a
	/// plain YieldInstruction.
	/// </summary>
	public sealed class WaitForSecondsRealtime : YieldInstruction { internal float s; public WaitForSecondsRealtime(float time) { s = time; } }

	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> all = new List<Coroutine>();
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		object wait;
		int frame;
		float until;
		bool done;
		Coroutine waiter;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			var c = new Coroutine { owner = owner, routine = routine, method = method };
			all.Add(c);
			c.Advance();
			return c;
		}

		internal static void Stop(Predicate<Coroutine> p)
		{
			foreach (var c in all.ToArray()) if (p(c)) { c.done = true; all.Remove(c); }
		}

		void Advance()
		{
			while (!done)
			{
				bool more;
				try { more = routine.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); more = false; }
				if (done) return;
				if (!more)
				{
					done = true;
					all.Remove(this);
					if (waiter != null) waiter.Advance();
					return;
				}
				wait = routine.Current;
				frame = Time.frameCount;
				if (wait is WaitForSeconds w) until = Time.time + w.s;
				if (wait is WaitForSecondsRealtime r) until = Time.realtimeSinceStartup + r.s;
				Coroutine child = wait as Coroutine;
				if (wait is IEnumerator e) child = Start(owner, e, null);
				if (child == null) return;
				if (!child.done) { child.waiter = this; return; }
			}
		}

		bool Ready(bool fixedStep)
		{
			if (wait is WaitForFixedUpdate) return fixedStep;
			if (fixedStep || frame >= Time.frameCount) return false;
			if (wait is WaitForSeconds) return Time.time >= until;
			if (wait is WaitForSecondsRealtime) return Time.realtimeSinceStartup >= until;
			return !(wait is Coroutine || wait is IEnumerator);
		}

		internal static void Run(bool fixedStep)
		{
			foreach (var c in all.ToArray())
				if (!c.done && c.Ready(fixedStep))
				{
					// Run stops a coroutine only when its owner is destroyed, while Unity also
					// stops it when the owner's GameObject is deactivated.
					if (c.owner == null) Stop(x => x == c);
					else c.Advance();
				}
		}
	}
}
