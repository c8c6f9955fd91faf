using System;
using System.Text;
using UnityEngine;
using Steamworks;

//
// The SteamManager provides a base implementation of Steamworks.NET on which you can build upon.
// It handles the basics of starting up and shutting down the SteamAPI for use.
//
[DisallowMultipleComponent]
public class SteamManager : SceneSingleton<SteamManager>
{

	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	protected Callback<UserAchievementStored_t> m_UserAchievementStored;

	private static bool s_EverInialized = false;

	private bool m_bInitialized = false;
	[HideInInspector] public bool m_bStoreStats;

	private SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;

	private CGameID m_GameID;

	private bool m_bRequestedStats;
	private bool m_bStatsValid;

	public static bool Initialized
	{
		get { return SceneSingleton<SteamManager>.Instance.m_bInitialized; }
	}

	public void unlockAchievement(Achievement _oAchievement)
	{
		SteamUserStats.SetAchievement(_oAchievement.m_name);
		m_bStoreStats = true;
	}

	private static void SteamAPIDebugTextHook(int nSeverity, System.Text.StringBuilder pchDebugText)
	{
		Debug.LogWarning(pchDebugText);
	}

	// We do this because I won't necessarily have control over when to initialize stuff, i.e. DllImports
	// with chances of having the game boot before unity does. Awake gets called first.
	public override void Awake()
	{
		base.Awake();

		// Only one instance of SteamManager at a time!
		if (s_EverInialized)
		{
			throw new System.Exception("Tried to Initialize the SteamAPI twice in one session!");
		}

		// We want our SteamManager Instance to persist across scenes.
		DontDestroyOnLoad( this.gameObject );

		if (!Packsize.Test())
		{
			Debug.LogError ("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
		}

		if (!DllCheck.Test())
		{
			Debug.LogError ("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
		}

		try
		{
			// If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the
			// Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.

			// Once you get a Steam AppID assigned by Valve, you need to replace AppId_t.Invalid with it and
			// remove steam_appid.txt from the game depot. eg: "(AppId_t)480" or "new AppId_t(480)".
			// See the Valve documentation for more information: https://partner.steamgames.com/documentation/drm#test
			if (SteamAPI.RestartAppIfNecessary(AppId_t.Invalid))
			{
				Application.Quit();
				return;
			}
		}
		catch (System.DllNotFoundException e)
		{// We catch this exception here, as it will be the first occurence of it.
			Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);

			Application.Quit();
			return;
		}

		// Initializes the Steamworks API.
		// If this returns false then this indicates one of the following conditions:
		// [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
		// [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline language=cpp]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline language=cpp]steam_appid.txt[/code-inline] file.
		// [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
		// [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
		// [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
		// Valve's documentation for this is located here:
		// https://partner.steamgames.com/documentation/bootstrap_error
		m_bInitialized = SteamAPI.Init();
		if (!m_bInitialized)
		{
			Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);

			return;
		}

		s_EverInialized = true;
	}

	// OnEnable is called when the SteamManager is enabled and after Awake.
	// This is called after the Steamworks API has been initialized, so we can set up our callbacks and
	// request any available stats or achievements.
	void OnEnable()
	{
		if (!m_bInitialized)
			return;

		if (m_SteamAPIWarningMessageHook == null)
		{
			// Set up our callback to receive warning messages from Steam.
			// You must launch with "-debug_steamapi" in the launch args to receive warnings.
			m_SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
			SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
		}

		// Cache the GameID for use in the Callbacks.
		m_GameID = new CGameID(SteamUtils.GetAppID());

		m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

		// These need to be reset to get the stats upon an Assembly reload in the Editor.
		m_bRequestedStats = false;
		m_bStatsValid = false;
	}

	private void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		if (!Initialized)
		{
			return;
		}

		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID)
		{
			if (EResult.k_EResultOK == pCallback.m_eResult)
			{
				Debug.Log("Received stats and achievements from Steam\n");

				m_bStatsValid = true;

				// load stats
				SteamUserStats.GetStat("MatchesPlayed", out SceneSingleton<DataManager>.Instance.m_saveData.m_matchesPlayed);
				SteamUserStats.GetStat("AvatarsCreated", out SceneSingleton<DataManager>.Instance.m_saveData.m_avatarsCreated);
				SteamUserStats.GetStat("SmashCount", out SceneSingleton<DataManager>.Instance.m_saveData.m_smashCount);
				SteamUserStats.GetStat("BlockCount", out SceneSingleton<DataManager>.Instance.m_saveData.m_blockCount);
			}
			else
			{
				Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
			}
		}
	}

	private void OnAchievementStored(UserAchievementStored_t pCallback)
	{
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID)
		{
			if (0 == pCallback.m_nMaxProgress)
			{
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
			}
			else
			{
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
			}
		}
	}

	// OnDestroy is called when the SteamManager is destroyed. This may be due to a scene change or the application shutting down. 
	// We want to shut down the Steamworks API here.
	void OnDestroy()
	{
		if (!m_bInitialized)
			return;

		// Shutdown the Steamworks API.
		SteamAPI.Shutdown();
	}

	// Update is called once per frame. We run the required Steam API functions and Callbacks here. This is required 
	// for us to receive any information or Steam events.
	void Update()
	{
		if (!m_bInitialized)
			return;

		updateStatsAndAchievements();

		// Run the Steam client callbacks
		SteamAPI.RunCallbacks();
	}

	private void updateStatsAndAchievements()
	{
		if (!m_bRequestedStats)
		{
			// Is Steam Loaded? if no, can't get stats, done
			if (!Initialized)
			{
				m_bRequestedStats = true;
				return;
			}

			// If yes, request our stats. The Stats Received callback OnUserStatsReceived() above 
			// will deal with setting everything up once we receive our information.
			bool bSuccess = SteamUserStats.RequestCurrentStats();
			// This function should only return false if we weren't logged in, and we already checked that.
			// But handle it being false again anyway, just ask again later.
			m_bRequestedStats = bSuccess;
		}

		if (m_bStoreStats)
		{
			// StoreStats is only set when we want to store the stats.
			SteamUserStats.SetStat("MatchesPlayed", SceneSingleton<DataManager>.Instance.m_saveData.m_matchesPlayed);
			SteamUserStats.SetStat("AvatarsCreated", SceneSingleton<DataManager>.Instance.m_saveData.m_avatarsCreated);
			SteamUserStats.SetStat("SmashCount", SceneSingleton<DataManager>.Instance.m_saveData.m_smashCount);
			SteamUserStats.SetStat("BlockCount", SceneSingleton<DataManager>.Instance.m_saveData.m_blockCount);

			bool bSuccess = SteamUserStats.StoreStats();
			// If this failed, we never sent anything to the server, try updating later.
			m_bStoreStats = !bSuccess;
		}
	}
}
