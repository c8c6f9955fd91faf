// Stand-in for Unity's UnityEngine.Screen, Resolution and QualitySettings: the display offers a small fixed
// list of modes; the resolution the game sets is stored and read back.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public static class Screen
	{
		// the modes of the stand-in display, as Unity lists them: same sizes at several refresh rates
		static readonly Resolution[] s_aoModes =
		{
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 50 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 },
		};

		public static Resolution[] resolutions { get { return (Resolution[])s_aoModes.Clone(); } }

		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class QualitySettings
	{
		static int s_iLevel;

		public static int GetQualityLevel() { return s_iLevel; }

		public static void SetQualityLevel(int index) { s_iLevel = index; }
	}
}
