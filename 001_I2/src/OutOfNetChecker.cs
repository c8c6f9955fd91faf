/*
 * Each frame, checks whether the last hitter's ball passed the net line outside the net's z span,
 * and ends the point with a crossing-space fault if so. It remembers which side of x = 0 the ball
 * was on in the previous frame to detect the crossing. It also separately faults shots whose
 * origin and landing both lie on the opponent's side when the origin is outside the net span.
 */
using UnityEngine;

public class OutOfNetChecker : StateBehavior
{
    /// <summary>
    /// Recomputed every frame: true when the last hitter is not in the Left zone.
    /// </summary>
    bool m_bCheckLeftOrRight;
    /// <summary>
    /// Whether the ball was on the left (x &lt; 0) last frame. It starts false, as if the ball were
    /// on the right.
    /// </summary>
    bool m_bLastLeftOrRight;

    public override void update()
    {
        base.update();


        if (StateMachineSingleton<MatchManager>.Instance.m_oLastPlayer == null)
            return;

        PlayerEntity lastPlayer = StateMachineSingleton<MatchManager>.Instance.m_oLastPlayer;

        eActiveZone team = lastPlayer.m_iZone;

        m_bCheckLeftOrRight = (team != eActiveZone.Left);
        var ballIsOnLeftSide = GameBox.m_oBall.transform.position.x < 0;
        // Matches only a crossing away from the hitter's side: right to left for a non-Left
        // hitter, and left to right for a Left hitter.
        if (m_bCheckLeftOrRight && !m_bLastLeftOrRight && ballIsOnLeftSide || !m_bCheckLeftOrRight && m_bLastLeftOrRight && !ballIsOnLeftSide)
        {
            // Shots from inside the court, and balls not landing in the pitch within the 0.8
            // margin, skip both fault checks, including the one below, but still record the side.
            if (GameUtils.isPositionInsideCourt(UnityUtils.toVector2xz(StateMachineSingleton<MatchManager>.Instance.m_oLastBallTarget.m_vOrigin)))
            {
                m_bLastLeftOrRight = ballIsOnLeftSide;
                return;
            }

            if (!GameUtils.ballFallsInsidePitch(StateMachineSingleton<MatchManager>.Instance.m_oLastBallTarget.m_fLandDistanceToBorder, 0.8f))
            {
                m_bLastLeftOrRight = ballIsOnLeftSide;
                return;
            }

            if (!isZInNetBounds(GameBox.m_oBall.transform.position) && !StateMachineSingleton<MatchManager>.Instance.m_bEndPoint.getValue())
                StateMachineSingleton<MatchManager>.Instance.endPoint((team != eActiveZone.Left), UnityUtils.getTranslation("gameplay/faultCrossingSpace"), eMatchMessageType.SamePlayer, 1);
        }

        bool bOriginIsLeftSide = StateMachineSingleton<MatchManager>.Instance.m_oLastBallTarget.m_vOrigin.x < 0;
        bool bTargetIsLeftSide = StateMachineSingleton<MatchManager>.Instance.m_oLastBallTarget.m_vGroundHitPosition.x < 0;

        // A Left hitter whose shot both starts and lands at x >= 0, or a Right hitter with both at
        // x < 0, is faulted when the shot origin lies outside the net span.
        if (team == eActiveZone.Left && !bOriginIsLeftSide && !bTargetIsLeftSide ||
            team == eActiveZone.Right && bOriginIsLeftSide && bTargetIsLeftSide)
        {
            if (!isZInNetBounds(StateMachineSingleton<MatchManager>.Instance.m_oLastBallTarget.m_vOrigin) && !StateMachineSingleton<MatchManager>.Instance.m_bEndPoint.getValue())
                StateMachineSingleton<MatchManager>.Instance.endPoint((team != eActiveZone.Left), UnityUtils.getTranslation("gameplay/faultCrossingSpace"), eMatchMessageType.SamePlayer, 1);
        }

        m_bLastLeftOrRight = ballIsOnLeftSide;
    }

    /// <summary>
    /// The z value must lie within the net span centred on 0. A depth of 4 gives [-2, 2].
    /// </summary>
    bool isZInNetBounds(Vector3 _vPosition)
    {
        return UnityUtils.isBetween(_vPosition.z, -StateMachineSingleton<MatchManager>.Instance.m_oNet.m_fDepth * .5f, StateMachineSingleton<MatchManager>.Instance.m_oNet.m_fDepth * .5f);
    }
}
