/*
 * Timed event that halts the audio source of a referenced PlaySound event and destroys that
 * source's object.
 */
using UnityEngine;

//----------------------------------------------------------------
[System.Serializable]
public class StopSound : TimedEvent
{
	public PlaySound	m_oSound		= null;		//!< sound that will be stopped

	//-----------------------------------------------------------
	public override void play()
	{
		base.play();
		// Nothing happens if the referenced sound holds no source.
		if(m_oSound.m_oSource != null)
		{
			m_oSound.m_oSource.Stop();
			UnityUtils.destroy(m_oSound.m_oSource.gameObject, 0f, false);
		}
	}
}
