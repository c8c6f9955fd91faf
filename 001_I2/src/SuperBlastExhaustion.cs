using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Exhaustion: every hit slows the hitter down, until the next point
/// </summary>
public class SuperBlastExhaustion : SuperBlastElement
{
	public float m_fSpeedLostPerHit = 0.1f;					//!< Share of the rested move speed
	public float m_fMinSpeed = 0.5f;						//!< Share of the rested move speed kept at worst
	Dictionary<PlayerEntity, float> m_afRestedSpeeds = new Dictionary<PlayerEntity, float>();

	public override eSuperBlastElement getElement()
	{
		return eSuperBlastElement.Exhaustion;
	}

	public void exhaustPlayer(PlayerEntity _oPlayer)
	{
		if (!m_afRestedSpeeds.ContainsKey(_oPlayer))
		{
			m_afRestedSpeeds[_oPlayer] = _oPlayer.m_oStats.m_fMoveSpeed;
		}
		float fRested = m_afRestedSpeeds[_oPlayer];
		_oPlayer.m_oStats.m_fMoveSpeed = Mathf.Max(_oPlayer.m_oStats.m_fMoveSpeed - fRested * m_fSpeedLostPerHit, fRested * m_fMinSpeed);
	}

	public override void resetPoint()
	{
		foreach (KeyValuePair<PlayerEntity, float> oRested in m_afRestedSpeeds)
		{
			oRested.Key.m_oStats.m_fMoveSpeed = oRested.Value;
		}
		m_afRestedSpeeds.Clear();
	}
}
