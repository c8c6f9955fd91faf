// Stand-in for Unity's UnityEngine.Input (keyboard keys only) and KeyCode. A host presses and releases keys;
// GetKeyDown and GetKeyUp are true during the frame after the change (EngineHost.RunFrame calls NextFrame).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Unity's key codes with their real values (the save data stores them as ints); keyboard keys only.</summary>
	public enum KeyCode
	{
		None = 0,
		Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		KeypadEnter = 271,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_aeHeld = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_aePressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_aeReleased = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_aeDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_aeUp = new HashSet<KeyCode>();

		/// <summary>Host: the key goes down; GetKeyDown is true during the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			if (s_aeHeld.Add(key)) s_aePressed.Add(key);
		}

		/// <summary>Host: the key comes up; GetKeyUp is true during the next frame.</summary>
		public static void ReleaseKey(KeyCode key)
		{
			if (s_aeHeld.Remove(key)) s_aeReleased.Add(key);
		}

		public static bool GetKey(KeyCode key) { return s_aeHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_aeDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_aeUp.Contains(key); }

		/// <summary>At a frame's start: the changes made by the host since the last frame become this frame's downs and ups.</summary>
		internal static void NextFrame()
		{
			s_aeDown.Clear();
			s_aeUp.Clear();
			s_aeDown.UnionWith(s_aePressed);
			s_aeUp.UnionWith(s_aeReleased);
			s_aePressed.Clear();
			s_aeReleased.Clear();
		}

		internal static void Reset()
		{
			s_aeHeld.Clear();
			NextFrame();
			NextFrame();
		}
	}
}
