/*
 * On play, runs the base event, sets the named clip's speed, then plays it on the legacy
 * Animation.
 */
using UnityEngine;

[System.Serializable]
public class TimedPlayAnimation : TimedEvent
{
	public string m_sName;
	public Animation m_oAnimation;
	public float m_fSpeed = 1;

	public override void play()
	{
		base.play();
		m_oAnimation[m_sName].speed = m_fSpeed;
		m_oAnimation.Play( m_sName );
	}
}
