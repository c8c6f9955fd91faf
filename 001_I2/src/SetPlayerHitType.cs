/*
 * When played, sets the event's player hit type to the configured value.
 */
using UnityEngine;
		
public class SetPlayerHitType : PlayerTimedEvent {
	public eHitType m_iHitType;

	public override void play() {
		base.play();
		m_oPlayer.m_iHitType = m_iHitType;
	}
}
