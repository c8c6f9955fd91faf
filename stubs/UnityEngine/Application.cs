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

		public static bool isPlaying { get { return true; } }

		/// <summary>True once the game asked to quit; the host loop stops then.</summary>
		public static bool s_bQuitRequested;

		public static void Quit() { s_bQuitRequested = true; }
	}

	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}

	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}
}
