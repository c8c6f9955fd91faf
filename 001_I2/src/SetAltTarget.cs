/*
 * Sets the ball target's fly time from a curve of the x gap between player and target. The sign
 * flips for the right zone, so a player at -4 aiming at 2 on the left gives 6.
 */
using UnityEngine;
		
public class SetAltTarget : PlayerTimedEvent {

	public AnimationCurve m_oFlyTimeInX;

	public override void play() {
		base.play();
		float fTargetX = m_oPlayer.m_oBallTarget.transform.position.x;
		float fPlayerX = m_oPlayer.transform.position.x;
		float fDifference = 0;
		if (m_oPlayer.m_iZone == eActiveZone.Left) {
			fDifference = fTargetX - fPlayerX;
		} else {
			fDifference = fPlayerX - fTargetX;
		}
		m_oPlayer.m_oBallTarget.m_fFlyTime = m_oFlyTimeInX.Evaluate(fDifference);
	}
}
