// Stand-in for Steamworks.NET's CGameID: the game id of an app is its app id.
namespace Steamworks
{
	public struct CGameID
	{
		public ulong m_GameID;

		public CGameID(AppId_t nAppID) => m_GameID = nAppID.m_AppId;

		public static explicit operator ulong(CGameID that) => that.m_GameID;
	}
}
