// Stand-in for Steamworks.NET's SteamUserStats: the local client keeps the user's stats and achievements
// in memory for as long as the process runs (across Shutdown and a new Init).
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		static readonly Dictionary<string, int> s_stats = new Dictionary<string, int>();
		static readonly HashSet<string> s_achieved = new HashSet<string>();
		static readonly List<string> s_unstoredAchievements = new List<string>();

		public static bool RequestCurrentStats()
		{
			SteamAPI.TestIfInitialized();
			UserStatsReceived_t received = new UserStatsReceived_t();
			received.m_nGameID = (ulong)new CGameID(SteamAPI.AppId);
			received.m_eResult = EResult.k_EResultOK;
			SteamAPI.Post(received);
			return true;
		}

		// A stat that was never set reads as 0 and answers false.
		public static bool GetStat(string pchName, out int pData)
		{
			SteamAPI.TestIfInitialized();
			return s_stats.TryGetValue(pchName, out pData);
		}

		public static bool SetStat(string pchName, int nData)
		{
			SteamAPI.TestIfInitialized();
			s_stats[pchName] = nData;
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			SteamAPI.TestIfInitialized();
			if (s_achieved.Add(pchName))
				s_unstoredAchievements.Add(pchName);
			return true;
		}

		// Each achievement unlocked since the last store is announced by a UserAchievementStored_t.
		public static bool StoreStats()
		{
			SteamAPI.TestIfInitialized();
			foreach (string name in s_unstoredAchievements)
			{
				UserAchievementStored_t stored = new UserAchievementStored_t();
				stored.m_nGameID = (ulong)new CGameID(SteamAPI.AppId);
				stored.m_rgchAchievementName = name;
				SteamAPI.Post(stored);
			}
			s_unstoredAchievements.Clear();
			return true;
		}
	}
}
