/*
 * Places the ball target for an alternate shot each time the event plays. A human's left stick, or
 * an octant picked at random for the AI, turns the target away from the center of the opposite
 * side. The target's distance from the net then chooses between a lob and a touch. A lob also sets
 * the ball's vertical force and can push the target back.
 */
using UnityEngine;

public class SetAltTargetWithStick : PlayerTimedEvent
{
	public float m_fMoveBackwardsLob;
	public bool m_bCheckNearNet;

	public float m_fTouchFlyTime = 0.9f;
	public float m_fLobFlyTime = 1.5f;
	public float m_fLobYForce = -50;

	public bool m_bDoAI = true;

	public override void play()
	{
		base.play();

		Vector2 stickDirection = Vector2.zero;

		if (m_oPlayer.m_iTeam == eTeam.Players)
		{
			stickDirection = RewiredManager.Instance.GetLeftStickV2(m_oPlayer.m_iPlayerIndex);
		}
		else
		{
			// && binds tighter than ?:, so the probability roll happens only when the check is
			// enabled and the player is within 2.5 units of x = 0; otherwise the flag is false.
			bool bCheckSmartHit = m_bCheckNearNet && Mathf.Abs(m_oPlayer.transform.position.x) < 2.5f ? Random.value < m_oPlayer.m_oStats.m_fAINearNetSmartHitProbability.getValue() : false;

			// In about 15% of plays the AI keeps a zero stick, and the target stays at the
			// opposite center.
			if (Random.value > 0.15f)
			{
				stickDirection = GameUtils.getStickDirectionOfOctant(AIUtils.getRandomOctant(GameUtils.getOtherTeam(m_oPlayer.m_iZone), false, bCheckSmartHit));
			}
		}

		Vector3 target = GameUtils.getOppositeCenter(m_oPlayer.m_iZone);

		// A stick at or under 0.4 magnitude counts as neutral, so small drift leaves the target
		// centered.
		if (stickDirection.magnitude > 0.4f)
		{
			float fAngle = UnityUtils.unsignedAngle(Vector2.up, stickDirection);
			target = GameUtils.applyTargetDirection(target, fAngle);
		}

		// Beyond 7 units from the net counts as a lob: for example, 8 units gets the lob force and
		// lob fly time, while 5 units only gets the touch fly time.
		if (GameUtils.getPositiveDistanceFromNet(target, m_oPlayer) > 7)
		{
			GameBox.m_oBall.m_vForce.y = m_fLobYForce;
			m_oPlayer.m_oBallTarget.m_fFlyTime = m_fLobFlyTime;

			if (!UnityUtils.approximately(m_fMoveBackwardsLob, 0))
			{
				target = GameUtils.moveBackwards(target, m_oPlayer.m_iZone, m_fMoveBackwardsLob);
			}
		}
		else
		{
			m_oPlayer.m_oBallTarget.m_fFlyTime = m_fTouchFlyTime;
		}

		m_oPlayer.m_oBallTarget.transform.position = target;
	}
}
