// Stand-in for Steamworks.NET's SteamUtils.
namespace Steamworks
{
	public static class SteamUtils
	{
		// The app id found by SteamAPI.Init (AppId_t.Invalid when there is no steam_appid.txt).
		public static AppId_t GetAppID()
		{
			SteamAPI.TestIfInitialized();
			return SteamAPI.AppId;
		}
	}
}
