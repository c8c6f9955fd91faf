/*
 * The Xbox One platform: saves go to the user's connected storage. Save requests are queued (one
 * per file, the latest kept) and written one at a time, TIME_BETWEEN_SAVES apart; Load reads a
 * file into the loaded bytes that DataManager turns into its save data.
 */
using UnityEngine;
using XboxOne;

public class XboxOneManager : PlatformManager<XboxOneManager>
{
	public string m_sStorageFolder = "XboxOne";		//!< The container's folder, under the persistent data path

	ConnectedStorage m_oStorage;

	public override void Awake()
	{
		base.Awake();
		Initialize();
	}

	public override void Initialize()
	{
		m_oStorage = ConnectedStorage.Open(Application.persistentDataPath + "/" + m_sStorageFolder);
		m_lastSaveTime = -TIME_BETWEEN_SAVES;
	}

	public override bool IsInitialized()
	{
		return m_oStorage != null;
	}

	public override void UnlockChallenge(int id)
	{
		OnScreenLog.Add("Challenge unlocked: " + id);
	}

	public override void Load(string _sFileName)
	{
		m_loadedBytes = m_oStorage.Read(_sFileName);
		m_loadDone = true;
		OnScreenLog.Add("Loaded " + _sFileName + ": " + (m_loadedBytes != null ? m_loadedBytes.Length : 0));
	}

	protected override void Save(PlatformManager<XboxOneManager>.SaveRequest saveRequest)
	{
		m_oStorage.Write(saveRequest.m_filename, saveRequest.m_object);
		m_lastSaveTime = Time.unscaledTime;
		OnScreenLog.Add("Saved " + saveRequest.m_filename + ": " + saveRequest.m_object.Length);
	}

	public override bool IsBusy()
	{
		return m_saveRequests.Count > 0;
	}

	void Update()
	{
		if (m_saveRequests.Count > 0 && Time.unscaledTime - m_lastSaveTime >= TIME_BETWEEN_SAVES)
		{
			PlatformManager<XboxOneManager>.SaveRequest oRequest = m_saveRequests[0];
			m_saveRequests.RemoveAt(0);
			Save(oRequest);
		}
	}
}
