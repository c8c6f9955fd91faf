/*
 * Hit variant that aims by flight time: it adds a value from m_vTimeDeviation to the target's fly
 * time and solves the launch velocity that reaches _vTarget in that time.
 */
using UnityEngine;

public class HitBall : HitBallBase
{
    public override Vector3 getVelocity(Vector3 _vTarget)
    {
        float fTargetHitTime = m_oBallTarget.m_fFlyTime + UnityUtils.range(m_vTimeDeviation);
        return ParabolaUtils.getInitialVelocity(m_oBall.transform.position, _vTarget, fTargetHitTime, m_oBall.m_fGravity, m_oBall.m_vForce, m_oBall.m_fMass, m_oBall.m_fFriction, m_oBall.m_fFrictionMass);
    }

    public Vector2 m_vTimeDeviation;
}
