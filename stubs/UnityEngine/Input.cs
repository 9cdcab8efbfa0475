// Stand-in for Unity's UnityEngine.Input (engine not available here): buttons and keys set by the host, read with Unity's per-frame meaning.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), was = new HashSet<string>(), now = new HashSet<string>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>();

		public static void HostSetButton(string name, bool down) { if (down) held.Add(name); else held.Remove(name); }
		public static void HostPressKey(KeyCode key) => keys.Add(key);

		/// <summary>
		/// An unknown button name reads false here. Unity throws for a button that is not set up in
		/// its input settings.
		/// </summary>
		public static bool GetButton(string name) => now.Contains(name);
		public static bool GetButtonUp(string name) => !now.Contains(name) && was.Contains(name);
		public static bool GetKeyDown(KeyCode key) => keysNow.Contains(key);

		internal static void NewFrame()
		{
			was.Clear(); was.UnionWith(now); now.Clear(); now.UnionWith(held);
			keysNow.Clear(); keysNow.UnionWith(keys); keys.Clear();
		}
		internal static void Reset() { held.Clear(); was.Clear(); now.Clear(); keys.Clear(); keysNow.Clear(); }
	}
}
