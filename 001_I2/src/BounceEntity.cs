/*
 * A bounce of its entity on the ground (one of the ball's bounce events): the fall turns into a
 * lower rise and the ground slows the roll, so the bounces die out until the ball stops.
 */
using UnityEngine;

public class BounceEntity : EntityTimedEvent
{
	public float m_fRestitution = 0.5f;						//!< Share of the falling speed it rises with
	public float m_fGroundFriction = 0.7f;					//!< Share of the ground speed it keeps

	public override void play()
	{
		base.play();
		Vector3 vVelocity = m_oEntity.m_vVelocity * m_fGroundFriction;
		vVelocity.y = Mathf.Abs(m_oEntity.m_vVelocity.y) * m_fRestitution;
		m_oEntity.m_vVelocity = vVelocity;
	}
}
