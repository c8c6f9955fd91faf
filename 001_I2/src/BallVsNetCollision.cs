using UnityEngine;

/// <summary>
/// Keeps the ball's zone, and bounces it off the net when its last move ran into the net's
/// colliders; the bounce counts as a hit from the net for the touch rules and the AI.
/// </summary>
public class BallVsNetCollision : EntityBehavior
{
	public float m_fMinimumSpeedXAfterCollision = 3f;
	public float m_fSpeedKept = 0.3f;						//!< Share of the speed the ball keeps off the net
	public float m_fMinTimeBetweenCollisions = 0.1f;
	[HideInInspector]
	public float m_fLastCollision;							//!< Game time of the last bounce
	Vector3 m_vLastPosition;

	public override void activate()
	{
		base.activate();
		m_vLastPosition = m_oEntity.transform.position;
	}

	public override void update()
	{
		base.update();

		m_oEntity.m_iZone = (m_oEntity.transform.position.x >= 0.0f) ? eActiveZone.Right : eActiveZone.Left;

		Vector3 vMove = m_oEntity.transform.position - m_vLastPosition;
		m_vLastPosition = m_oEntity.transform.position;
		MatchManager oMatch = StateMachineSingleton<MatchManager>.Instance;
		if (oMatch.m_fGameTime - m_fLastCollision < m_fMinTimeBetweenCollisions || vMove == Vector3.zero)
		{
			return;
		}

		BallEntity oBall = GameBox.m_oBall;
		RaycastHit oHit;
		if (!Physics.SphereCast(m_oEntity.transform.position - vMove, oBall.m_fRadius, vMove.normalized, out oHit, vMove.magnitude, LayerManager.sceneCollisions)
			|| UnityUtils.getComponentInParents<NetData>(oHit.collider.transform, true) == null)
		{
			return;
		}
		m_fLastCollision = oMatch.m_fGameTime;

		oBall.transform.position = oHit.point + oHit.normal * oBall.m_fRadius;
		m_vLastPosition = oBall.transform.position;
		oBall.m_vVelocity = oBall.m_vVelocity.magnitude * m_fSpeedKept * oHit.normal;
		if (Mathf.Abs(oBall.m_vVelocity.x) < m_fMinimumSpeedXAfterCollision)
		{
			oBall.m_vVelocity.x = (oBall.m_vVelocity.x < 0.0f) ? -m_fMinimumSpeedXAfterCollision : m_fMinimumSpeedXAfterCollision;
		}
		oBall.m_vDirection = oBall.m_vVelocity.normalized;

		if (oMatch.m_oLastPlayer != null && !oMatch.m_bEndPoint.getValue())
		{
			BallTarget oTarget = oMatch.m_oLastBallTarget;
			oTarget.calculateTrajectory(oBall.transform.position, oBall.m_vVelocity, oBall.m_fGravity, oBall.m_vForce, oBall.m_fFrictionMass);
			oBall.m_iPredictedZone = (oTarget.m_vGroundHitPosition.x < 0) ? eActiveZone.Left : eActiveZone.Right;
			oMatch.hitBall(oMatch.m_oLastPlayer, true);
		}
		oBall.hit(false, true);
	}
}
