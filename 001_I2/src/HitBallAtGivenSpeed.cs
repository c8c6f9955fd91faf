/*
 * Hit variant that aims by speed: it takes a value from m_vRegularSpeedRange and passes it, with
 * the ball's physics values, to ParabolaUtils to get the launch velocity.
 */
using UnityEngine;

public class HitBallAtGivenSpeed : HitBallBase
{
    public FENVERIXVector2 m_vRegularSpeedRange;

    public override Vector3 getVelocity(Vector3 _vTarget)
    {        
        float fTargetHitSpeed = UnityUtils.range(m_vRegularSpeedRange.getValue());
        return ParabolaUtils.getInitialVelocity(m_oBall.transform.position, _vTarget, fTargetHitSpeed, m_oBall.m_fGravity, m_oBall.m_vForce, m_oBall.m_fMass, m_oBall.m_fFriction, m_oBall.m_fFrictionMass, 50);
    }
}
