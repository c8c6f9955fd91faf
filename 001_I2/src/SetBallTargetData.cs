/*
 * Moves the player's ball target using X and Z values interpolated between the player's position
 * and a configured point, weighted by the two 0 to 1 fields.
 */
using UnityEngine;

public class SetBallTargetData : PlayerTimedEvent
{
	public Vector3 m_vPositionFromCenter;
	[Range(0f,1f)]
	public float m_fXPlayerOrPos = 0;
	[Range(0f,1f)]
	public float m_fZPlayerOrPos = 0;

	public override void play()
	{
		base.play();

		Vector3 vDelta = Vector3.zero;
		vDelta.z = UnityUtils.interpolate( m_oPlayer.transform.position.z, m_vPositionFromCenter.z, m_fZPlayerOrPos );
		float fPositionX = m_vPositionFromCenter.x;
		// The configured X is mirrored when the ball is in the right zone.
		if ( GameBox.m_oBall.m_iZone == eActiveZone.Right )
		{
			fPositionX = -fPositionX;
		}
		vDelta.x = UnityUtils.interpolate( m_oPlayer.transform.position.x, fPositionX, m_fXPlayerOrPos );
		UnityUtils.moveToKeepingY( m_oPlayer.m_oBallTarget.transform, vDelta );
	}
}
