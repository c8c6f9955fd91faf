/*
 * On play, runs the base event, then restarts the named Animator state from time zero on the given
 * layer.
 */
using UnityEngine;

[System.Serializable]
public class TimedPlayAnimationAnimator : TimedEvent
{
	public string m_sName;
	public Animator m_oAnimator;
	public int m_iLayer = -1;

	public override void play()
	{
		base.play();
		m_oAnimator.Play( m_sName, m_iLayer, 0f );
	}
}
