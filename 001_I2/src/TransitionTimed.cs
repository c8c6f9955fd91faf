/*
 * Fires m_fTime seconds after it was activated (when its state was entered, or by activate()).
 */
using UnityEngine;

public class TransitionTimed : StateTransition
{
	public float m_fTime = 1f;								//!< Seconds in the state before the transition fires
	float m_fElapsed;

	public override void activate()
	{
		base.activate();
		m_fElapsed = 0f;
	}

	public void setTime(float _fTime)
	{
		m_fTime = _fTime;
	}

	public override bool update()
	{
		m_fElapsed += Time.deltaTime;
		return m_fElapsed >= m_fTime;
	}
}
