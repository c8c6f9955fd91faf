// The boot scene as the game's would hold it (the baseSystems object with its manager prefabs and the avatar
// catalogue of AvatarScenes, a loader of the loading screen), the loading and main-menu scenes, a start of
// the game through them, and the menus' yes/no confirmation.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class BootScene
{
	/// <summary>
	/// Starts the game as a new process would on the current data folders; runs frames until the main menu is in.
	/// _mainMenu builds the rest of the main menu; _ePlatform is the platform manager (Steam on a PC).
	/// </summary>
	public static void Start(Action _mainMenu = null, Type _ePlatform = null)
	{
		EngineHost.Reset();
		Rewired.ReInput.Reset();
		// Steam may start once per process (SteamManager's own guard): each boot here stands for a new process
		typeof(SteamManager).GetField("s_EverInialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		EngineHost.RegisterScene("boot", () => build(_ePlatform ?? typeof(SteamManager)));
		EngineHost.RegisterScene(Scenes.LOADING, () => new GameObject("LoadingScreen"));
		EngineHost.RegisterScene(Scenes.MAINMENU, () => { mainMenu(); if (_mainMenu != null) _mainMenu(); });
		EngineHost.LoadSceneNow("boot");
		for (int i = 0; i < 10 && SceneManager.GetActiveScene().name != Scenes.MAINMENU; i++) EngineHost.RunFrame();
	}

	public static string SavePath
	{
		get { return Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Documents/My Games", DataManager.FOLDERNAME, DataManager.FOLDERNAME + ".sav"); }
	}

	static void build(Type _ePlatform)
	{
		Transform oPrefabs = TestHost.Inactive("Prefabs").transform;	// assets: kept asleep under an inactive holder
		foreach (Type eType in new[] { typeof(DataManager), typeof(RewiredManager), typeof(GameCommon), typeof(LocalizationGlobalParameters),
			typeof(EventManager), typeof(NameGenerator), _ePlatform, typeof(StatesManager), typeof(LoadingManager) }) TestHost.Child(oPrefabs, eType.Name, eType);
		TestHost.Add<AudioManager>(oPrefabs, "AudioManager").m_aoClips = new[] {
			AudioClip.Create(AudioHelper.UI_MOVE, 4410, 1, 44100, false), AudioClip.Create(AudioHelper.UI_BACK, 4410, 1, 44100, false) };
		TestHost.Add<AchievementsManager>(oPrefabs, "AchievementsManager").m_achievements = new[] {
			new Achievement { m_name = "ACH_AVATAR", m_id = 3, m_achievementType = AchievementType.AVATARS_CREATED, m_requirement = 1 } };
		AvatarScenes.Catalogue(oPrefabs);

		GameObject oBase = TestHost.Child(null, "baseSystems", typeof(DontDestroyOnLoad));
		oBase.tag = "baseSystems";
		oBase.AddComponent<ManagerContainer>().m_managers = oPrefabs.Cast<Transform>().Select(t => t.gameObject).ToArray();
		TestHost.Add<SceneLoader>(null, "SceneLoader").scene = Scenes.LOADING;
	}

	/// <summary>What every main menu screen has about: the camera, the event system, MenuManager with the title the mode buttons name.</summary>
	static void mainMenu()
	{
		TestHost.Child(null, "Main Camera", typeof(Camera)).tag = "MainCamera";
		TestHost.Child(null, "EventSystem", typeof(EventSystem));
		GameObject oTitle = TestHost.Inactive("settingsTitle");
		oTitle.AddComponent<TextMeshProUGUI>();
		BasicLocalize oTitleText = oTitle.AddComponent<BasicLocalize>();
		oTitleText.m_sTerm = "settings";
		oTitle.SetActive(true);
		TestHost.Add<MenuManager>(null, "MenuManager").m_oSuperBlastLocalize = oTitleText;
	}

	/// <summary>
	/// The yes/no confirmation as the menus wire it: the message opens on "ShowConfirmationMessage" (asking "Delete?"),
	/// its Yes button accepts and says "YesPressed".
	/// </summary>
	public static ConfirmationMessage Confirmation(Transform _oParent, out Button _oYes)
	{
		GameObject oObject = TestHost.Inactive("ConfirmationMessage", _oParent);
		ConfirmationMessage oConfirmation = oObject.AddComponent<ConfirmationMessage>();
		oConfirmation.m_screen = TestHost.Inactive("Screen", oObject.transform);
		oConfirmation.m_message = TestHost.Text(oConfirmation.m_screen.transform, "Message");
		oConfirmation.m_buttonsYesNo = TestHost.Child(oConfirmation.m_screen.transform, "YesNo");
		oConfirmation.m_buttonsOk = TestHost.Child(oConfirmation.m_screen.transform, "Ok");
		Button oYes = _oYes = TestHost.Add<Button>(oConfirmation.m_buttonsYesNo.transform, "Yes");
		oObject.SetActive(true);
		TestHost.Listen(oObject.transform, "ShowConfirmationMessage", () => oConfirmation.Show("Delete?"));
		oYes.onClick.AddListener(oConfirmation.Accept);
		oYes.onClick.AddListener(() => MenuManager.Instance.TriggerEvent("YesPressed"));
		return oConfirmation;
	}
}
