// TEMPORARY (libs worktree only; the lead deletes it at merge): Unity's Input.GetKey over a key state a
// host sets, until the engine helper's Input arrives.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_aoDown = new HashSet<KeyCode>();

		public static void SetKey(KeyCode key, bool down) { if (down) s_aoDown.Add(key); else s_aoDown.Remove(key); }

		public static bool GetKey(KeyCode key) { return s_aoDown.Contains(key); }
	}
}
