/*
 * Fires when a hit is possible and the ball is within reach of a point at torso height above the
 * owner. It can be limited to a ball that is not rising.
 */
using UnityEngine;

public class TransitionOnBallAtDistance : PlayerStateTransition
{
	public FENVERIXFloat m_fTorsoHeight;
	public FENVERIXFloat m_fHitRange;
	public float m_fAddedDistance;
	public bool m_bDoPossibleChecks;
	public Transform m_oOnPossibleChecksFail;

	public bool m_bOnlyIfBallFalls;

	public override bool update()
	{
		// The fail events play on every update in which the hit is impossible, not just once.
		if (!GameUtils.isHitPossible(m_oPlayer))
		{
			FENVERIXUtils.playEvents(m_oOnPossibleChecksFail, false);
			return false;
		}

		// Example: a hit range of 1.2 plus an added 0.3 fires below 1.5 units of distance from the
		// torso point.
		if (UnityUtils.distance(m_oOwnerMachine.transform.position + Vector3.up * m_fTorsoHeight, GameBox.m_oBall.transform.position) < m_fHitRange + m_fAddedDistance)
		{
			if (m_bOnlyIfBallFalls && GameBox.m_oBall.m_vVelocity.y > 0)
			{
				return false;
			}

			return true;
		}

		return false;
	}
}
