/*
 * A timed event that places the player at the position resolved from the FENVERIXTransform, or at
 * this object's position when it resolves to null. It then assigns the player's zone.
 */
using UnityEngine;

public class TutorialSetPlayerHere : TimedEvent
{
	public PlayerEntity m_oPlayer;
	public eActiveZone m_iTeam;
	public FENVERIXTransform m_oPosition;

	public override void play ()
	{
		base.play ();
		m_oPosition.initialize();
		if(m_oPosition.getValue() != null)
		{
			m_oPlayer.transform.position = m_oPosition.getValue().position;
		}
		else
		{
			m_oPlayer.transform.position = transform.position;
		}
		
		m_oPlayer.m_iZone = m_iTeam;
	}
}
