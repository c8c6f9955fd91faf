// Stand-in for Steamworks.NET's SteamClient.
namespace Steamworks
{
	public static class SteamClient
	{
		// The local client raises no warnings, so the hook would never be called and is not kept.
		public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
		{
			SteamAPI.TestIfInitialized();
		}
	}
}
