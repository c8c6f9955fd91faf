/*
 * Static helpers for the AI side of a rally: they choose which teammate plays the ball, assign
 * formation slots, pick the shot type and pick a target octant on the other court.
 * prepareValidPlayers fills the shared m_aoValid list, and receivingTeamNextMove,
 * prepareTeamForNetHit and getValidPlayers then read it, so it must run first. A move is issued in
 * one of two ways. Under the Icy super blast it goes through SuperBlastManager. Otherwise
 * setStateData arms a timed move state that chains into a wait state that never ends. Several
 * helpers read match state from the MatchManager singleton.
 */
using UnityEngine;
using System.Collections.Generic;

public static class AIUtils {

	/// <summary>
	/// The state must carry a TransitionTimed component, and the time is written before activate()
	/// is called.
	/// </summary>
	public static void setStateTime(this MachineState _oState, float _fTime) {
		TransitionTimed oTimed = _oState.GetComponent<TransitionTimed>();
		oTimed.m_fTime = _fTime;
		oTimed.activate();
	}
	/// <summary>
	/// A null target keeps the state's existing next state. If the state has a
	/// MoveTransformWithVector2, it gets the direction's XZ as its movement amount. Callers pair a
	/// move state aimed at wait with a wait state of infinite time, so the player moves for the
	/// given duration and then holds.
	/// </summary>
	public static void setStateData(this MachineState _oState, MachineState _oTarget, float _fTime, Vector3 _vDirection) {
		TransitionTimed oTimed = _oState.GetComponent<TransitionTimed>();
		if (_oTarget != null) {
			oTimed.m_oTargetState = _oTarget;
		}
		oTimed.m_fTime = _fTime;
		oTimed.activate();
		MoveTransformWithVector2 oMove = _oState.GetComponent<MoveTransformWithVector2>();
		if (oMove != null) {
			oMove.m_vAmount.setValue(_vDirection.toVector2xz());
		}
	}

	/**
	 * When a player hits the ball in air and it's not safe, he must reach it 
	 */
	public static void playerAirHitBall(PlayerEntity _oPlayer) {
		// The steps are rebuilt on every call, and the sequence stays Wait unless a case below
		// changes it.
		_oPlayer.m_aoSteps.Clear();
		_oPlayer.m_iSequence = eAISequence.Wait;
		PlayerStats oStats = _oPlayer.m_oStats;
		// The reach point is the player's position raised by the air height. If the ball is
		// already within air hit range of it, the hit happens now with no delay.
		if (GameBox.m_oBall.transform.position.distance(_oPlayer.transform.position + oStats.m_fAirHeight * Vector3.up) < oStats.m_fAirHitRange) {
			_oPlayer.m_iSequence = eAISequence.Hit;
			_oPlayer.m_aoSteps.Add(new AIStep(eAIStep.Hit, 0.0f, _oPlayer.transform.position));
		} else {
			MoveEntityInAir oInAir = GameBox.m_oBall.GetComponentInChildren<MoveEntityInAir>();
			float fTimeToHit = oInAir.collideAt(_oPlayer, oStats.m_fAirHitRange, oStats.m_fAirHeight * Vector3.up);
			// A contact predicted less than 2 seconds away becomes a delayed hit at the ball
			// target's perfect hit position; a later one just waits. For example, 1.2 s gives a
			// WaitAndHit step with time 1.2.
			if (fTimeToHit < 2.0f) {
				_oPlayer.m_iSequence = eAISequence.WaitAndHit;
				_oPlayer.m_aoSteps.Add(new AIStep(eAIStep.Hit, fTimeToHit, _oPlayer.m_oBallTarget.m_vPerfectHitPosition));
			} else {
				_oPlayer.m_iSequence = eAISequence.Wait;
				_oPlayer.m_aoSteps.Add(new AIStep(eAIStep.Wait, 0.0f, Vector3.zero));
			}
		}
	}

	/// <summary>
	/// Shared scratch list. Indexes that getBestPlayerToGetTo returns for it point into this list,
	/// not into the team list.
	/// </summary>
	private static List<PlayerEntity> m_aoValid = new List<PlayerEntity>(5);

	/**
	 * Time in seconds to reach a point
	 */
	public static float toReachPoint(this PlayerEntity _oEntity, Vector3 _vTarget) {
		// Only horizontal XZ distance counts, divided by move speed: 6 units at speed 3 takes 2
		// seconds.
		float fDistance = _oEntity.transform.position.distanceXZ(_vTarget);
		return fDistance/_oEntity.m_oStats.m_fMoveSpeed;
	}
	/**
	 * Time in seconds to reach a point starting from an origin
	 */
	public static float toReachPoint(this PlayerEntity _oEntity, Vector3 _vOrigin, Vector3 _vTarget) {
		float fDistance = _vOrigin.distanceXZ(_vTarget);
		return fDistance/_oEntity.m_oStats.m_fMoveSpeed;
	}
	/// <summary>
	/// Puts every team member under its states parent: the given player into the takeout state, all
	/// others into the playing state.
	/// </summary>
	public static void prepareTeamForTakeOut(PlayerEntity _oTakeout, List<PlayerEntity> _aoTeam) {
		for (int i=0;i<_aoTeam.Count;i++) {
			if (_aoTeam[i] == _oTakeout) {
				_aoTeam[i].changeState(_aoTeam[i].m_oStatesParent, _aoTeam[i].m_oStateTakeout, false);
			} else {
				_aoTeam[i].changeState(_aoTeam[i].m_oStatesParent, _aoTeam[i].m_oStatePlaying, false);
			}			
		}
	}
	/// <summary>
	/// Returns the count from the most recent prepareValidPlayers call.
	/// </summary>
	public static int getValidPlayers() {
		return m_aoValid.Count;
	}
	/// <summary>
	/// Takes everyone except the previous player, humans included, and chooses whoever reaches the
	/// last ball target's dive position soonest. It marks that player active and, for an AI, starts
	/// its hit, pass or alt. Returns null if no one was chosen. A negative reaction time makes the
	/// player use its own.
	/// </summary>
	public static PlayerEntity receivingTeamNextMove(PlayerEntity _oPreviousPlayer, List<PlayerEntity> _aoTeam, int _iMove, float _fReactionTime = -1) {
		prepareValidPlayers(_oPreviousPlayer, _aoTeam, true);
		Vector3 vDestiny = StateMachineSingleton<MatchManager>.Instance.m_oLastBallTarget.m_vDiveHitPosition;
		float fBestTime = float.PositiveInfinity;
		int iPlayer = -1;
		getBestPlayerToGetTo(vDestiny, m_aoValid, ref fBestTime, ref iPlayer);
		for (int i=0;i<_aoTeam.Count;i++) {
			// Maps the chosen valid-list entry back to its team index for setActiveMark. The flag
			// tells whether the chosen player is in a different zone from the previous one.
			if (iPlayer != -1 && m_aoValid[iPlayer] == _aoTeam[i]) {
				StateMachineSingleton<MatchManager>.Instance.setActiveMark(_aoTeam, i, m_aoValid[iPlayer].m_iZone != _oPreviousPlayer.m_iZone);
				if (_aoTeam[i].m_iTeam == eTeam.AIs) {
					performHitPassAlt(_aoTeam[i], _iMove, _fReactionTime);
				}
			}
		}
		if (iPlayer != -1) {
			return m_aoValid[iPlayer];
		} else {
			return null;
		}
	}
	public static PlayerEntity prepareTeamForNetHit(PlayerEntity _oLastHit, List<PlayerEntity> _aoTeam) {
		prepareValidPlayers(_oLastHit, _aoTeam, true);
		// Vector3.left shifts the spot 1.5 units toward negative x, and the right-zone team gets x
		// mirrored. A net hit at x 0 gives -1.5 for the left team and 1.5 for the right.
		Vector3 vDestiny = StateMachineSingleton<MatchManager>.Instance.m_oLastBallTarget.m_vNetHitPosition + 1.5f*Vector3.left;
		if (_aoTeam[0].m_iZone == eActiveZone.Right) {
			vDestiny.x = -vDestiny.x;
		}
		float fBestTime = float.PositiveInfinity;
		int iPlayer = -1;
		PlayerEntity oPlayer = getBestPlayerToGetTo(vDestiny, m_aoValid, ref fBestTime, ref iPlayer);
		if (oPlayer.m_iTeam == eTeam.AIs) {
			if (SceneSingleton<SuperBlastManager>.Instance.m_abFlags[(int)eSuperBlast.Icy]) {
				SceneSingleton<SuperBlastManager>.Instance.toIcyMoveNoBall(oPlayer, oPlayer.getReactionTime(0), vDestiny);
			} else {
				float fDistance = oPlayer.transform.position.distanceXZ(vDestiny);
				// The move lasts for the straight-line travel time plus the time until the player
				// is ready.
				float fTime = fDistance/oPlayer.m_oStats.m_fMoveSpeed + oPlayer.getTimeUntilReady();
				Vector3 vNormal = (vDestiny - oPlayer.transform.position).normalized;
				oPlayer.m_oActions.m_oMove.setStateData(oPlayer.m_oActions.m_oWait, fTime, vNormal);
				// The wait state never times out, so the player holds at the destination once the
				// move ends.
				oPlayer.m_oActions.m_oWait.setStateData(null, float.PositiveInfinity, Vector3.zero);
				oPlayer.changeActionWithReaction(oPlayer.m_oActions.m_oMove, oPlayer.getReactionTime(0));
			}
		}
		if (oPlayer.m_iZone == eActiveZone.Left) {
			StateMachineSingleton<MatchManager>.Instance.m_oWaitingHitNet.m_oLeft = oPlayer;
		} else {
			StateMachineSingleton<MatchManager>.Instance.m_oWaitingHitNet.m_oRight = oPlayer;
		}
		return oPlayer;
	}
	public static void moveTeamToPreferredPositions(PlayerEntity _oUsed, List<PlayerEntity> _aoTeam, bool _bAttackOrDefense, float _fReactionTime = -1) {
		// One slot per team member, based on the children of the layout parent, so the layout's
		// child count must not exceed the team size.
		Vector3[] avTarget = new Vector3[_aoTeam.Count];
		GameObject oPosition = (_bAttackOrDefense)? StateMachineSingleton<MatchManager>.Instance.m_oAttack2Pos : StateMachineSingleton<MatchManager>.Instance.getDefendingPosition(_aoTeam[0]);
		Transform oParent = oPosition.transform;
		for (int i=0;i<oParent.childCount;i++) {
			// Each slot gets random XZ jitter: the wrong radius with the error probability of the
			// team member at the same index, the right radius otherwise.
			Vector2 vError = (Random.value < _aoTeam[i].m_oStats.m_fAIPositionErrorProbability.getValue())?
				Random.insideUnitCircle * _aoTeam[i].m_oStats.m_fAIPositionWrongRadius.getValue() : Random.insideUnitCircle * _aoTeam[i].m_oStats.m_fAIPositionRightRadius.getValue();
			avTarget[i] = oParent.GetChild(i).position + vError.toVector3xz();
		}
		// The right-zone team gets its slots mirrored through the origin in both x and z.
		if (_aoTeam[0].m_iZone == eActiveZone.Right) {
			for (int i=0;i<avTarget.Length;i++) {
				avTarget[i].x = -avTarget[i].x;
				avTarget[i].z = -avTarget[i].z;
			}
		}
		// The player just used is given first claim on the slot nearest to them, so no one else
		// takes it.
		int iRecently = -1;
		if (_oUsed != null) {
			iRecently = getNearestPosition(_oUsed.transform.position, avTarget);
		}
		// Holds up to five reserved slot indexes; -1 marks a free entry.
		int[] aiUsed = {iRecently,-1,-1,-1,-1};
		for (int i=0;i<_aoTeam.Count;i++) {
			if (_aoTeam[i] != _oUsed) {
				// Each other player takes the nearest slot not yet reserved, which is then written
				// into the first free entry.
				int iPlayer = getNearestPosition(_aoTeam[i].transform.position, avTarget, aiUsed);
				for (int j=0;j<aiUsed.Length;j++) {
					if (aiUsed[j] == -1) {
						aiUsed[j] = iPlayer;
						break;
					}
				}
				if (_aoTeam[i].m_iTeam == eTeam.AIs) {
					// When defending with any layout except the front-0 one, an AI picks blocker
					// or blocker support instead of walking to a slot.
					if (!_bAttackOrDefense && oPosition != StateMachineSingleton<MatchManager>.Instance.m_oDefend2PosFront0) {
						// The teammate is index 1 for player 0 and index 0 otherwise, so this
						// expects a team of two.
						PlayerEntity oOtherPlayer = (i == 0)? _aoTeam[1] : _aoTeam[0];
						// With a human teammate, the AI supports if that teammate is within 2.5
						// units of x 0 and blocks otherwise. With an AI teammate, it blocks when
						// its own slot is within 5 units of x 0.
						if (oOtherPlayer.m_iTeam == eTeam.Players) {
							if ( Mathf.Abs(oOtherPlayer.transform.position.x) < 2.5f) {
								_aoTeam[i].changeActionWithReaction(_aoTeam[i].m_oActions.m_oAIBlockerSupport, _fReactionTime);
							} else {
								_aoTeam[i].changeActionWithReaction(_aoTeam[i].m_oActions.m_oAIBlocker, _fReactionTime);
							}
						} else {
							if (Mathf.Abs(avTarget[iPlayer].x) < 5.0f) {
								_aoTeam[i].changeActionWithReaction(_aoTeam[i].m_oActions.m_oAIBlocker, _fReactionTime);
							} else {
								_aoTeam[i].changeActionWithReaction(_aoTeam[i].m_oActions.m_oAIBlockerSupport, _fReactionTime);
							}
						}
					} else {
						float fReactionTime = (_fReactionTime < 0)? _aoTeam[i].getReactionTime(0) : _fReactionTime;
						if (SceneSingleton<SuperBlastManager>.Instance.m_abFlags[(int)eSuperBlast.Icy]) {
							SceneSingleton<SuperBlastManager>.Instance.toIcyMoveNoBall(_aoTeam[i], fReactionTime, avTarget[iPlayer]);
						} else {
							float fDistance = _aoTeam[i].transform.position.distanceXZ(avTarget[iPlayer]);
							// A player already within 0.2 units of the slot gets no move.
							if (fDistance > 0.2f) {
								float fTime = fDistance/_aoTeam[i].m_oStats.m_fMoveSpeed;
								Vector3 vNormal = (avTarget[iPlayer] - _aoTeam[i].transform.position).normalized;
								_aoTeam[i].m_oActions.m_oMove.setStateData(_aoTeam[i].m_oActions.m_oWait, fTime, vNormal);
								_aoTeam[i].m_oActions.m_oWait.setStateData(null, float.PositiveInfinity, Vector3.zero);
								_aoTeam[i].changeActionWithReaction(_aoTeam[i].m_oActions.m_oMove, fReactionTime);
							}
						}
					}
				}
			}
		}
	}
	public static void performHitPassAlt(PlayerEntity _oPlayer, int _iMove, float _fReactionTime = -1) {
		float fEarlyHitAt = _oPlayer.m_oStats.m_fAIEarlyHitAt1;
		// The early-hit chance decides shot or alt over pass. It is 0 when the ball lands outside
		// this player's zone, m_fAIEarlyHitAt2 on the second-to-last allowed touch, and 1 from the
		// last allowed touch on. With three hits per zone, move 1 uses At2 and move 2 forces a
		// shot or alt.
		if (_oPlayer.m_iZone != GameUtils.getZoneOfPosition(StateMachineSingleton<MatchManager>.Instance.m_oLastBallTarget.m_vDiveHitPosition)) {
			fEarlyHitAt = 0;
		} else if (_iMove == StateMachineSingleton<MatchManager>.Instance.m_iMaxHitsPerZone - 2) {
			fEarlyHitAt = _oPlayer.m_oStats.m_fAIEarlyHitAt2;
		} else if (_iMove >= StateMachineSingleton<MatchManager>.Instance.m_iMaxHitsPerZone - 1) {
			fEarlyHitAt = 1;
		}
		float fReactionTime = (_fReactionTime < 0)? _oPlayer.getReactionTime(0) : _fReactionTime;
		// The hit type is stored on the player, where tryHitImmediately reads it. Under Icy, every
		// branch becomes an icy move toward the last ball target.
		if (Random.value < fEarlyHitAt) {
			if (Random.value < _oPlayer.m_oStats.m_fAIShotAlt) {
				_oPlayer.m_iHitType = eHitType.Alt;
				if (SceneSingleton<SuperBlastManager>.Instance.m_abFlags[(int)eSuperBlast.Icy]) {
					SceneSingleton<SuperBlastManager>.Instance.toIcyMoveBall(_oPlayer, fReactionTime, StateMachineSingleton<MatchManager>.Instance.m_oLastBallTarget);
				} else {
					_oPlayer.changeActionWithReaction(_oPlayer.m_oActions.m_oTryAlt, fReactionTime);
				}
			} else {
				_oPlayer.m_iHitType = eHitType.Shot;
				if (SceneSingleton<SuperBlastManager>.Instance.m_abFlags[(int)eSuperBlast.Icy]) {
					SceneSingleton<SuperBlastManager>.Instance.toIcyMoveBall(_oPlayer, fReactionTime, StateMachineSingleton<MatchManager>.Instance.m_oLastBallTarget);
				} else {
					_oPlayer.changeActionWithReaction(_oPlayer.m_oActions.m_oTryHit, fReactionTime);
				}
			}
		} else {
			_oPlayer.m_iHitType = eHitType.Pass;
			if (SceneSingleton<SuperBlastManager>.Instance.m_abFlags[(int)eSuperBlast.Icy]) {
				SceneSingleton<SuperBlastManager>.Instance.toIcyMoveBall(_oPlayer, fReactionTime, StateMachineSingleton<MatchManager>.Instance.m_oLastBallTarget);
			} else {
				_oPlayer.changeActionWithReaction(_oPlayer.m_oActions.m_oTryPass, fReactionTime);
			}
		}
	}

	public static void prepareValidPlayers(PlayerEntity _oPrevious, List<PlayerEntity> _aoAll, bool _bAcceptHumans) {
		// The previous player is skipped unless the last touch came from a block. Humans are kept
		// only when _bAcceptHumans is true.
		m_aoValid.Clear();
		for (int i=0;i<_aoAll.Count;i++) {
			if (_aoAll[i] == _oPrevious && !StateMachineSingleton<MatchManager>.Instance.m_bComesFromBlock) {
				continue;
			} 
			if (_bAcceptHumans || _aoAll[i].m_iTeam == eTeam.AIs) {
				m_aoValid.Add(_aoAll[i]);
			}
		}
	}
	/// <summary>
	/// The ref values hold a running best: only a time strictly below the incoming _fBestTime
	/// replaces it. Callers therefore start from infinity and -1, and a tie keeps the earlier
	/// player.
	/// </summary>
	public static PlayerEntity getBestPlayerToGetTo(Vector3 _vDestiny, List<PlayerEntity> _aoPlayers, ref float _fBestTime, ref int _iPlayer) {
		for (int i=0;i<_aoPlayers.Count;i++) {
			float fTime = 0;
			// A player who is not ready is timed from the ready position plus the time until
			// ready. A ready player 4 units away at speed 4 takes 1 s. One needing 0.5 s to get
			// ready and then 2 units also takes 1 s, so the first listed wins.
			if (!_aoPlayers[i].isReady()) {
				fTime = _aoPlayers[i].toReachPoint(_aoPlayers[i].m_vReadyPosition, _vDestiny);
				fTime += _aoPlayers[i].getTimeUntilReady();
			} else {
				fTime = _aoPlayers[i].toReachPoint(_vDestiny);
			}
			if (fTime < _fBestTime) {
				_fBestTime = fTime;
				_iPlayer = i;
			}
		}
		return _aoPlayers[_iPlayer];
	}
	/// <summary>
	/// Squared XZ distance gives the same ordering without a square root. Indexes in _aiUsed are
	/// skipped, and -1 entries never match. Returns -1 if every position is skipped.
	/// </summary>
	public static int getNearestPosition(Vector3 _vOrigin, Vector3[] _avPositions, params int[] _aiUsed) {
		float fBestDistance = float.PositiveInfinity;
		int iBestPosition = -1;
		for (int i=0;i<_avPositions.Length;i++) {
			bool bAddThis = true;
			for (int j=0;j<_aiUsed.Length;j++) {
				if (i == _aiUsed[j]) {
					bAddThis = false;
					break;
				}
			}
			if (bAddThis) {
				float fdistance = _vOrigin.sqrDistanceXZ(_avPositions[i]);
				if (fdistance < fBestDistance) {
					fBestDistance = fdistance;
					iBestPosition = i;
				}
			}
		}
		return iBestPosition;
	}
	/// <summary>
	/// Minimum opponent arrival times. Index 0 is the zone centre, and indexes 1 to 8 are points at
	/// 0, 45 and so on up to 315 degrees from it. Each index is cast straight to eZoneOctant.
	/// </summary>
	private static float[] m_afMinTimeToPositions = new float[9];
	public static eZoneOctant getBestOctant(List<PlayerEntity> _aoOpponents, bool _bNotNear, bool _bNotFar) {
		eActiveZone iZone = _aoOpponents[0].m_iZone;
		Vector3 vCenter = GameUtils.getCenter(iZone);
		Vector3 vTarget = vCenter;
		// Each entry keeps the faster of the first two opponents, so the list needs at least two.
		m_afMinTimeToPositions[0] = Mathf.Min(_aoOpponents[0].toReachPoint(vTarget), _aoOpponents[1].toReachPoint(vTarget));
		float fAngle = 0;
		for (int i=1;i<9;i++) {
			vTarget = vCenter;
			vTarget = GameUtils.applyTargetDirection(vTarget, fAngle);
			m_afMinTimeToPositions[i] = Mathf.Min(_aoOpponents[0].toReachPoint(vTarget), _aoOpponents[1].toReachPoint(vTarget));
			fAngle += 45;
		}
		eActiveZone iOtherZone = GameUtils.getOtherZone(iZone);
		float fMaxValue = float.PositiveInfinity;
		// The value just picked is passed back as the bound for the next getBiggestInArray call.
		// The first pick that is not a rejected near or far octant is returned.
		while (true) {
			int iSelection = UnityUtils.getBiggestInArray(m_afMinTimeToPositions, fMaxValue);
			fMaxValue = m_afMinTimeToPositions[iSelection];
			if (_bNotNear && GameUtils.isNearOctant(iOtherZone, (eZoneOctant)iSelection)) {
				continue;
			} else if (_bNotFar && GameUtils.isFarOctant(iOtherZone, (eZoneOctant)iSelection)) {
				continue;
			} else {
				return (eZoneOctant)iSelection;
			}
		}
	}
	public static eZoneOctant getRandomOctant(List<PlayerEntity> _aoOpponents, bool _bNotNear, bool _bNotFar) {
		eActiveZone iZone;
		// With no opponents, the zone defaults to Left.
		if (_aoOpponents.Count == 0) {
			iZone = eActiveZone.Left;
		} else {
			iZone = _aoOpponents[0].m_iZone;
		}
		eActiveZone iOtherZone = GameUtils.getOtherZone(iZone);
		int iSelection = 0;
		// About one time in five, Center is returned at once and the filters are skipped.
		// Otherwise octants 0 to 8 are drawn, since the int Range upper bound is exclusive, until
		// one passes the filters.
		if (Random.value > 0.2f) {
			while (true) {
				iSelection = Random.Range(0, 9);
				if (_bNotNear && GameUtils.isNearOctant(iOtherZone, (eZoneOctant)iSelection)) {
					continue;
				} else if (_bNotFar && GameUtils.isFarOctant(iOtherZone, (eZoneOctant)iSelection)) {
					continue;
				} else {
					return (eZoneOctant)iSelection;
				}
			}
		} else {
			return eZoneOctant.Center;
		}
	}

	public static void deactivateBlockingAIs(List<PlayerEntity> _aoPlayers) {
		for (int i=0;i<_aoPlayers.Count;i++) {
			_aoPlayers[i].changeAIState(_aoPlayers[i].m_oAIStateIdle);
		}
	}
	/**
	 * We check which other player might smash, the other to block
	 */
	public static PlayerEntity getPossibleSmasher(PlayerEntity _oPlayer) {
		// If the player shares the active player's zone, this returns the first member of the team
		// getOtherTeam gives who is not the last player. Otherwise, or if none qualifies, it
		// returns the active player.
		if (_oPlayer.m_iZone == StateMachineSingleton<MatchManager>.Instance.m_oActivePlayer.m_iZone) {
			List<PlayerEntity> aoTeam = GameUtils.getOtherTeam(_oPlayer.m_iZone);
			for (int i=0;i<aoTeam.Count;i++) {
				if (aoTeam[i] != StateMachineSingleton<MatchManager>.Instance.m_oLastPlayer) {
					return aoTeam[i];
				}
			}
		}
		return StateMachineSingleton<MatchManager>.Instance.m_oActivePlayer;
	}
	public static void tryHitImmediately(PlayerEntity _oPlayer) {
		// Starts the try action through changeAction without a reaction delay. SpecialShot and
		// QuickPass do nothing.
		if (_oPlayer.m_iHitType == eHitType.Pass) {
			_oPlayer.changeAction(_oPlayer.m_oActions.m_oTryPass, false);
		} else if (_oPlayer.m_iHitType == eHitType.Shot) {
			_oPlayer.changeAction(_oPlayer.m_oActions.m_oTryHit, false);
		} else if (_oPlayer.m_iHitType == eHitType.Alt) {
			_oPlayer.changeAction(_oPlayer.m_oActions.m_oTryAlt, false);
		}
	}
}
