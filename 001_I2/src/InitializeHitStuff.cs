/*
 * When played, runs the events under the transform that matches the player's current hit type. Any
 * hit type not listed runs nothing.
 */
using UnityEngine;
		
public class InitializeHitStuff : PlayerTimedEvent {

	public Transform m_oSpecialShot;
	public Transform m_oQuickPass;
	public Transform m_oShot;
	public Transform m_oAlt;
	public Transform m_oPass;

	public override void play() {
		base.play();
		switch (m_oPlayer.m_iHitType) {
		case eHitType.SpecialShot:
			m_oSpecialShot.playEvents(false);
			break;
		case eHitType.QuickPass:
			m_oQuickPass.playEvents(false);
			break;
		case eHitType.Shot:
			m_oShot.playEvents(false);
			break;
		case eHitType.Alt:
			m_oAlt.playEvents(false);
			break;
		case eHitType.Pass:
			m_oPass.playEvents(false);
			break;
		}
	}
}
