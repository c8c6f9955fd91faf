/*
 * Scripts one tutorial hit on the shared ball. It asks the ball target for a landing point,
 * passing a range scaled by a curve of the ball's current horizontal speed. That point is
 * optionally jittered within a radius and clamped to the playable zone. The launch velocity that
 * reaches it in the configured fly time is then solved. The target's trajectory, the ball's zone
 * fields and the match manager's last player and target are updated from that result.
 */
using UnityEngine;

public class HitBallTutorial : TimedEvent
{
	public float m_fFlyTime = 1.4f;
	public PlayerEntity m_oPlayer;
	public float m_fRadiusDeviation;
	
	protected BallEntity m_oBall;
	public BallTarget m_oBallTarget;
	
	/// <summary>
	/// Reads the fly time from the ball target, so play must copy m_fFlyTime onto the target before
	/// calling this.
	/// </summary>
	public Vector3 getVelocity(Vector3 _vTarget)
	{
		float flyTime = m_oBallTarget.m_fFlyTime;
		return ParabolaUtils.getInitialVelocity(m_oBall.transform.position
												,_vTarget
												,flyTime
												,m_oBall.m_fGravity
												,m_oBall.m_vForce
												,m_oBall.m_fMass
												,m_oBall.m_fFriction
												, m_oBall.m_fFrictionMass);
	}
	
	public override void play()
	{
		base.play ();
		m_oBall = GameBox.m_oBall;
		
		m_oBall.changeGlobalState("move");
		m_oBallTarget.m_fFlyTime = m_fFlyTime;
		
		// The net is not crossed when the target and the ball are on the same side, with negative
		// x counting as Left.
		bool crossesNet = true;
		if( ((m_oBallTarget.transform.position.x < 0.0f) && (m_oBall.m_iZone == eActiveZone.Left))
			|| ((m_oBallTarget.transform.position.x >= 0.0f) && (m_oBall.m_iZone == eActiveZone.Right)) )
		{
			crossesNet = false;
		}
		
		Vector3 targetPosition = Vector3.zero;
		// Evaluated from the ball's incoming xz speed, before the velocity is replaced further
		// down.
		var multiplier = StateMachineSingleton<MatchManager>.Instance.m_oSpeedToMultiplier.Evaluate (UnityUtils.toVector2xz (m_oBall.m_vVelocity).magnitude);
		if(crossesNet)
		{
			targetPosition = m_oBallTarget.calculatePosition (new Vector2 (6.0f, 8.0f) * multiplier);
		}
		else
		{
			targetPosition = m_oBallTarget.calculatePosition (new Vector2 (6.0f, 8.0f) * multiplier);
		}

		if(
			m_fRadiusDeviation > 0f
		)
		{
			targetPosition += UnityUtils.toVector3xz ( Random.insideUnitCircle * m_fRadiusDeviation);
		}

		targetPosition = GameUtils.getPositionWithinPlayableZone(targetPosition);
		
		GameBox.m_oCurrentTarget.position = targetPosition;
		
		m_oBall.m_vVelocity = this.getVelocity(targetPosition);
		m_oBall.m_vDirection = m_oBall.m_vVelocity.normalized;
		
		m_oBallTarget.calculateTrajectory(m_oBall.transform.position
										  ,m_oBall.m_vVelocity
										  ,m_oBall.m_fGravity
										  ,m_oBall.m_vForce
										  ,m_oBall.m_fFrictionMass);
		
		// Saved before hit so the previous zone reflects where the ball was struck from.
		m_oBall.m_iPreviousZone = m_oBall.m_iZone;
		
		// A target at exactly x = 0 is predicted as Right.
		m_oBall.m_iPredictedZone = (targetPosition.x < 0)?eActiveZone.Left:eActiveZone.Right;

		m_oBall.hit(crossesNet, false);

		StateMachineSingleton<MatchManager>.Instance.m_oLastPlayer = m_oPlayer;
		StateMachineSingleton<MatchManager>.Instance.m_oLastBallTarget = m_oBallTarget;
	}
}
