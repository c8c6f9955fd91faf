/*
 * Vibrates the controller at this player's index with the set intensity and duration, only for
 * Players-team members.
 */
using System;
using UnityEngine;

public class SetControllerVibration : PlayerTimedEvent
{
	[Range(0f,1f)]
	public float m_fIntensity0To1 = 0.5f;
	public float m_fDuration = 0.5f;
	public bool m_bStopOtherMotors;

	public override void play()
	{
		base.play();
		if ( m_oPlayer.m_iTeam == eTeam.Players )
		{
			SceneSingleton<RewiredManager>.Instance.setVibration( m_oPlayer.m_iPlayerIndex, m_fIntensity0To1, m_fDuration, m_bStopOtherMotors );
		}
	}
}
