// Stand-in for Steamworks.NET's SteamAPIWarningMessageHook_t.
namespace Steamworks
{
	public delegate void SteamAPIWarningMessageHook_t(int nSeverity, System.Text.StringBuilder pchDebugText);
}
