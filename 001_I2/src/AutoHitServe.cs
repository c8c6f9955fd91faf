/*
 * Steps the ball's flight forward up to 20 times, 0.1 s each, and sets the timer to the time of
 * the first step that comes within 0.5 of torso height.
 */
using UnityEngine;
		
public class AutoHitServe : TimedEvent {

	public FENVERIXFloat m_oTorsoHeight;
	public TransitionTimed m_oTimed;

	public override void play() {
		base.play();
		Vector3 vPosition = GameBox.m_oBall.transform.position;
		Vector3 vVelocity = GameBox.m_oBall.m_vVelocity;
		float fTime = 0.25f*0.4f;
		for (int i=0;i<20;i++) {
			vPosition = ParabolaUtils.updateStep(vPosition, ref vVelocity, fTime, GameBox.m_oBall.m_fGravity, Vector3.zero, GameBox.m_oBall.m_fFrictionMass);
			if (vPosition.y - m_oTorsoHeight.getValue() < 0.5f) {
				// A match on the third step gives 0.3 s. With no match, the timer stays unchanged.
				m_oTimed.setTime(fTime * (i+1));
				break;
			}
		}
	}
}
