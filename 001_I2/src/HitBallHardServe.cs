/*
 * Computes the hard serve velocity. The stick angle selects a short, mid or far speed range. A
 * bonus from m_vAddedSuperSpeedRange is then added according to the ball's distance from the
 * server's shoulder point. Gravity, mass and friction come from the ball, but the extra force is
 * passed as zero.
 */
using UnityEngine;

public class HitBallHardServe : HitBallBase
{
    public SetTargetWithStick m_oSetTargetWithStick;

    public FENVERIXVector2 m_vRegularSpeedRangeShort;
    public FENVERIXVector2 m_vRegularSpeedRangeMid;
    public FENVERIXVector2 m_vRegularSpeedRangeFar;

    public FENVERIXVector2 m_vAddedSuperSpeedRange;

    public FENVERIXFloat m_fTorsoHeight;
    public FENVERIXFloat m_fAirHitRange;

    public override Vector3 getVelocity(Vector3 _vTarget)
    {
        // If the range matches none of the three cases, the speed stays 0 before any bonus.
        eSmashRange range = GameUtils.getSmashRange(m_oPlayer, m_oSetTargetWithStick.m_fAngle);
        float fTargetHitSpeed = 0f;
        switch (range)
        {
            case eSmashRange.Short:
                fTargetHitSpeed = UnityUtils.range(m_vRegularSpeedRangeShort.getValue());
                break;
            case eSmashRange.Mid:
                fTargetHitSpeed = UnityUtils.range(m_vRegularSpeedRangeMid.getValue());
                break;
            case eSmashRange.Far:
                fTargetHitSpeed = UnityUtils.range(m_vRegularSpeedRangeFar.getValue());
                break;
        }

        // The shoulder point is the owner's position raised by m_fTorsoHeight.
        Vector3 vPlayerShoulders = m_oOwner.transform.position + Vector3.up * m_fTorsoHeight;
        float fBallDistanceToPlayerShoulders = UnityUtils.distance(vPlayerShoulders, GameBox.m_oBall.transform.position);
        float fAddedSpeed = UnityUtils.applyPercentageProgressionToRange(m_fAirHitRange.getValue(), 0, fBallDistanceToPlayerShoulders, m_vAddedSuperSpeedRange.getValue().x, m_vAddedSuperSpeedRange.getValue().y);

        // Only a positive bonus is added. A zero or negative result leaves the range speed
        // unchanged.
        if (fAddedSpeed > 0)
            fTargetHitSpeed += fAddedSpeed;

        return ParabolaUtils.getInitialVelocity(m_oBall.transform.position, _vTarget, fTargetHitSpeed, m_oBall.m_fGravity, Vector3.zero, m_oBall.m_fMass, m_oBall.m_fFriction, m_oBall.m_fFrictionMass, 50);
    }
}
