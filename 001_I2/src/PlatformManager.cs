/*
 * Base for per-platform managers: subclasses supply initialization, loading, challenge unlocks and
 * the write of one queued save, while this class keeps the loaded bytes and the queue of pending
 * saves. Save serializes the object at call time and keeps at most one pending request per file
 * name. GetLoadedGame deserializes whatever the subclass's Load put in m_loadedBytes.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;

public abstract class PlatformManager<T> : SceneSingleton<T> where T : MonoBehaviour
{
	public virtual int MaxAvatars
	{
		get
		{
			return 100;
		}
	}
	protected string m_lastFileName = string.Empty;
	protected byte[] m_loadedBytes;
	protected bool m_loadDone;
	protected struct SaveRequest
	{
		public byte[] m_object;
		public string m_filename;
		public bool m_isAvatar;
	}
	protected float m_lastSaveTime;
	public const float TIME_BETWEEN_SAVES = 1.5f;
	protected List<SaveRequest> m_saveRequests = new List<SaveRequest>();

	public abstract void Initialize();
	public abstract bool IsInitialized();

	public bool IsLoadDone()
	{
		return this.m_loadDone;
	}

	public abstract void UnlockChallenge(int id);
	public abstract void Load(string _sFileName);

	/// <summary>
	/// Returns the type's default, which is null given the class constraint, when nothing has been
	/// loaded.
	/// </summary>
	public T1 GetLoadedGame<T1>() where T1 : class
	{
		OnScreenLog.Add("GetLoadedGame: " + typeof (T1));

		if (m_loadedBytes != null)
		{
			return UnityUtils.loadObjectFromBuffer<T1>(m_loadedBytes);
		}

		OnScreenLog.Add(" ERROR: No data");
		return default(T1);
	}

	public void Save(System.Object _oObject, string _sFileName, bool isAvatar = false)
	{
		var saveRequest = default(SaveRequest);

		saveRequest.m_object = UnityUtils.getMemoryStreamOf(_oObject).ToArray();
		saveRequest.m_filename = _sFileName;
		saveRequest.m_isAvatar = isAvatar;

		// if found, remove from queue so we keep only latest save request
		for ( int i = 0; i < m_saveRequests.Count; i ++ )
		{
			if ( m_saveRequests[i].m_filename == _sFileName )
			{
				m_saveRequests.RemoveAt(i);

				OnScreenLog.Add("Queued saveRequest removed: " +  _sFileName);

				break;
			}
		}
		
		OnScreenLog.Add("SaveRequest queued: " + _sFileName + ", " + saveRequest.m_object.Length);
		// The new request goes to the end of the queue, so a re-saved file waits behind every
		// other pending file.
		m_saveRequests.Add(saveRequest);
	}

	protected abstract void Save(SaveRequest saveRequest);

	public abstract bool IsBusy();
}
