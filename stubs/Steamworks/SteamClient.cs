// Stand-in for Steamworks.NET's SteamClient.
namespace Steamworks
{
	public static class SteamClient
	{
		// The local client raises no warnings, so the hook is kept but never called.
		internal static SteamAPIWarningMessageHook_t s_warningHook;

		public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
		{
			SteamAPI.TestIfInitialized();
			s_warningHook = pFunction;
		}
	}
}
