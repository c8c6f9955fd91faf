using UnityEngine;

/// <summary>
/// The ball is a chicken: now and then, a while after a hit, it jumps in the air; the jump changes
/// where it lands without counting as a touch
/// </summary>
public class SuperBlastChicken : SuperBlastElement
{
	public float m_fJumpProbability = 0.3f;
	public Vector2 m_vJumpDelay = new Vector2(0.3f, 0.8f);	//!< Seconds after the hit
	public float m_fJumpSpeed = 4f;							//!< Upward speed the jump gives
	float m_fJumpAt = -1f;

	public override eSuperBlastElement getElement()
	{
		return eSuperBlastElement.Chicken;
	}

	public override void playerHitBall()
	{
		m_fJumpAt = Random.value < m_fJumpProbability ? StateMachineSingleton<MatchManager>.Instance.m_fGameTime + UnityUtils.range(m_vJumpDelay) : -1f;
	}

	public override void resetPoint()
	{
		m_fJumpAt = -1f;
	}

	void Update()
	{
		MatchManager oMatch = StateMachineSingleton<MatchManager>.Instance;
		if (m_fJumpAt < 0f || oMatch.m_fGameTime < m_fJumpAt)
		{
			return;
		}
		m_fJumpAt = -1f;
		if (oMatch.m_bEndPoint.getValue() || oMatch.m_oLastPlayer == null)
		{
			return;
		}
		BallEntity oBall = GameBox.m_oBall;
		oBall.m_vVelocity.y = Mathf.Max(oBall.m_vVelocity.y, 0f) + m_fJumpSpeed;
		oMatch.m_oLastBallTarget.calculateTrajectory(oBall.transform.position, oBall.m_vVelocity, oBall.m_fGravity, oBall.m_vForce, oBall.m_fFrictionMass);
		oBall.m_iPredictedZone = (oMatch.m_oLastBallTarget.m_vGroundHitPosition.x < 0) ? eActiveZone.Left : eActiveZone.Right;
		oMatch.hitBall(oMatch.m_oLastPlayer, false, false, true);
	}
}
