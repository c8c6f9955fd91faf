/*
 * Sets the serve target in the same way as the normal shot target. It does not check for the near
 * net, and the AI always asks for octants as if grounded. The fly time is reset, a stick direction
 * or an AI-chosen octant turns the opposite-side center, and an optional backward shift is
 * applied.
 */
using UnityEngine;

public class SetTargetWithStickServe : PlayerTimedEvent
{
	public float m_fMoveBackwards;

	public eSmashRange m_iSmashRange;

	/// <summary>
	/// Private here, so the chosen angle is not visible to other components.
	/// </summary>
	float m_fAngle;

	public float m_fBaseFlyTime = 1f;

	public override void play()
	{
		base.play();

		m_oPlayer.m_oBallTarget.m_fFlyTime = m_fBaseFlyTime;

		Vector2 stickDirection = Vector2.zero;

		if (m_oPlayer.m_iTeam == eTeam.Players)
		{
			stickDirection = RewiredManager.Instance.GetLeftStickV2(m_oPlayer.m_iPlayerIndex);
		}
		else
		{
			// With the smart roll, an OutOfBounds best octant leaves the stick at zero, and the
			// serve aims at the opposite center.
			if (Random.value < m_oPlayer.m_oStats.m_fSmartTargetProbability.getValue())
			{
				eZoneOctant best = AIUtils.getBestOctant(GameUtils.getOtherTeam(m_oPlayer.m_iZone), false, false);

				if (best != eZoneOctant.OutOfBounds)
				{
					stickDirection = GameUtils.getStickDirectionOfOctant(best);
				}
			}
			else
			{
				stickDirection = GameUtils.getStickDirectionOfOctant(AIUtils.getRandomOctant(GameUtils.getOtherTeam(m_oPlayer.m_iZone), false, false));
			}
		}

		Vector3 target = GameUtils.getOppositeCenter(m_oPlayer.m_iZone);

		if (stickDirection.magnitude > 0.4f)
		{
			m_fAngle = UnityUtils.unsignedAngle(Vector2.up, stickDirection);
			target = GameUtils.applyTargetDirection(target, m_fAngle);
		}
		else
		{
			m_fAngle = 0;
		}

		if (!UnityUtils.approximately(m_fMoveBackwards, 0))
		{
			target = GameUtils.moveBackwards(target, m_oPlayer.m_iZone, m_fMoveBackwards);
		}

		m_oPlayer.m_oBallTarget.transform.position = target;
	}
}
