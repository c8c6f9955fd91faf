/*
 * Plays a clip of the AudioManager when the event plays: looping or not, and in 3D at an attach
 * point or at its machine; StopSound stops the source it keeps.
 */
using System;
using UnityEngine;

[Serializable]
public class PlaySound : TimedEvent
{
	public string m_sName;
	public float m_fVolume = 1;
	public bool m_bLoops;
	public bool m_b3D;
	public Transform m_o3dAttach;
	[HideInInspector]
	public AudioSource m_oSource;

	public override void play()
	{
		base.play();
		m_oSource = SceneSingleton<AudioManager>.Instance.play( m_sName, m_fVolume, m_bLoops, "sound", m_b3D );
		if ( m_b3D )
		{
			if ( m_o3dAttach != null )
			{
				m_oSource.transform.parent = m_o3dAttach;
				m_oSource.transform.localPosition = Vector3.zero;
			}
			else
			{
				m_oSource.transform.position = m_oOwner.transform.position;
			}
		}
	}
}
