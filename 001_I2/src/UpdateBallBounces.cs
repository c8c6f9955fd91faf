/*
 * Snaps the ball to resting height when it drops below its radius while falling. It plays bounce
 * events each time and end-point events only on the first bounce since activation. It moves to
 * m_oStopped once the entity is near the ground and slower than the threshold.
 */
using UnityEngine;

/// <summary>
/// Update parent entity bounces and events
/// </summary>
public class UpdateBallBounces : EntityBehavior
{
	float m_fBallRadius;
	Transform m_oBall;

	public MachineState m_oStopped;
	public Transform m_oBounceEvents;
	public Transform m_oEndPointEvents;
	bool m_bEndPoint;

	public float m_fMagnitudeThreshold = 0.5f;
	float m_fSqrMagnitude;

	public override void activate()
	{
		base.activate();

		m_bEndPoint = false;

		// Cached on first activation only, so later edits to m_fMagnitudeThreshold are ignored.
		if (m_oBall == null)
		{
			m_oBall = GameBox.m_oBall.transform;
			m_fBallRadius = GameBox.m_oBall.m_fRadius;
			m_fSqrMagnitude = m_fMagnitudeThreshold * m_fMagnitudeThreshold;
		}
	}

	public override void update()
	{
		base.update();

		if (m_oBall.position.y < m_fBallRadius)
		{
			if (m_oEntity.m_vVelocity.y <= 0)
			{
				m_oBall.setY(m_fBallRadius);
				FENVERIXUtils.playEvents(m_oBounceEvents);

				if (!m_bEndPoint)
				{
					FENVERIXUtils.playEvents(m_oEndPointEvents);
				}

				m_bEndPoint = true;
			}
		}

		if (m_oEntity.transform.position.y < m_fBallRadius + 0.1f)
		{
			// Squared speeds are compared: a threshold of 0.5 becomes 0.25, so a speed of 0.4
			// (0.16) stops the ball.
			if (m_oEntity.m_vVelocity.sqrMagnitude < m_fSqrMagnitude)
			{
				m_oBall.setY(m_fBallRadius);
				m_oState.doTransition(m_oStopped);
			}
		}
	}
}
