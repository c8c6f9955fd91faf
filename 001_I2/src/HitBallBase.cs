/*
 * Shared hit logic for player shots: play takes the ball and the player's BallTarget, shifts the
 * aimed point and fly time by error ranges scaled from the incoming ball's horizontal speed, then
 * asks the virtual getVelocity for a launch velocity. Subclasses only supply getVelocity. The base
 * then rebuilds the trajectory, predicts the landing side, records the shot direction, and
 * notifies the match and the ball, followed by the optional freeze and exhaustion effects.
 * getVelocity reads m_oBall and m_oBallTarget, so those fields are valid only after play has
 * assigned them.
 */
using System;
using UnityEngine;

public class HitBallBase : PlayerTimedEvent
{
    protected BallEntity m_oBall;
    protected BallTarget m_oBallTarget;

    public Vector2 m_vPositionErrorRange;

    public Vector2 m_vFlyTimeErrorRange;

    public Vector2 m_vOutsideOthersideFlyTimeRange;

    public float m_fRadiusDeviation;

    public float m_fFreezeTime;

    /// <summary>
    /// The base version returns a zero velocity. Subclasses override it, and play calls it once per
    /// hit, after the target and fly time are final.
    /// </summary>
    public virtual Vector3 getVelocity(Vector3 _vTarget)
    {
        return Vector3.zero;
    }

    public override void play()
    {
        base.play();

        m_oBall = GameBox.m_oBall;
        m_oBallTarget = m_oPlayer.m_oBallTarget;

        m_oBall.changeGlobalState("move");

        // The shot stays on the hitter's side when the target's x sign and the ball's current zone
        // agree. For example, target x = -2 with the ball in the Left zone gives false. An x of
        // exactly 0 counts as the Right side.
        bool bCrossesNet = true;
        if (m_oBallTarget.transform.position.x < 0 && m_oBall.m_iZone == eActiveZone.Left ||
            m_oBallTarget.transform.position.x >= 0 && m_oBall.m_iZone == eActiveZone.Right)
        {
            bCrossesNet = false;
        }

        Vector3 vTarget;
        // The incoming ball's horizontal speed, mapped through m_oSpeedToMultiplier, scales both
        // the position error here and the fly time error below.
        float fSpeed = StateMachineSingleton<MatchManager>.Instance.m_oSpeedToMultiplier.Evaluate(UnityUtils.toVector2xz(m_oBall.m_vVelocity).magnitude);
        vTarget = m_oBallTarget.calculatePosition(StateMachineSingleton<MatchManager>.Instance.m_vSpeedErrorRange * fSpeed);

        m_oBallTarget.m_fFlyTime += UnityUtils.range(m_vFlyTimeErrorRange) * fSpeed;

        // Adds a uniform offset inside a ground-plane disc of radius m_fRadiusDeviation. A zero or
        // negative radius skips it.
        if (m_fRadiusDeviation > 0f)
            vTarget += UnityUtils.toVector3xz(UnityEngine.Random.insideUnitCircle * m_fRadiusDeviation);

        vTarget = GameUtils.getPositionWithinPlayableZone(vTarget);

        // Half the field size gives the rectangle's corners in xz. For a 20 by 10 field they are
        // (-10, 5) and (10, -5).
        Vector2 vHalfFieldSize = StateMachineSingleton<MatchManager>.Instance.m_vFieldSize * 0.5f;
        float fDistanceFromCorners = UnityUtils.distanceFromPointToRectangle(UnityUtils.toVector2xz(vTarget), new Vector2(-vHalfFieldSize.x, vHalfFieldSize.y), new Vector2(vHalfFieldSize.x, -vHalfFieldSize.y));
        if (GameUtils.isOutsideOtherside(m_oPlayer, vTarget, fDistanceFromCorners))
        {
            m_oBallTarget.m_fFlyTime += UnityUtils.range(m_vOutsideOthersideFlyTimeRange);
        }

        GameBox.m_oCurrentTarget.position = vTarget;

        // The velocity must be computed after the target and fly time adjustments above, because
        // the subclass getVelocity reads both. The direction is then derived from it.
        m_oBall.m_vVelocity = getVelocity(vTarget);
        m_oBall.m_vDirection = m_oBall.m_vVelocity.normalized;

        // Rebuilds the target's trajectory from the new velocity. The predicted zone below reads
        // m_vGroundHitPosition, so it must come after this call.
        m_oBallTarget.calculateTrajectory(m_oBall.transform.position, m_oBall.m_vVelocity, m_oBall.m_fGravity, m_oBall.m_vForce, m_oBall.m_fFrictionMass);

        m_oBall.m_iPreviousZone = m_oBall.m_iZone;
        m_oBall.m_iPredictedZone = (m_oBallTarget.m_vGroundHitPosition.x < 0) ? eActiveZone.Left : eActiveZone.Right;        

        m_oPlayer.m_vShotDirection.setValue(UnityUtils.toVector2xz((vTarget - m_oPlayer.transform.position).normalized));

        StateMachineSingleton<MatchManager>.Instance.hitBall(m_oPlayer, false, false, false);
        m_oBall.hit(bCrossesNet, false);

        if (m_fFreezeTime > 0)
            StatesManager.Instance.freezeGame(m_fFreezeTime, 0f);

        if (SceneSingleton<SuperBlastManager>.Instance.m_abFlags[(int)eSuperBlastEffect.ExhaustionBalance])
        {
            SceneSingleton<SuperBlastManager>.Instance.getExhaustionElement().exhaustPlayer(m_oPlayer);
        }
    }
}
