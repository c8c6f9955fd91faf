/*
 * Resolves a block at the net. A per-block accuracy in [-1, 1] chooses between the success and
 * fail tuning ranges and where to read inside them, which sets the fly time, the net distance and
 * the lateral spread of the landing point. The point is built in left-side coordinates and
 * converted for Right-zone players. It is then turned into a launch velocity and trajectory and
 * reported to the match and the ball as a hit.
 */
using System;
using UnityEngine;

public class HitBallBlock : PlayerTimedEvent
{
    public Vector2 m_vSuccessNetDistance;
    public Vector2 m_vSuccessErrorZRange;
    public Vector2 m_vSuccessFlyTime;

    public Vector2 m_vFailNetDistance;
    public Vector2 m_vFailErrorZRange;
    public Vector2 m_vFailFlyTime;

    public override void play()
    {
        base.play();

        BallEntity oBall = GameBox.m_oBall;
        BallTarget oBallTarget = m_oPlayer.m_oBallTarget;

        oBall.changeGlobalState("move");

        float fBallSpeedForBlock = StateMachineSingleton<MatchManager>.Instance.m_oBlockSpeedToMultiplier.Evaluate(UnityUtils.toVector2xz(oBall.m_vVelocity).magnitude);
        // Accuracy is a value from the player's block skill range minus the incoming-speed
        // multiplier. For example, skill 0.7 and multiplier 0.2 give 0.5, which reads the success
        // ranges at 0.5.
        float fTargetAccuracy = UnityUtils.range(m_oPlayer.m_oStats.m_vBlockSkillRange.getValue()) - fBallSpeedForBlock;

        fTargetAccuracy = Mathf.Clamp(fTargetAccuracy, -1f, 1f);

        float fBlockFlyTime;
        float fBlockErrorPosZ;
        float fNetDistance;
        // An accuracy of exactly zero falls to the fail branch, where the negated value 0 is used
        // as the parameter.
        if (fTargetAccuracy > 0)
        {
            fBlockFlyTime = UnityUtils.range(m_vSuccessFlyTime, fTargetAccuracy);
            fBlockErrorPosZ = UnityUtils.range(m_vSuccessErrorZRange, fTargetAccuracy);
            fNetDistance = UnityUtils.range(m_vSuccessNetDistance, fTargetAccuracy);
        }
        else
        {
            float fReverseTargetAccuracy = -fTargetAccuracy;
            fBlockFlyTime = UnityUtils.range(m_vFailFlyTime, fReverseTargetAccuracy);
            fBlockErrorPosZ = UnityUtils.range(m_vFailErrorZRange, fReverseTargetAccuracy);
            fNetDistance = UnityUtils.range(m_vFailNetDistance, fReverseTargetAccuracy);
        }

        oBallTarget.m_fFlyTime = fBlockFlyTime;

        // The landing point sits fNetDistance along x, with a z spread symmetric around the
        // centre. For example, an error of 1.5 gives a z in [-1.5, 1.5].
        Vector3 vFinalPosition = Vector3.zero;
        vFinalPosition.x = fNetDistance;
        vFinalPosition.z = UnityEngine.Random.Range(-fBlockErrorPosZ, fBlockErrorPosZ);

        vFinalPosition = GameUtils.getPositionWithinPlayableZone(vFinalPosition);

        // Clamping happens in left-side coordinates, before the point is converted for a player in
        // the Right zone.
        if (m_oPlayer.m_iZone == eActiveZone.Right)
        {
            vFinalPosition = StateMachineSingleton<MatchManager>.Instance.adaptRelativePositionToRight(vFinalPosition);
        }

        oBall.m_vVelocity = ParabolaUtils.getInitialVelocity(oBall.transform.position, vFinalPosition, fBlockFlyTime, oBall.m_fGravity, oBall.m_vForce, oBall.m_fMass, oBall.m_fFriction, oBall.m_fFrictionMass);

        oBallTarget.calculateTrajectory(oBall.transform.position, oBall.m_vVelocity, oBall.m_fGravity, oBall.m_vForce, oBall.m_fFrictionMass);

        oBall.m_iPreviousZone = oBall.m_iZone;
        oBall.m_iPredictedZone = (oBallTarget.m_vGroundHitPosition.x < 0) ? eActiveZone.Left : eActiveZone.Right;


        // Unlike HitBallBase, the shot direction points at the computed ground hit position rather
        // than at the aimed point. The ball is always told that the shot crosses the net.
        m_oPlayer.m_vShotDirection.setValue(UnityUtils.toVector2xz((oBallTarget.m_vGroundHitPosition - m_oPlayer.transform.position).normalized));
        StateMachineSingleton<MatchManager>.Instance.hitBall(m_oPlayer, false, true, false);
        oBall.hit(true, false);

        if (SceneSingleton<SuperBlastManager>.Instance.m_abFlags[(int)eSuperBlastEffect.ExhaustionBalance])
        {
            SceneSingleton<SuperBlastManager>.Instance.getExhaustionElement().exhaustPlayer(m_oPlayer);
        }
    }
}
