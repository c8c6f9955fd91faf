/*
 * Fires when the ball's predicted next-frame height, plus a hand offset, drops below the hand's
 * ball transform. It can be limited to a ball that is not rising.
 */
using UnityEngine;

public class TransitionOnBallAtServeHeight : PlayerStateTransition
{
	public AttachBallToHand m_oAttachBallToHand;
	public bool m_bOnlyIfBallFalls;
	public float m_fHandHeightOffset = -0.35f;

	public override bool update()
	{
		// Example: at y 2.0, velocity -3 and dt 0.02, the test value is 1.94 - 0.35 = 1.59,
		// compared with the hand height.
		if (GameBox.m_oBall.transform.position.y + GameBox.m_oBall.m_vVelocity.y * Time.deltaTime + m_fHandHeightOffset < m_oAttachBallToHand.m_oBallTransform.position.y)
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
