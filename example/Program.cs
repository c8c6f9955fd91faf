// The host's part of the game: what the Unity player and the boot scene give it. It points the game's
// data folders at ./.gamedata (kept between runs), registers the scenes the boot goes through, loads
// the boot scene and runs frames until the main menu is in; then it moves the music slider as the
// options menu would and saves, so the next start reads the new value back.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	static int Main()
	{
		string sData = Path.GetFullPath(".gamedata");
		Directory.CreateDirectory(Path.Combine(sData, "Documents"));
		Environment.SetEnvironmentVariable("HOME", sData);
		Application.persistentDataPath = Path.Combine(sData, "data");
		string sSave = Path.Combine(sData, "Documents/My Games", DataManager.FOLDERNAME, DataManager.FOLDERNAME + ".sav");
		Console.WriteLine(File.Exists(sSave) ? "Save file found: " + sSave : "No save file yet: the game starts with fresh data");

		EngineHost.RegisterScene("boot", BuildBoot);
		EngineHost.RegisterScene(Scenes.LOADING, () => new GameObject("LoadingScreen"));
		EngineHost.RegisterScene(Scenes.MAINMENU, () => new GameObject("MenuManager").AddComponent<MenuManager>());
		SceneManager.sceneLoaded += (oScene, eMode) => Console.WriteLine("Scene loaded: " + oScene.name + " (" + eMode + ")");

		EngineHost.LoadSceneNow("boot");
		int iFrames = 0;
		while (SceneManager.GetActiveScene().name != Scenes.MAINMENU && iFrames++ < 600)
		{
			EngineHost.RunFrame();
		}
		if (SceneManager.GetActiveScene().name != Scenes.MAINMENU)
		{
			Console.WriteLine("The main menu did not load");
			return 1;
		}
		Console.WriteLine("Main menu loaded after " + iFrames + " frames");

		SaveData oSave = DataManager.Instance.m_saveData;
		Console.WriteLine("Settings read back: music " + oSave.m_musicVolume.ToString("0.0") + ", sound " + oSave.m_soundVolume.ToString("0.0")
			+ ", rumble " + oSave.m_rumble + ", resolution " + oSave.m_resolutionWidth + "x" + oSave.m_resolutionHeight
			+ ", quality " + oSave.m_qualityLevel + ", language " + oSave.m_language + ", sets " + oSave.m_sets + ", points " + oSave.m_points);

		System.Collections.Generic.List<AvatarData> aoAvatars = null;
		System.Collections.Generic.List<string> asNames = null;
		AvatarManager.Instance.GetAllAvatars(ref aoAvatars, ref asNames);
		Console.WriteLine("Avatar catalogue: " + string.Join(", ", asNames));

		// The options menu's music slider (0 to 10) moves one step, then the game saves
		float fSlider = (Mathf.Round(oSave.m_musicVolume * 10f) + 1f) % 11f;
		MenuManager.Instance.SetMusicVolume(fSlider);
		DataManager.Instance.SaveGame();
		EngineHost.RunFor(DataManager.Instance.m_saveDelay + 0.5f);
		Console.WriteLine("Music volume set to " + (fSlider * 0.1f).ToString("0.0") + "; saved: " + File.Exists(sSave)
			+ ". Run again to read it back.");
		return EngineHost.Exceptions.Count == 0 ? 0 : 1;
	}

	/// <summary>The built-in avatars shipped beside the game (TextAssets named after their files).</summary>
	static TextAsset[] Avatars(string _sFolder)
	{
		return Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Avatars", _sFolder), "*.bytes").OrderBy(f => f, StringComparer.Ordinal)
			.Select(f => new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
	}

	/// <summary>The boot scene: the base systems (kept across scenes) with the manager prefabs, and the loading screen shown meanwhile.</summary>
	static void BuildBoot()
	{
		// Prefabs are assets, not scene objects: an inactive holder keeps them from waking
		GameObject oPrefabs = new GameObject("Prefabs");
		oPrefabs.SetActive(false);
		Type[] aeManagers = { typeof(DataManager), typeof(RewiredManager), typeof(AudioManager), typeof(GameCommon),
			typeof(LocalizationGlobalParameters), typeof(EventManager), typeof(AvatarManager), typeof(SteamManager),
			typeof(AchievementsManager), typeof(StatesManager), typeof(LoadingManager) };
		GameObject[] aoPrefabs = new GameObject[aeManagers.Length];
		for (int i = 0; i < aeManagers.Length; i++)
		{
			aoPrefabs[i] = new GameObject(aeManagers[i].Name, aeManagers[i]);
			aoPrefabs[i].transform.SetParent(oPrefabs.transform, false);
		}
		// What the inspector holds for them: the built-in avatars; no clips, no crowd, no achievements
		aoPrefabs[2].GetComponent<AudioManager>().m_aoClips = new AudioClip[0];
		foreach (string sFolder in new[] { "Game", "Story" })
		{
			typeof(AvatarManager).GetField("m_" + sFolder.ToLower() + "Avatars", BindingFlags.Instance | BindingFlags.NonPublic)
				.SetValue(aoPrefabs[6].GetComponent<AvatarManager>(), Avatars(sFolder));
		}
		typeof(AvatarManager).GetField("m_crowdAvatars", BindingFlags.Instance | BindingFlags.NonPublic)
			.SetValue(aoPrefabs[6].GetComponent<AvatarManager>(), new AvatarManager.SceneCrowdAvatar[0]);
		aoPrefabs[8].GetComponent<AchievementsManager>().m_achievements = new Achievement[0];

		GameObject oBase = new GameObject("baseSystems", typeof(DontDestroyOnLoad));
		oBase.tag = "baseSystems";
		oBase.AddComponent<ManagerContainer>().m_managers = aoPrefabs;

		SceneLoader oLoader = new GameObject("SceneLoader").AddComponent<SceneLoader>();
		oLoader.scene = Scenes.LOADING;
	}
}
