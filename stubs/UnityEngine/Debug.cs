// Stand-in for Unity's UnityEngine.Debug: prints messages to the console; lines are not drawn.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>Set by a host to silence the log (false prints nothing).</summary>
		public static bool s_bEnabled = true;

		static void Write(string level, object message)
		{
			if (s_bEnabled) Console.WriteLine(level + message);
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}
}
