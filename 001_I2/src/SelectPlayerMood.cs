/*
 * Plays the win or lost idle events according to the player's current mood; any other mood plays
 * nothing.
 */
using UnityEngine;

public class SelectPlayerMood : PlayerTimedEvent
{
	public Transform m_oWinIdle;
	public Transform m_oLostIdle;
	
	public override void play()
	{
		base.play();
		switch( m_oPlayer.m_iMood )
		{
			case ePlayerMood.Win:
			{
				FENVERIXUtils.playEvents( m_oWinIdle );
				break;
			}
			case ePlayerMood.Lost:
			{
				FENVERIXUtils.playEvents( m_oLostIdle );
				break;
			}
			default:
			{
				break;
			}
		}
	}
}
