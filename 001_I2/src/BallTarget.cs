/*
 * A player's aim (its position) and what the last shot of that player will do: calculateTrajectory
 * flies the ball from its hit to the ground and notes where it meets the net plane (x = 0), where
 * it comes down to be played in the air and low, and where and when it lands.
 */
using UnityEngine;

public class BallTarget : MonoBehaviour
{
	const float STEP = 0.02f;
	const int MAX_STEPS = 1000;

	public float m_fJumpHitHeight = 2.6f;					//!< Height where a jumping player plays a falling ball
	public float m_fDiveHitHeight = 0.8f;					//!< Height where a player on the ground gets under a falling ball

	[HideInInspector]
	public float m_fFlyTime;								//!< Seconds the next shot should take to its target

	[HideInInspector]
	public Vector3 m_vOrigin;
	[HideInInspector]
	public Vector3 m_vGroundHitPosition;
	[HideInInspector]
	public float m_fGroundHitTime;							//!< Game time of the landing
	[HideInInspector]
	public float m_fLandDistanceToBorder;					//!< Distance of the landing to the court lines (negative inside)
	[HideInInspector]
	public eBallHitsNet m_iNetHit;
	[HideInInspector]
	public Vector3 m_vNetHitPosition;
	[HideInInspector]
	public Vector3 m_vPerfectHitPosition;					//!< Falling ball at jump hit height
	[HideInInspector]
	public Vector3 m_vJumpHitPosition;						//!< The same on the ground, where a jumper takes off
	[HideInInspector]
	public Vector3 m_vDiveHitPosition;						//!< Falling ball at dive height

	/// <summary>The aim point moved at random up to _vErrorRange.x along x and _vErrorRange.y along z.</summary>
	public Vector3 calculatePosition(Vector2 _vErrorRange)
	{
		return transform.position + new Vector3(Random.Range(-_vErrorRange.x, _vErrorRange.x), 0f, Random.Range(-_vErrorRange.y, _vErrorRange.y));
	}

	public void calculateTrajectory(Vector3 _vOrigin, Vector3 _vVelocity, float _fGravity, Vector3 _vWind, float _fFrictionMass)
	{
		m_vOrigin = _vOrigin;
		m_iNetHit = eBallHitsNet.No;
		bool bNet = false, bJump = false, bDive = false;
		Vector3 vPosition = _vOrigin;
		float fTime = 0f;
		for (int i = 0; i < MAX_STEPS && (vPosition.y > GameBox.BALL_GROUND || _vVelocity.y > 0f); i++)
		{
			Vector3 vNext = ParabolaUtils.updateStep(vPosition, ref _vVelocity, STEP, _fGravity, _vWind, _fFrictionMass);
			fTime += STEP;
			if (!bNet && (vPosition.x < 0f) != (vNext.x < 0f))
			{
				bNet = true;
				m_vNetHitPosition = Vector3.Lerp(vPosition, vNext, vPosition.x / (vPosition.x - vNext.x));
				m_iNetHit = getNetHit(m_vNetHitPosition);
			}
			if (_vVelocity.y < 0f)
			{
				if (!bJump && vNext.y <= m_fJumpHitHeight)
				{
					bJump = true;
					m_vPerfectHitPosition = vNext;
				}
				if (!bDive && vNext.y <= m_fDiveHitHeight)
				{
					bDive = true;
					m_vDiveHitPosition = vNext;
				}
			}
			vPosition = vNext;
		}
		m_vGroundHitPosition = vPosition;
		if (!bJump)
		{
			m_vPerfectHitPosition = vPosition;
		}
		if (!bDive)
		{
			m_vDiveHitPosition = vPosition;
		}
		m_vJumpHitPosition = m_vPerfectHitPosition.toYAt(0f);
		m_fGroundHitTime = StateMachineSingleton<MatchManager>.Instance.m_fGameTime + fTime;
		m_fLandDistanceToBorder = GameUtils.getDistanceToCourtLimits(m_vGroundHitPosition.toVector2xz());
	}

	/// <summary>A ball crossing between the antennas below the net top hits it; touching the top it may.</summary>
	static eBallHitsNet getNetHit(Vector3 _vCrossing)
	{
		NetData oNet = StateMachineSingleton<MatchManager>.Instance.m_oNet;
		if (Mathf.Abs(_vCrossing.z) > oNet.m_fDepth * 0.5f + GameBox.m_fBallRadius || _vCrossing.y >= oNet.m_fHeight + GameBox.m_fBallRadius)
		{
			return eBallHitsNet.No;
		}
		return _vCrossing.y < oNet.m_fHeight ? eBallHitsNet.Sure : eBallHitsNet.Maybe;
	}
}
