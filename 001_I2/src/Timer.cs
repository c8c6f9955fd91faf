/*
 * A countdown on game time: Start begins it, IsFinished tells when its seconds have passed.
 * A timer that was never started counts as finished.
 */
using UnityEngine;

public class Timer
{
	float m_fDuration;
	float m_fEndTime;

	public Timer(float _fSeconds)
	{
		m_fDuration = _fSeconds;
	}

	public void Start()
	{
		m_fEndTime = Time.time + m_fDuration;
	}

	public bool IsFinished()
	{
		return Time.time >= m_fEndTime;
	}
}
