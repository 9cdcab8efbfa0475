// Stand-in for Unity's UnityEngine.Animator: keeps parameters; host-given animation events per trigger.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public class Animator : Behaviour
	{
		[Serializable] class Param { public string name; public float f; public bool b; }
		[Serializable] class Ev { public string trigger, method; public float seconds; }
		[Serializable] class Pending { public string method, trigger; public float left; public bool run; }
		List<Param> parameters = new List<Param>();
		List<Ev> events = new List<Ev>();
		List<Pending> pending = new List<Pending>();
		public float speed = 1;
		public AnimatorUpdateMode updateMode;
		static readonly List<Animator> busy = new List<Animator>();

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Register() { Engine.FrameSteps.Add(Step); }

		Param P(string n) { var p = parameters.Find(x => x.name == n); if (p == null) parameters.Add(p = new Param { name = n }); return p; }
		public void AddEvent(string trigger, string method, float seconds) { events.Add(new Ev { trigger = trigger, method = method, seconds = seconds }); }
		public void SetTrigger(string name)
		{
			P(name).b = true;
			if (!isActiveAndEnabled) return;
			// a clip with events takes over the state: what is left of the other triggers' clips no longer fires
			if (events.Exists(e => e.trigger == name)) pending.RemoveAll(p => p.trigger != name);
			foreach (var e in events) if (e.trigger == name) pending.Add(new Pending { method = e.method, trigger = name, left = e.seconds });
			if (pending.Count > 0 && !busy.Contains(this)) busy.Add(this);
		}
		// a trigger reset before the animator has taken it up plays no clip, so its events are dropped
		public void ResetTrigger(string name) { P(name).b = false; pending.RemoveAll(p => p.trigger == name && !p.run); }
		public bool GetBool(string name) => P(name).b;
		public void SetFloat(string name, float v) { P(name).f = v; }
		public void StopPlayback() { }

		static void Step()
		{
			foreach (var a in busy.ToArray())
			{
				if (a == null || a.pending.Count == 0) { busy.Remove(a); continue; }
				if (!a.isActiveAndEnabled) continue;
				float dt = (a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * a.speed;
				foreach (var p in a.pending.ToArray())
				{
					if (a == null || !a.isActiveAndEnabled) break;
					p.left -= dt;
					p.run = true;
					if (p.left > 1e-5f) continue;
					a.pending.Remove(p);
					a.gameObject.SendMessage(p.method);
				}
			}
		}
	}
}
