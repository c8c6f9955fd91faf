/*
 * Events and behaviors that move entities. The impulse events set a target's direction and a
 * velocity equal to direction times force, and can switch its global state. The jump variant can
 * add a capped push toward the last jump-hit position. MoveEntityInAir integrates a parabola each
 * frame and predicts contact times. PerspectiveScaler interpolates scale over depth bands of z.
 */
using UnityEngine;

#region Force Impulses

/// <summary>
/// Impulse for target entity along a direction,
/// optionally changing its global state
/// </summary>
public class ImpulseEntity : EntityTimedEvent
{
	public FENVERIXComponentBaseEntity m_oTarget;
	public float m_fForce = 1f;
	public FENVERIXVector3 m_oDirection;
	public string m_sGlobalState = string.Empty;

	public override void play()
	{
		base.play();

		// The target is initialized from this transform before its m_oC is written.
		m_oTarget.initialize(transform);
		m_oTarget.m_oC.m_vDirection = m_oDirection.getValue();
		m_oTarget.m_oC.m_vVelocity = m_oTarget.m_oC.m_vDirection * m_fForce;

		if (!m_sGlobalState.isNullOrEmpty())
		{
			m_oTarget.m_oC.changeGlobalState(m_sGlobalState);
		}
	}
}
#endregion

#region Jump Force

/// <summary>
/// Jump impulse for hidden object. Parabolic on JUMP_AIR state
/// detects if ball is in player's zone and attempts to reduce speed
/// to approach the player that's jumping
/// </summary>
public class JumpImpulse : PlayerTimedEvent
{
	public FENVERIXComponentBaseEntity m_oTarget;
	public FENVERIXFloat m_fForce;
	public FENVERIXVector3 m_oDirection;
	public string m_sGlobalState = string.Empty;
	public bool m_bAssist = true;

	public override void play()
	{
		base.play();

		m_oTarget.initialize(transform);
		m_oTarget.m_oC.m_vDirection = m_oDirection.getValue();
		m_oTarget.m_oC.m_vVelocity = m_oTarget.m_oC.m_vDirection * m_fForce;

		// assist the player if ball is previously in his/her zone
		if (m_bAssist && GameBox.m_oBall.m_iPreviousZone == m_oPlayer.m_iZone)
		{
			// The assist runs only when the ball's previous zone equals the player's zone. The
			// offset to the jump-hit point divided by the jump-to-hit time gives the speed needed
			// to arrive on time. For example, an offset of (2,0,0) over 0.5 s yields (4,0,0).
			var fTime = m_oPlayer.m_oStats.m_fJumpToHitTime;

			Vector3 vForce =
				StateMachineSingleton<MatchManager>.Instance.m_oLastBallTarget.m_vJumpHitPosition -
					m_oPlayer.transform.position.toYAt(0f);
			vForce /= fTime;
			// The length is capped but the direction is kept. With a maximum of 3, (4,0,0) becomes
			// (3,0,0), which is added on top of the jump velocity.
			if (vForce.magnitude > m_oPlayer.m_oStats.m_fMaxLateralJumpSpeed)
			{
				vForce = vForce.normalized * m_oPlayer.m_oStats.m_fMaxLateralJumpSpeed;
			}

			m_oTarget.m_oC.m_vVelocity += vForce;
		}

		if (!m_sGlobalState.isNullOrEmpty())
		{
			m_oTarget.m_oC.changeGlobalState(m_sGlobalState);
		}
	}
}
#endregion

#region Movement
/// <summary>
/// Move
/// </summary>
public class MoveEntityInAir : EntityBehavior
{
	public float m_fGravityModifier;

	/// <summary>
	/// updateStep returns the new position and writes the integrated velocity back through ref.
	/// </summary>
	public override void update()
	{
		base.update();

		// Move in Parabola !!
		m_oEntity.transform.position = ParabolaUtils.updateStep(
			m_oEntity.transform.position,
			ref m_oEntity.m_vVelocity,
			Time.deltaTime,
			m_oEntity.m_fGravity,
			m_oEntity.m_vForce,
			m_oEntity.m_fFrictionMass);
	}

	/// <summary>
	/// Both paths are sampled at the same 0.025 s steps, 100 samples covering 0 to 2.475 s. They
	/// are compared index by index using squared distances. The first time they come closer than
	/// _fDistance, with the other path shifted by _vOtherOffset, is returned in seconds; a hit at
	/// sample 8 returns 0.2.
	/// </summary>
	public float collideAt(GameEntity _oOther, float _fDistance, Vector3 _vOtherOffset)
	{
		float fSqrDistance = _fDistance * _fDistance;
		Vector3[] avTrajectory, avOtherTrajectory;
		avTrajectory = new Vector3[100];
		avOtherTrajectory = new Vector3[100];
		float fStep = 0.025f;
		ParabolaUtils.getTrajectory(
						ref avTrajectory,
						fStep,
						m_oEntity.transform.position,
						m_oEntity.m_vVelocity,
						m_oEntity.m_fGravity,
						m_oEntity.m_vForce,
						m_oEntity.m_fFrictionMass);
		ParabolaUtils.getTrajectory(
						ref avOtherTrajectory,
						fStep,
						_oOther.transform.position,
						_oOther.m_vVelocity,
						_oOther.m_fGravity,
						_oOther.m_vForce,
						_oOther.m_fFrictionMass);

		for (int i = 0; i < avTrajectory.Length; i++)
		{
			if (UnityUtils.sqrDistance(avTrajectory[i], avOtherTrajectory[i] + _vOtherOffset) < fSqrDistance)
			{
				return i * fStep;
			}
		}

		// No contact within the sampled window.
		return float.PositiveInfinity;
	}

	public float collideWithStaticAt(Vector3 _vOther, float _fDistance, Vector3 _vOtherOffset)
	{
		float fSqrDistance = _fDistance * _fDistance;
		Vector3[] avTrajectory;
		avTrajectory = new Vector3[100];
		float fStep = 0.025f;
		ParabolaUtils.getTrajectory(
						ref avTrajectory,
						fStep,
						m_oEntity.transform.position,
						m_oEntity.m_vVelocity,
						m_oEntity.m_fGravity,
						m_oEntity.m_vForce,
						m_oEntity.m_fFrictionMass);

		for (int i = 0; i < avTrajectory.Length; i++)
		{
			if (UnityUtils.sqrDistance(avTrajectory[i], _vOther + _vOtherOffset) < fSqrDistance)
			{
				return i * fStep;
			}
		}

		return float.PositiveInfinity;
	}
}

/// <summary>
/// Multiplies scale based on Z position
/// </summary>
public class PerspectiveScaler : EntityBehavior
{
	/// <summary>
	/// The first-less-than search needs ascending depths, and m_afScales needs at least as many
	/// entries.
	/// </summary>
	public float[] m_afDepths;
	public float[] m_afScales;
	Vector3 m_vInitialScale;

	/// <summary>
	/// The scale captured here is the base that update multiplies and deactivate restores, so
	/// activate must run before update.
	/// </summary>
	public override void activate()
	{
		base.activate();

		m_vInitialScale = m_oEntity.transform.localScale;
	}

	public override void update()
	{
		base.update();

		var fDepth = m_oEntity.transform.position.z;
		for (int i = 0; i < m_afDepths.Length; i++)
		{
			if (fDepth < m_afDepths[i])
			{
				// In front of the first depth, and past the last depth below, the initial scale is
				// kept.
				if (i == 0)
				{
					m_oEntity.transform.localScale = m_vInitialScale;
				}
				else
				{
					// Example: depths {0, 10}, scales {1, 0.5} and z = 5 give a percentage of 0.5
					// and a factor of 0.75.
					var fDepthDifference = m_afDepths[i] - m_afDepths[i - 1];
					var diffAtBaseDepth = fDepth - m_afDepths[i - 1];
					var percentage = diffAtBaseDepth / fDepthDifference;
					var fScaleRange = m_afScales[i - 1] + percentage * (m_afScales[i] - m_afScales[i - 1]);
					m_oEntity.transform.localScale = m_vInitialScale * fScaleRange;
				}
				return;
			}
		}

		m_oEntity.transform.localScale = m_vInitialScale;
	}

	public override void deactivate()
	{
		base.deactivate();
		m_oEntity.transform.localScale = m_vInitialScale;
	}
}
#endregion
