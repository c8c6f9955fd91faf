/*
 * Court rules and geometry shared by players and AI, mostly pure functions over positions, angles
 * and zones, plus lookups on the MatchManager singleton for field size, teams, net lines and match
 * flags. World x runs across the net at x = 0, with the Left team on negative x; court width runs
 * along world z, which the Vector2 helpers carry in y. The angle helpers split a circle into
 * 45-degree octants centred on 0, 45, 90 and so on, so each band spans ±22.5 degrees.
 * checkOutsideOtherside is the only method that changes player state, and it does so by issuing a
 * move order through AIUtils.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameUtils
{
    public static bool ballFallsInsidePitch(float _fBallDistanceToBorder, float _fDistanceToBorderMargin)
    {
        // A land distance equal to the margin still counts as inside; isOutsideOtherside uses a
        // margin of 0.8.
        return _fBallDistanceToBorder <= _fDistanceToBorderMargin;
    }

    public static bool isPositionInsideCourt(Vector2 _vPosition)
    {
        // Field size x is the length across the net and y the width; halving gives bounds
        // symmetric around the origin.
        Vector2 vCourtHalfSize = StateMachineSingleton<MatchManager>.Instance.m_vFieldSize * 0.5f;
        return UnityUtils.isBetween(_vPosition.x, -vCourtHalfSize.x, vCourtHalfSize.x) && UnityUtils.isBetween(_vPosition.y, -vCourtHalfSize.y, vCourtHalfSize.y);
    }

    public static bool isPositionInsideVerticalCourt(float _fZPos, float _fVerticalAdded)
    {
        // Only the width is tested, widened on each side by _fVerticalAdded; a width of 8 with 1
        // added gives the range -5 to 5.
        float fCourtHalfZ = StateMachineSingleton<MatchManager>.Instance.m_vFieldSize.y * 0.5f + _fVerticalAdded;
        return UnityUtils.isBetween(_fZPos, -fCourtHalfZ, fCourtHalfZ);
    }

    public static Vector3 getPositionWithinPlayableZone(Vector3 _vCurrent)
    {
        // y is kept; only the ground-plane coordinates are clamped, to fixed bounds that do not
        // follow m_vFieldSize.
        _vCurrent.x = Mathf.Clamp(_vCurrent.x, -13, 13);
        _vCurrent.z = Mathf.Clamp(_vCurrent.z, -7, 7);

        return _vCurrent;
    }

    public static Vector3 getCenter(eActiveZone _iZone)
    {
        // Any zone other than Left gets the right-half centre.
        return _iZone == eActiveZone.Left ? new Vector3(-4.5f, 0, 0) : new Vector3(4.5f, 0, 0);
    }

    public static Vector3 getOppositeCenter(eActiveZone _iZone)
    {
        return _iZone == eActiveZone.Left ? new Vector3(4.5f, 0, 0) : new Vector3(-4.5f, 0, 0);
    }

    /// <summary>
    /// Bands around 0 and 180 degrees are Mid. The 22.5 to 157.5 band is Far for a Left player
    /// and Short for a Right one, and 202.5 to 337.5 is the reverse; for example, 90 degrees from a
    /// Left player gives Far.
    /// </summary>
    public static eSmashRange getSmashRange(PlayerEntity _oPlayer, float _fAngle)
    {
        // less than
        if (_fAngle < 22.5) //0
        {
            return eSmashRange.Mid;
        }
        else if (_fAngle < 157.5) //1
        {
            return _oPlayer.m_iZone == eActiveZone.Left ? eSmashRange.Far : eSmashRange.Short;
        }
        else if (_fAngle < 202.5) //2
        {
            return eSmashRange.Mid;
        }
        else if (_fAngle < 337.5) //3
        {
            return _oPlayer.m_iZone == eActiveZone.Left ? eSmashRange.Short : eSmashRange.Far;
        }
        else //0 or 4
        {
            return eSmashRange.Mid;
        }
    }

    // move the player's target in the joystick direction (that's because the target has a small delta towards the ball target to make the dive more natural)
    public static Vector3 applyTargetDirection(this Vector3 _vTarget, float _fAngle)
    {
        // Offsets are added per axis, so a diagonal moves 3 on both x and z (about 4.24 units)
        // rather than 3 along the diagonal. Angle 0 adds +z, 90 adds +x, 180 subtracts z and 270
        // subtracts x; 337.5 and above wraps to the 0 band.
        float fDelta = 3.0f;

        // less than
        if (_fAngle < 22.5f) // 0 frente
        {
            _vTarget += new Vector3(0, 0, fDelta);
        }
        else if (_fAngle < 67.5f) // 1 diagonal frente 45
        {
            _vTarget += new Vector3(0, 0, fDelta);
            _vTarget += new Vector3(fDelta, 0, 0);
        }

        else if (_fAngle < 112.5f) // 1 lado 90
        {
            _vTarget += new Vector3(fDelta, 0, 0);
        }
        else if (_fAngle < 157.5f) // 2  diagonal atras 135
        {
            _vTarget -= new Vector3(0, 0, fDelta);
            _vTarget += new Vector3(fDelta, 0, 0);
        }

        else if (_fAngle < 202.5f) // 2 atras 180
        {
            _vTarget -= new Vector3(0, 0, fDelta);
        }
        else if (_fAngle < 247.5f) // 3 diagonal atras -135
        {
            _vTarget -= new Vector3(0, 0, fDelta);
            _vTarget -= new Vector3(fDelta, 0, 0);
        }
        else if (_fAngle < 292.5f) // 3 lado -90
        {
            _vTarget -= new Vector3(fDelta, 0, 0);
        }
        else if (_fAngle < 337.5f) // 4 diagonal frente -45
        {
            _vTarget += new Vector3(0, 0, fDelta);
            _vTarget -= new Vector3(fDelta, 0, 0);
        }
        else// frente
        {
            _vTarget += new Vector3(0, 0, fDelta);
        }
        return _vTarget;
    }

    /// <summary>
    /// Left shifts by +_fAmount on x and any other zone by -_fAmount; with an amount of 2 on Left,
    /// (-3,0,1) becomes (-1,0,1).
    /// </summary>
    public static Vector3 moveBackwards(this Vector3 _vTarget, eActiveZone _iZone, float _fAmount)
    {
        return _iZone == eActiveZone.Left ? _vTarget + new Vector3(_fAmount, 0, 0) : _vTarget + new Vector3(-_fAmount, 0, 0);
    }

    public static float getPositiveDistanceFromNet(Vector3 _v, PlayerEntity _oPlayer)
    {
        // Mirrors x for Right players so one sign convention serves both teams: a point at x = 2
        // gives 2 for a Left player and -2 for a Right one.
        return _oPlayer.m_iZone == eActiveZone.Left ? _v.x : -_v.x;
    }

    public static List<PlayerEntity> getOtherTeam(eActiveZone _iZone)
    {
        return _iZone == eActiveZone.Left ? StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight : StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft;
    }

    public static float getAngleOfOctant(eZoneOctant _iOctant)
    {
        // Inverse of the numbering in getOctantFromStick: octant value 1 gives 0 degrees, 2 gives
        // 45, and so on up to 8, which gives 315.
        return 45f * (int)(_iOctant - 1);
    }

    public static Vector2 getStickDirectionOfOctant(eZoneOctant _iOctant)
    {
        // Center has no direction, so it maps to a zero stick instead of an angle.
        if (_iOctant == eZoneOctant.Center)
        {
            return Vector2.zero;
        }

        float fAngle = getAngleOfOctant(_iOctant);
        return UnityUtils.rotateClockwise(Vector2.up, fAngle);
    }

    public static eZoneOctant getOctantFromStick(Vector2 _vStick)
    {
        // A zero stick is Center, so the angle code never receives an undefined direction.
        if (UnityUtils.isZero(_vStick))
        {
            return eZoneOctant.Center;
        }

        float fAngle = UnityUtils.angleFrom0to360Clockwise(Vector2.up, _vStick);
        // Adding 22.5 before dividing centres each 45-degree band on its octant angle: 30 degrees
        // gives 52.5 / 45 = 1, and 350 gives 372.5 / 45 = 8.
        int iOctant = (int)((fAngle + 22.5f) / 45f);
        // The modulo folds 8 back to 0, so angles just under 360 share octant 1 with angles near
        // 0; the +1 keeps the range at 1 to 8, matching getAngleOfOctant.
        return (eZoneOctant)(iOctant % 8 + 1);
    }

    public static bool isNearOctant(eActiveZone _iPlayerZone, eZoneOctant _iOctant)
    {
        // Near octants are the three on the player's own side; Top, Bottom and Center are neither
        // near nor far.
        if (_iPlayerZone == eActiveZone.Left)
        {
            return _iOctant == eZoneOctant.BottomLeft || _iOctant == eZoneOctant.Left || _iOctant == eZoneOctant.TopLeft;
        }
        else
        {
            return _iOctant == eZoneOctant.BottomRight || _iOctant == eZoneOctant.Right || _iOctant == eZoneOctant.TopRight;
        }
    }

    public static bool isFarOctant(eActiveZone _iPlayerZone, eZoneOctant _iOctant)
    {
        if (_iPlayerZone == eActiveZone.Right)
        {
            return _iOctant == eZoneOctant.BottomLeft || _iOctant == eZoneOctant.Left || _iOctant == eZoneOctant.TopLeft;
        }
        else
        {
            return _iOctant == eZoneOctant.BottomRight || _iOctant == eZoneOctant.Right || _iOctant == eZoneOctant.TopRight;
        }
    }

    public static eActiveZone getOtherZone(this eActiveZone _iZone)
    {
        if (_iZone == eActiveZone.Left)
        {
            return eActiveZone.Right;
        }
        else if (_iZone == eActiveZone.Right)
        {
            return eActiveZone.Left;
        }

        // Any value other than Left or Right is logged and yields Left.
        Debug.LogError("somebody is asking to get the opposite zone (left/right) of an invalid zone");
        return eActiveZone.Left;
    }

    public static PlayerEntity getTeammate(PlayerEntity _oPlayer)
    {
        List<PlayerEntity> aTeam = _oPlayer.m_iZone == eActiveZone.Left ? StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft : StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight;

        // Returns the first list member that is not _oPlayer, so with several teammates only the
        // earliest is found; a team holding only _oPlayer yields null.
        for (int iIndex = 0; iIndex < aTeam.Count; iIndex++)
        {
            if (_oPlayer != aTeam[iIndex])
            {
                return aTeam[iIndex];
            }
        }

        return null;
    }

    public static bool isAnyTeammateAtLess(PlayerEntity _oPlayer, float _fDistance)
    {
        List<PlayerEntity> aTeam = _oPlayer.m_iZone == eActiveZone.Left ? StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft : StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight;

        for (int iIndex = 0; iIndex < aTeam.Count; iIndex++)
        {
            if (_oPlayer == aTeam[iIndex])
            {
                continue;
            }

            // The test is strict, so a teammate exactly _fDistance away does not count.
            if (UnityUtils.distance(_oPlayer.transform.position, aTeam[iIndex].transform.position) < _fDistance)
            {
                return true;
            }
        }

        return false;
    }

    public static eActiveZone getZoneOfPosition(Vector3 _v)
    {
        // x of exactly 0, the net line, counts as Right.
        if (_v.x < 0)
        {
            return eActiveZone.Left;
        }

        return eActiveZone.Right;
    }

    public static bool isInsideCourt(Vector3 _v, float _fAddedMargin = 0)
    {
        Vector2 vCourtHalfSize = StateMachineSingleton<MatchManager>.Instance.m_vFieldSize * 0.5f;
        // Unlike isPositionInsideCourt, this takes a 3D point and tests world z against the
        // field's y; a positive margin grows the box on every side and a negative one shrinks it.
        return UnityUtils.isBetween(_v.x, -vCourtHalfSize.x - _fAddedMargin, vCourtHalfSize.x + _fAddedMargin) && UnityUtils.isBetween(_v.z, -vCourtHalfSize.y - _fAddedMargin, vCourtHalfSize.y + _fAddedMargin);
    }

    private static bool isUnreachableBehindTheNet(PlayerEntity _oPlayer, Vector3 _vBallPos)
    {
        NetData oNet = StateMachineSingleton<MatchManager>.Instance.m_oNet;
        // The ball counts as unreachable only when it is on the other half, within the court and
        // below the net top minus 0.2; a higher ball, or one outside the lines, can still be
        // played.
        if (getZoneOfPosition(_vBallPos) != _oPlayer.m_iZone && isInsideCourt(_vBallPos) && _vBallPos.y < oNet.m_fHeight - 0.2f)
        {
            return true;
        }

        return false;
    }

    public static bool isHitPossible(PlayerEntity _oPlayer)
    {
        // Any one condition blocks the hit: an unreachable ball, a point already ending, or, for
        // the Players team only, a recent hit.
        if (isUnreachableBehindTheNet(_oPlayer, GameBox.m_oBall.transform.position) || StateMachineSingleton<MatchManager>.Instance.m_bEndPoint.getValue() || (_oPlayer.m_iTeam == eTeam.Players && StateMachineSingleton<MatchManager>.Instance.ballHitRecently()))
        {
            return false;
        }

        return true;
    }

    public static Vector3 getZoneVector(Vector3 _vPos, eActiveZone _iZone)
    {
        if (_iZone == eActiveZone.Right)
        {
            // Mirrors across the net so a position authored for the Left side lands on the
            // matching spot on the Right.
            _vPos.x = -_vPos.x;
        }

        return _vPos;
    }

    public static float getDistanceToCourtLimits(Vector2 _vPosition)
    {
        // Negative inside the court and positive outside, so a point 1 unit inside the left lines
        // returns -1.
        float fFactor = isPositionInsideCourt(_vPosition) ? -1 : 1;

        // The half is chosen by x and only that half's line path is measured; x = 0 uses the right
        // lines.
        if (_vPosition.x < 0)
        {
            return fFactor * UnityUtils.distanceToPath(_vPosition, StateMachineSingleton<MatchManager>.Instance.m_oNet.m_avLeftLines);
        }
        else
        {
            return fFactor * UnityUtils.distanceToPath(_vPosition, StateMachineSingleton<MatchManager>.Instance.m_oNet.m_avRightLines);
        }
    }

    public static bool isOutsideOtherside(PlayerEntity _oPlayer, Vector3 _vTarget, float _fLandDistanceToBorder)
    {
        // No out-of-side check runs while a serve is pending, or when the landing point is within
        // 0.8 of the border, which counts as inside.
        if (StateMachineSingleton<MatchManager>.Instance.m_bAboutToServe || ballFallsInsidePitch(_fLandDistanceToBorder, 0.8f))
        {
            return false;
        }

        // True when the target lies across the net from the player; x = 0 is never across.
        return (_oPlayer.m_iZone == eActiveZone.Left && _vTarget.x > 0) || (_oPlayer.m_iZone == eActiveZone.Right && _vTarget.x < 0);
    }

    // returns if it is outside the other side or not
    public static bool checkOutsideOtherside(PlayerEntity _oPlayer, Vector3 _vPoint)
    {
        // A player already heading outside keeps its current order, so the move is issued only
        // once.
        if (_oPlayer.m_bGoingOutside)
        {
            return false;
        }

        if (!isOutsideOtherside(_oPlayer, _vPoint, StateMachineSingleton<MatchManager>.Instance.m_oLastBallTarget.m_fLandDistanceToBorder))
        {
            return false;
        }

        Transform oXTarget = null;

        // The player heads for the net corner on their own side nearest the target: top for
        // positive z, bottom otherwise, including z = 0.
        if (_oPlayer.m_iZone == eActiveZone.Left && _vPoint.x > 0)
        {
            oXTarget = _vPoint.z > 0 ? StateMachineSingleton<MatchManager>.Instance.m_oTopLeftNetCorner : StateMachineSingleton<MatchManager>.Instance.m_oBottomLeftNetCorner;
        }
        else if (_oPlayer.m_iZone == eActiveZone.Right && _vPoint.x < 0)
        {
            oXTarget = _vPoint.z > 0 ? StateMachineSingleton<MatchManager>.Instance.m_oTopRightNetCorner : StateMachineSingleton<MatchManager>.Instance.m_oBottomRightNetCorner;
        }

        if (oXTarget != null)
        {
            float fMoveTargetXDistance = UnityUtils.distanceXZ(_oPlayer.transform.position, oXTarget.position);
            // This is how long the move lasts at the player's move speed; 6 units at speed 3 gives
            // 2.
            float fMoveTargetXTime = fMoveTargetXDistance / _oPlayer.m_oStats.m_fMoveSpeed;

            Vector3 vDirection = (oXTarget.position - _oPlayer.transform.position);
            vDirection.Normalize();

            // The move is set up with TryPass as its follow-up before changeAction starts it; the
            // flag set afterwards makes later calls return false at the first check.
            AIUtils.setStateData(_oPlayer.m_oActions.m_oMove, _oPlayer.m_oActions.m_oTryPass, fMoveTargetXTime, vDirection);
            _oPlayer.changeAction(_oPlayer.m_oActions.m_oMove, false);
            _oPlayer.m_bGoingOutside = true;
            return true;
        }

        return false;
    }

    public static void faceBallToCamera(bool _bRandomUp)
    {
        Transform oBallTransform = GameBox.m_oBall.m_oVisual;

        Vector3 vUp = oBallTransform.up;
        if (_bRandomUp)
        {

            Vector3 vDirection = (Camera.main.transform.position - oBallTransform.position).normalized;

            // Passes the camera's up vector, the ball-to-camera direction and a random angle of 0
            // to 2π radians to rotateAroundAxis to get a new up vector.
            vUp = UnityUtils.rotateAroundAxis(Camera.main.transform.up, vDirection, UnityEngine.Random.value*2*Mathf.PI);

            // These lines (green for the view direction, red for the new up) stay for 5 seconds in
            // the Scene view.
            Debug.DrawLine(oBallTransform.transform.position, oBallTransform.transform.position + vDirection * 5, Color.green, 5);
            Debug.DrawLine(oBallTransform.transform.position, oBallTransform.transform.position + vUp * 5, Color.red, 5);
        }
        
        // Without a random up the ball keeps its current up, so only its facing changes.
        oBallTransform.LookAt(Camera.main.transform, vUp);
    }
}
