/*
 * Holds the scene's SaveData, loading it from a local binary file or from the platform save
 * service, and writing it back by the same two routes. InitializeDataPaths must run first to set
 * the local path and gather screen resolutions. SaveGame arms a countdown that Update runs down
 * before writing. Update also polls the platform service until its load finishes, then
 * CompleteLoad fills defaults, applies config and key remaps, and sets the load-done flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class DataManager : SceneSingleton<DataManager>
{
	public void InitializeDataPaths()
	{
		// Backslashes become forward slashes so the path is uniform, e.g. Documents/My
		// Games/SuperVolleyBlast/SuperVolleyBlast.sav.
		string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).Replace("\\", "/");
		string saveFolder = documentsPath + "/My Games/" + FOLDERNAME + "/";
		this.m_saveDataPath = saveFolder + FOLDERNAME + ".sav";
		if (!Directory.Exists(saveFolder))
		{
			Directory.CreateDirectory(saveFolder);
		}
		// Keeps one entry per width and height, so modes that differ only in refresh rate appear
		// once.
		foreach (Resolution resolution in Screen.resolutions)
		{
			if (!this.ContainsResolution(resolution))
			{
				this.m_resolutions.Add(resolution);
			}
		}
	}

	/// <summary>
	/// A forced save writes now and cancels any pending request; otherwise each call restarts the
	/// countdown, so with a 1 s delay, calls at 0 s and 0.5 s give one write near 1.5 s.
	/// </summary>
	public void SaveGame(bool force = false)
	{
		if (force)
		{
			this.SaveToDisk();
		}
		this.m_saveGameRequested = !force;
		this.m_timeToSave = this.m_saveDelay;
	}

	public void Load()
	{
		this.m_saveData = (SaveData)this.Load(this.m_saveDataPath);
		this.CompleteLoad();
	}

	public void Reload()
	{
		// Clearing the flag makes Update poll the platform load again and rerun CompleteLoad.
		this.m_loadDone = false;
	}

	public void CompleteLoad()
	{
		OnScreenLog.Add("CompleteLoad");
		if (this.m_saveData == null)
		{
			this.m_saveData = new SaveData();
			this.m_saveData.firstTimeInitialize();
		}
		// Zero points or empty avatar lists count as missing config and are regenerated.
		if (this.m_saveData.m_points <= 0 || this.m_saveData.m_avatarNames.Length == 0 || this.m_saveData.m_avatarTypes.Length == 0)
		{
			this.m_saveData.InitConfigData();
		}
		this.m_saveData.Check();
		this.m_saveData.ApplyConfigData();
		this.m_saveData.ApplyKeyboardRemapData();
		this.m_loadDone = true;
	}

	public void initializeVolumes()
	{
		this.m_saveData.SetMusicVolume();
		this.m_saveData.SetSoundVolume();
	}

	private void Save(string _sFilePath, object _oObject)
	{
		// FileMode.Create truncates any existing save before writing.
		Stream stream = File.Open(_sFilePath, FileMode.Create);
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		binaryFormatter.Binder = new VersionDeserializationBinder();
		try
		{
			binaryFormatter.Serialize(stream, _oObject);
		}
		finally
		{
			stream.Close();
		}
	}

	private AutoSerializableData Load(string _sFilePath)
	{
		AutoSerializableData autoSerializableData = null;
		// A missing file yields null, which CompleteLoad replaces with fresh data; deserialization
		// errors still propagate once the stream is closed.
		if (File.Exists(_sFilePath))
		{
			Stream stream = File.Open(_sFilePath, FileMode.Open);
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			binaryFormatter.Binder = new VersionDeserializationBinder();
			try
			{
				autoSerializableData = (AutoSerializableData)binaryFormatter.Deserialize(stream);
			}
			finally
			{
				stream.Close();
			}
		}
		return autoSerializableData;
	}

	private bool ContainsResolution(Resolution resolution)
	{
		foreach (Resolution knownResolution in this.m_resolutions)
		{
			if (knownResolution.width == resolution.width && knownResolution.height == resolution.height)
			{
				return true;
			}
		}
		return false;
	}

	public List<Resolution> GetResolutions()
	{
		return this.m_resolutions;
	}

	private void SaveToDisk()
	{
		SaveData saveData = this.m_saveData;
		if (saveData == null)
		{
			// With nothing loaded, an empty SaveData is written.
			saveData = new SaveData();
		}
		if (PlatformService.Current != null)
		{
			PlatformService.Current.Save(saveData, SAVEDATA_FILENAME);
		}
		else
		{
			this.Save(this.m_saveDataPath, saveData);
		}
	}

	public void Update()
	{
		if (this.m_saveGameRequested)
		{
			this.m_timeToSave -= Time.deltaTime;
			if (this.m_timeToSave < 0f)
			{
				this.SaveToDisk();
				this.m_saveGameRequested = false;
			}
		}
		// If the platform load throws, the previous m_saveData stays and CompleteLoad still runs.
		if (!this.m_loadDone && PlatformService.Current.IsLoadDone())
		{
			try
			{
				this.m_saveData = PlatformService.Current.GetLoadedGame<SaveData>();
			}
			catch (Exception ex)
			{
				OnScreenLog.Add("Exception loading save data: " + ex.Message);
			}
			this.CompleteLoad();
		}
	}

	public bool IsLoadDone()
	{
		return this.m_loadDone;
	}

	public const string FOLDERNAME = "SuperVolleyBlast";

	public const string SAVEDATA_FILENAME = "SVBData";

	private string m_saveDataPath;

	public SaveData m_saveData;

	private List<Resolution> m_resolutions = new List<Resolution>();

	public bool m_configCreatedThisSession;

	private bool m_saveGameRequested;

	private float m_timeToSave = 1f;

	public float m_saveDelay = 1f;

	private bool m_loadDone;
}
