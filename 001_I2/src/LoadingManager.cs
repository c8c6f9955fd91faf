/*
 * Boots the game and changes levels. At Start (once every manager of the boot scene is awake, and
 * before any of them updates) it sets the data paths and loads the save data, from the disk or,
 * on a console, through its platform; once the load is done it reads the avatar catalogue (which
 * depends on the story progress saved) and loads the main menu.
 * LoadLevel replaces the current scene: through the "loading" scene first unless told not to,
 * asynchronously or not, and stopping the sounds and, unless told to keep it, the song.
 * startLoadingScene is raised with the scene being left each time a scene starts loading.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingManager : StateMachineSingleton<LoadingManager>
{
	public string m_sFirstLevel = Scenes.MAINMENU;		//!< Loaded once the boot is done
	public string m_sLoadingLevel = Scenes.LOADING;		//!< Shown while a level loads

	public event StartLoadingSceneHandler startLoadingScene;

	bool m_bBooting;
	string m_sPendingLevel;								//!< Level to load once the loading scene is in
	bool m_bPendingAsync;

	protected override void Start()
	{
		base.Start();

		DataManager oData = SceneSingleton<DataManager>.Instance;
		oData.InitializeDataPaths();
		if (PlatformService.Current != null)
		{
			PlatformService.Current.Load(DataManager.SAVEDATA_FILENAME);
		}
		else
		{
			oData.Load();
		}
		m_bBooting = true;
	}

	public override void update()
	{
		base.update();

		// The console load completes in DataManager.Update
		if (m_bBooting && SceneSingleton<DataManager>.Instance.IsLoadDone())
		{
			m_bBooting = false;
			SceneSingleton<AvatarManager>.Instance.ReadAvatars();
			LoadLevel(m_sFirstLevel);
		}

		if (m_sPendingLevel != null && SceneManager.GetActiveScene().name == m_sLoadingLevel)
		{
			string sLevel = m_sPendingLevel;
			m_sPendingLevel = null;
			loadScene(sLevel, m_bPendingAsync);
		}
	}

	/// <summary>
	/// Loads the level in place of the current scene. _bShowLoadingScreen: go through the loading
	/// scene; _bAsync: load asynchronously; _bKeepMusic: the song goes on (sounds stop anyway).
	/// </summary>
	public void LoadLevel(string _sLevel, bool _bShowLoadingScreen = true, bool _bAsync = true, bool _bKeepMusic = false)
	{
		AudioManager oAudio = SceneSingleton<AudioManager>.Instance;
		oAudio.stopAllSounds();
		if (!_bKeepMusic)
		{
			oAudio.playSong(null);
		}

		if (_bShowLoadingScreen)
		{
			m_sPendingLevel = _sLevel;
			m_bPendingAsync = _bAsync;
			loadScene(m_sLoadingLevel, false);
		}
		else
		{
			m_sPendingLevel = null;
			loadScene(_sLevel, _bAsync);
		}
	}

	void loadScene(string _sScene, bool _bAsync)
	{
		if (startLoadingScene != null)
		{
			startLoadingScene(SceneManager.GetActiveScene());
		}

		if (_bAsync)
		{
			SceneManager.LoadSceneAsync(_sScene, LoadSceneMode.Single);
		}
		else
		{
			SceneManager.LoadScene(_sScene, LoadSceneMode.Single);
		}
	}
}
