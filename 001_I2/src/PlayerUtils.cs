using UnityEngine;

/// <summary>
/// Automates player actions
/// </summary>
public class AutomateActions : PlayerTimedEvent
{
	public bool m_bValue;

	public override void play()
	{
		base.play();
		m_oPlayer.automateActions(m_bValue);
	}
}

/// <summary>
/// Clean player target reach at certain point of transition
/// </summary>
public class CleanTransitionTimed : PlayerTimedEvent
{
	public TransitionTimed m_oTimed;

	public override void play()
	{
		base.play();
		AIUtils.setStateData(m_oPlayer.m_oActions.m_oMove, null, float.PositiveInfinity, Vector3.zero);
	}
}

/// <summary>
/// Compare a line segment ahead of player torso (height)
/// to the ball position and play success or fail if in hit range
/// </summary>
public class HitSuccessOrFail : PlayerTimedEvent
{
	public FENVERIXFloat m_fTorsoHeight;
	public FENVERIXFloat m_fHitRange;
	public float m_fAddedDistance;
	public Transform m_oOnSuccess;
	public Transform m_oOnFail;

	public override void play()
	{
		if (!GameUtils.isHitPossible(m_oPlayer))
		{
			FENVERIXUtils.playEvents(m_oOnFail);
			return;
		}

		Vector3 vOrigin = m_oOwner.transform.position + Vector3.up * m_fTorsoHeight;
		BallEntity oBall = GameBox.m_oBall;
		float fDistance = UnityUtils.distanceToSegment(
										vOrigin,
										oBall.transform.position,
										oBall.transform.position - oBall.m_vLastIncrement);
		if (fDistance < m_fHitRange + m_fAddedDistance)
		{
			FENVERIXUtils.playEvents(m_oOnSuccess);
		}
		else
		{
			FENVERIXUtils.playEvents(m_oOnFail);
		}
	}
}
