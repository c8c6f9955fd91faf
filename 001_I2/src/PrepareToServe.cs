/*
 * Asks the match manager to ready the serve ball in this player's zone.
 */
using UnityEngine;

public class PrepareToServe : PlayerTimedEvent
{
	public override void play()
	{
		base.play();
		StateMachineSingleton<MatchManager>.Instance.prepareBallToServe( m_oPlayer.m_iZone );
	}
}
