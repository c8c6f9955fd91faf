/*
 * Plays the game's sounds and songs. play() puts a new AudioSource on a child object with the
 * named clip of m_aoClips; a source that does not loop is destroyed once it has finished. The
 * song has a source of its own in the "music" group. Every source belongs to a group ("sound",
 * "music") whose volume scales the volume it was played with.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : SceneSingleton<AudioManager>
{
	class PlayingSource
	{
		public AudioSource m_oSource;
		public string m_sGroup;
		public float m_fVolume;
	}

	public AudioClip[] m_aoClips;		//!< The clips play() finds by name

	[HideInInspector]
	public AudioClip m_oCurrentSong;

	List<PlayingSource> m_aoSources = new List<PlayingSource>();
	PlayingSource m_oSong;
	Dictionary<string, float> m_afGroupVolumes = new Dictionary<string, float>();

	public AudioSource play(string _sName, float _fVolume = 1f, bool _bLoop = false, string _sGroup = "sound", bool _b3D = false)
	{
		AudioClip oClip = null;
		foreach (AudioClip oCandidate in m_aoClips)
		{
			if (oCandidate != null && oCandidate.name == _sName)
			{
				oClip = oCandidate;
				break;
			}
		}
		if (oClip == null)
		{
			Debug.LogWarning("AudioManager: no clip " + _sName);
			return null;
		}

		PlayingSource oPlaying = createSource(_sName, _sGroup, _fVolume);
		oPlaying.m_oSource.clip = oClip;
		oPlaying.m_oSource.loop = _bLoop;
		oPlaying.m_oSource.spatialBlend = _b3D ? 1f : 0f;
		oPlaying.m_oSource.Play();
		m_aoSources.Add(oPlaying);
		return oPlaying.m_oSource;
	}

	/// <summary>Replaces the song (null stops it).</summary>
	public void playSong(AudioClip _oClip, float _fVolume = 1f, bool _bLoop = true)
	{
		if (m_oSong == null)
		{
			m_oSong = createSource("song", "music", _fVolume);
		}
		m_oSong.m_oSource.Stop();
		m_oSong.m_fVolume = _fVolume;
		applyVolume(m_oSong);
		m_oSong.m_oSource.clip = _oClip;
		m_oSong.m_oSource.loop = _bLoop;
		m_oCurrentSong = _oClip;
		if (_oClip != null)
		{
			m_oSong.m_oSource.Play();
		}
	}

	/// <summary>Stops and removes every source play() started; the song goes on.</summary>
	public void stopAllSounds()
	{
		foreach (PlayingSource oPlaying in m_aoSources)
		{
			if (oPlaying.m_oSource != null)
			{
				oPlaying.m_oSource.Stop();
				Destroy(oPlaying.m_oSource.gameObject);
			}
		}
		m_aoSources.Clear();
	}

	public void setVolume(float _fVolume, string _sGroup)
	{
		m_afGroupVolumes[_sGroup] = _fVolume;
		foreach (PlayingSource oPlaying in m_aoSources)
		{
			if (oPlaying.m_sGroup == _sGroup && oPlaying.m_oSource != null)
			{
				applyVolume(oPlaying);
			}
		}
		if (m_oSong != null && m_oSong.m_sGroup == _sGroup)
		{
			applyVolume(m_oSong);
		}
	}

	void Update()
	{
		// Sources destroyed elsewhere (StopSound) are forgotten, finished ones destroyed
		for (int i = m_aoSources.Count - 1; i >= 0; --i)
		{
			AudioSource oSource = m_aoSources[i].m_oSource;
			if (oSource == null)
			{
				m_aoSources.RemoveAt(i);
			}
			else if (!oSource.loop && !oSource.isPlaying)
			{
				Destroy(oSource.gameObject);
				m_aoSources.RemoveAt(i);
			}
		}
	}

	PlayingSource createSource(string _sName, string _sGroup, float _fVolume)
	{
		GameObject oObject = new GameObject(_sName);
		oObject.transform.SetParent(transform, false);
		PlayingSource oPlaying = new PlayingSource();
		oPlaying.m_oSource = oObject.AddComponent<AudioSource>();
		oPlaying.m_sGroup = _sGroup;
		oPlaying.m_fVolume = _fVolume;
		applyVolume(oPlaying);
		return oPlaying;
	}

	void applyVolume(PlayingSource _oPlaying)
	{
		float fGroupVolume;
		if (!m_afGroupVolumes.TryGetValue(_oPlaying.m_sGroup, out fGroupVolume))
		{
			fGroupVolume = 1f;
		}
		_oPlaying.m_oSource.volume = _oPlaying.m_fVolume * fGroupVolume;
	}
}
