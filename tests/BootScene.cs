// The boot scene as the game's would hold it (the baseSystems object with its manager prefabs, a loader
// of the loading screen), the loading and main-menu scenes, and a start of the game through them.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class BootScene
{
	/// <summary>Starts the game as a new process would on the current data folders; runs frames until the main menu is in.</summary>
	public static void Start()
	{
		EngineHost.Reset();
		Rewired.ReInput.Reset();
		// Steam may start once per process (SteamManager's own guard): each boot here stands for a new process
		typeof(SteamManager).GetField("s_EverInialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		EngineHost.RegisterScene("boot", build);
		EngineHost.RegisterScene(Scenes.LOADING, () => new GameObject("LoadingScreen"));
		EngineHost.RegisterScene(Scenes.MAINMENU, () => new GameObject("MenuManager").AddComponent<MenuManager>());
		EngineHost.LoadSceneNow("boot");
		for (int i = 0; i < 10 && SceneManager.GetActiveScene().name != Scenes.MAINMENU; i++) EngineHost.RunFrame();
	}

	public static string SavePath
	{
		get { return Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Documents/My Games", DataManager.FOLDERNAME, DataManager.FOLDERNAME + ".sav"); }
	}

	public static void Set(object _oTarget, string _sField, object _oValue)
	{
		_oTarget.GetType().GetField(_sField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(_oTarget, _oValue);
	}

	static void build()
	{
		GameObject oPrefabs = new GameObject("Prefabs");	// assets: kept asleep under an inactive holder
		oPrefabs.SetActive(false);
		Type[] aeManagers = { typeof(DataManager), typeof(RewiredManager), typeof(AudioManager), typeof(GameCommon),
			typeof(LocalizationGlobalParameters), typeof(EventManager), typeof(AvatarManager), typeof(SteamManager),
			typeof(AchievementsManager), typeof(StatesManager), typeof(LoadingManager) };
		GameObject[] aoPrefabs = Array.ConvertAll(aeManagers, eType => new GameObject(eType.Name, eType));
		foreach (GameObject oPrefab in aoPrefabs) oPrefab.transform.SetParent(oPrefabs.transform, false);

		aoPrefabs[2].GetComponent<AudioManager>().m_aoClips = new[] {
			AudioClip.Create(AudioHelper.UI_MOVE, 4410, 1, 44100, false), AudioClip.Create(AudioHelper.UI_BACK, 4410, 1, 44100, false) };
		AvatarManager oAvatars = aoPrefabs[6].GetComponent<AvatarManager>();
		Set(oAvatars, "m_gameAvatars", new TextAsset[0]);
		Set(oAvatars, "m_storyAvatars", new TextAsset[0]);
		Set(oAvatars, "m_crowdAvatars", new AvatarManager.SceneCrowdAvatar[0]);
		aoPrefabs[8].GetComponent<AchievementsManager>().m_achievements = new Achievement[0];

		GameObject oBase = new GameObject("baseSystems", typeof(DontDestroyOnLoad));
		oBase.tag = "baseSystems";
		oBase.AddComponent<ManagerContainer>().m_managers = aoPrefabs;
		new GameObject("SceneLoader").AddComponent<SceneLoader>().scene = Scenes.LOADING;
	}
}
