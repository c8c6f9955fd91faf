/*
 * While the ball is on its team's side, this checks at a fixed interval whether another teammate
 * could reach the dive position sooner than the active one, and if so hands the play over with
 * zero reaction time. Start caches the team list, activate sets whether the team mixes humans and
 * AIs, and prepare, called after activate, arms the check.
 */
using System.Collections.Generic;
		using UnityEngine;
		
public class RecheckActive : StateBehavior {
	public float m_fRecheckPeriod = 0.3f;
	public eActiveZone m_iTeam;
	List<PlayerEntity> m_aoTeam;
	bool m_bValidTeam;
	bool m_bCheck;
	float m_fTimer;
	int m_iZoneHits;
	PlayerEntity m_oTouched;
	PlayerEntity m_oActive;

	protected override void Start() {
		m_aoTeam = (m_iTeam == eActiveZone.Left)? StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft : StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight;
	}
	public override void activate() {
		base.activate();
		m_bValidTeam = (m_aoTeam[0].m_iTeam != m_aoTeam[1].m_iTeam);
	}
	public void prepare(bool _bCheck, int _iZoneHits, PlayerEntity _oTouched, PlayerEntity _oActive) {
		// Checking runs only for a mixed team whose active player is human.
		m_bCheck = _bCheck && m_bValidTeam && _oActive.m_iTeam == eTeam.Players;
		m_fTimer = 0.0f;
		m_iZoneHits = _iZoneHits;
		m_oTouched = _oTouched;
		m_oActive = _oActive;
	}
	public override void update() {
		base.update();
		if (!m_bCheck) {
			return;
		}
		if ((m_iTeam == eActiveZone.Left && GameBox.m_oBall.m_iZone == eActiveZone.Left)
			|| (m_iTeam == eActiveZone.Right && GameBox.m_oBall.m_iZone == eActiveZone.Right)) {
			m_fTimer += Time.deltaTime;
			if (m_fTimer > m_fRecheckPeriod) {
				// Subtracting keeps the overshoot: with a 0.3 period, a timer of 0.35 fires and
				// carries on from 0.05.
				m_fTimer -= m_fRecheckPeriod;
				recheck();
			}
		}
	}

	void recheck() {
		Vector3 vDestiny = StateMachineSingleton<MatchManager>.Instance.m_oLastBallTarget.m_vDiveHitPosition;
		float fBestTime = float.PositiveInfinity;
		int iPlayer = -1;
		AIUtils.getBestPlayerToGetTo(vDestiny, m_aoTeam, ref fBestTime, ref iPlayer);
		if (m_aoTeam[iPlayer] != m_oActive) {
			// No switch is made while the faster teammate is throwing or diving.
			if (m_aoTeam[iPlayer].isThrowingOrDiving()) {
				return;
			}
			PlayerEntity oFirezoneTarget = AIUtils.receivingTeamNextMove(m_oTouched, m_aoTeam, m_iZoneHits, 0.0f);
			AIUtils.moveTeamToPreferredPositions(oFirezoneTarget, m_aoTeam, true, 0.0f);
			m_oActive = oFirezoneTarget;
		}
	}
}
