// Stand-in for Unity's UnityEngine.Application: the data folder a host chooses, and Quit, which ends the
// host loop.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string s_sPersistentDataPath;

		/// <summary>Folder for the game's own files; a host may point it elsewhere before the game starts.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_sPersistentDataPath == null)
				{
					s_sPersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "I2");
				}
				Directory.CreateDirectory(s_sPersistentDataPath);
				return s_sPersistentDataPath;
			}
			set { s_sPersistentDataPath = value; }
		}

		/// <summary>True once the game asked to quit; the host loop stops then.</summary>
		public static bool s_bQuitRequested;

		public static void Quit() { s_bQuitRequested = true; }
	}

	public enum HideFlags
	{
		DontSave = 52
	}

	/// <summary>The game only declares a field of this type; none of its values is named.</summary>
	public enum LogType
	{
	}
}
