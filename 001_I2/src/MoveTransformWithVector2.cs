/*
 * Moves its entity on the ground along m_vAmount (for a player: at its move speed, which is also
 * its move vector).
 */
using UnityEngine;

public class MoveTransformWithVector2 : EntityBehavior
{
	public FENVERIXVector2 m_vAmount = new FENVERIXVector2();	//!< Units per second (times the player's move speed)

	public override void update()
	{
		base.update();
		Vector2 vAmount = m_vAmount.getValue();
		PlayerEntity oPlayer = m_oEntity as PlayerEntity;
		float fSpeed = 1f;
		if (oPlayer != null)
		{
			fSpeed = oPlayer.m_oStats.m_fMoveSpeed;
			oPlayer.m_vMoveVector.setValue(vAmount);
		}
		m_oEntity.transform.position += vAmount.toVector3xz() * fSpeed * Time.deltaTime;
	}
}
