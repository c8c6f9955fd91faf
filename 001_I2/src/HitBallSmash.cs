/*
 * Computes the smash velocity and also decides between a regular and a super smash. A range speed
 * is picked from the stick angle. When the ball is closer to the hitter's shoulder point than a
 * threshold, the shot becomes a super smash: it gets a distance-based bonus, fire, the super-smash
 * events, a longer freeze and the achievement counter. Because HitBallBase.play calls getVelocity
 * once per hit, these side effects happen once per smash.
 */
using UnityEngine;

public class HitBallSmash : HitBallBase
{
    public SetTargetWithStick m_oSetTargetWithStick;

    public FENVERIXVector2 m_vRegularSpeedRangeShort;
    public FENVERIXVector2 m_vRegularSpeedRangeMid;
    public FENVERIXVector2 m_vRegularSpeedRangeFar;

    public FENVERIXVector2 m_vAddedSuperSpeedRange;

    public float m_fFreezeRegularSmashTime = 0.08f;
    public float m_fFreezeSuperSmashTime = 0.12f;

    public FENVERIXFloat m_fTorsoHeight;
    public FENVERIXFloat m_fSuperHitDistance;
    public FENVERIXFloat m_fSuperHitDistanceBallPerfect;

    public Transform m_oSmash;
    public Transform m_oSuperSmash;

    public IncreaseAchievementStat m_oSuperSmashIncrease;

    public override Vector3 getVelocity(Vector3 _vTarget)
    {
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

        Vector3 vPlayerShoulders = m_oOwner.transform.position + Vector3.up * m_fTorsoHeight;
        float fBallDistanceToPlayerShoulders = UnityUtils.distance(vPlayerShoulders, GameBox.m_oBall.transform.position);

        // A ball in the perfect state uses its own threshold distance.
        float fSuperHitDistance = GameBox.m_oBall.hasPerfectState() ? m_fSuperHitDistanceBallPerfect.getValue() : m_fSuperHitDistance.getValue();
        if (fBallDistanceToPlayerShoulders < fSuperHitDistance)
        {
            // The bonus bounds are passed as y then x over distances from 0 to the threshold, the
            // reverse order of HitBallHardServe.
            float fAddedSpeed = UnityUtils.applyPercentageProgressionToRange(0f, fSuperHitDistance, fBallDistanceToPlayerShoulders, m_vAddedSuperSpeedRange.getValue().y, m_vAddedSuperSpeedRange.getValue().x);
            fTargetHitSpeed += fAddedSpeed;
            GameBox.m_oBall.m_bFireEnabled = true;
            FENVERIXUtils.playEvents(m_oSuperSmash);
            // This freeze is separate from the base class freeze, which also runs afterwards when
            // m_fFreezeTime is positive.
            StatesManager.Instance.freezeGame(m_fFreezeSuperSmashTime);
            enableSuperSmashIncrease(true);
        }
        else
        {
            FENVERIXUtils.playEvents(m_oSmash);
            StatesManager.Instance.freezeGame(m_fFreezeRegularSmashTime);
            enableSuperSmashIncrease(false);
        }

        return ParabolaUtils.getInitialVelocity(m_oBall.transform.position, _vTarget, fTargetHitSpeed, m_oBall.m_fGravity, Vector3.zero, m_oBall.m_fMass, m_oBall.m_fFriction, m_oBall.m_fFrictionMass, 50);
    }

    /// <summary>
    /// The achievement counter is optional. With no component assigned, the toggle is skipped.
    /// </summary>
    void enableSuperSmashIncrease(bool _b)
    {
        if (m_oSuperSmashIncrease != null)
        {
            m_oSuperSmashIncrease.enabled = _b;
        }
    }
}
