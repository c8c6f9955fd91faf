// Stand-in for Steamworks.NET's SteamUserStats: the local client keeps the user's stats and achievements,
// as the user's account does: StoreStats writes them to a file in the game's data folder and Init reads
// them back.
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
	public static class SteamUserStats
	{
		static readonly Dictionary<string, int> s_stats = new Dictionary<string, int>();
		static readonly HashSet<string> s_achieved = new HashSet<string>();
		static readonly List<string> s_unstoredAchievements = new List<string>();

		static string FilePath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "steam_userstats.txt"); } }

		// Lines "stat <name> <value>" and "achievement <name>".
		internal static void Load()
		{
			s_stats.Clear();
			s_achieved.Clear();
			s_unstoredAchievements.Clear();
			if (!File.Exists(FilePath))
				return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split(' ');
				if (parts[0] == "stat" && parts.Length == 3)
					s_stats[parts[1]] = int.Parse(parts[2]);
				else if (parts[0] == "achievement" && parts.Length == 2)
					s_achieved.Add(parts[1]);
			}
		}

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
			List<string> lines = new List<string>();
			foreach (var stat in s_stats)
				lines.Add("stat " + stat.Key + " " + stat.Value);
			foreach (string name in s_achieved)
				lines.Add("achievement " + name);
			File.WriteAllLines(FilePath, lines);
			return true;
		}
	}
}
