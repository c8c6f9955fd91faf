using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An element of super blast mode, under the SuperBlastManager; enabled only when the match uses it
/// </summary>
public class SuperBlastElement : MonoBehaviour
{
	public virtual eSuperBlastElement getElement()
	{
		return eSuperBlastElement.total;
	}

	public virtual void playerHitBall()
	{
	}

	public virtual void resetPoint()
	{
	}
}

/// <summary>
/// The ball is a chicken: now and then, a while after a hit, it jumps in the air; the jump changes
/// where it lands without counting as a touch
/// </summary>
public class SuperBlastChicken : SuperBlastElement
{
	public float m_fJumpProbability = 0.3f;
	public Vector2 m_vJumpDelay = new Vector2(0.3f, 0.8f);	//!< Seconds after the hit
	public float m_fJumpSpeed = 4f;							//!< Upward speed the jump gives
	float m_fJumpAt = -1f;

	public override eSuperBlastElement getElement()
	{
		return eSuperBlastElement.Chicken;
	}

	public override void playerHitBall()
	{
		m_fJumpAt = Random.value < m_fJumpProbability ? StateMachineSingleton<MatchManager>.Instance.m_fGameTime + UnityUtils.range(m_vJumpDelay) : -1f;
	}

	public override void resetPoint()
	{
		m_fJumpAt = -1f;
	}

	void Update()
	{
		MatchManager oMatch = StateMachineSingleton<MatchManager>.Instance;
		if (m_fJumpAt < 0f || oMatch.m_fGameTime < m_fJumpAt)
		{
			return;
		}
		m_fJumpAt = -1f;
		if (oMatch.m_bEndPoint.getValue() || oMatch.m_oLastPlayer == null)
		{
			return;
		}
		BallEntity oBall = GameBox.m_oBall;
		oBall.m_vVelocity.y = Mathf.Max(oBall.m_vVelocity.y, 0f) + m_fJumpSpeed;
		oMatch.m_oLastBallTarget.calculateTrajectory(oBall.transform.position, oBall.m_vVelocity, oBall.m_fGravity, oBall.m_vForce, oBall.m_fFrictionMass);
		oBall.m_iPredictedZone = (oMatch.m_oLastBallTarget.m_vGroundHitPosition.x < 0) ? eActiveZone.Left : eActiveZone.Right;
		oMatch.hitBall(oMatch.m_oLastPlayer, false, false, true);
	}
}

/// <summary>
/// Fuse of the bomb ball: in its last seconds the bomb is about to explode
/// </summary>
[System.Serializable]
public class BombBallUpdate
{
	public Vector2 m_vFuseTime = new Vector2(8f, 15f);		//!< Seconds of play before the bomb explodes
	public float m_fAboutToExplodeTime = 3f;
	[HideInInspector]
	public bool m_bAboutToExplode;
	float m_fFuse;

	public void reset()
	{
		m_fFuse = UnityUtils.range(m_vFuseTime);
		m_bAboutToExplode = false;
	}

	/// <summary>Burns the fuse; true when the bomb explodes.</summary>
	public bool update(float _fTime)
	{
		m_fFuse -= _fTime;
		m_bAboutToExplode = m_fFuse <= m_fAboutToExplodeTime;
		return m_fFuse <= 0f;
	}
}

/// <summary>
/// The ball is a bomb whose fuse burns while the ball is in play; a point won while it is about to
/// explode is worth three (MatchManager.endPoint), and when it explodes the side it is on loses the point
/// </summary>
public class SuperBlastBomb : SuperBlastElement
{
	public BombBallUpdate m_oBombBallUpdate = new BombBallUpdate();

	public override eSuperBlastElement getElement()
	{
		return eSuperBlastElement.Bomb;
	}

	public override void resetPoint()
	{
		m_oBombBallUpdate.reset();
	}

	void Update()
	{
		MatchManager oMatch = StateMachineSingleton<MatchManager>.Instance;
		if (oMatch.m_bAboutToServe || oMatch.m_bEndPoint.getValue())
		{
			return;
		}
		if (m_oBombBallUpdate.update(Time.deltaTime))
		{
			oMatch.endPoint(GameBox.m_oBall.transform.position.x >= 0f, string.Empty, eMatchMessageType.Out);
		}
	}
}

/// <summary>
/// Icy floor: an AI player cannot stop where it wants and slides on past it
/// </summary>
public class SuperBlastIcyFloor : SuperBlastElement
{
	public float m_fSlideTime = 0.3f;						//!< Seconds the player goes on past its destination

	public override eSuperBlastElement getElement()
	{
		return eSuperBlastElement.IcyFloor;
	}

	public void slide(PlayerEntity _oPlayer, float _fReaction, Vector3 _vDestination, MachineState _oThen)
	{
		float fTime = _oPlayer.toReachPoint(_vDestination) + m_fSlideTime;
		Vector3 vNormal = (_vDestination - _oPlayer.transform.position).normalized;
		_oPlayer.m_oActions.m_oMove.setStateData(_oThen, fTime, vNormal);
		_oPlayer.changeActionWithReaction(_oPlayer.m_oActions.m_oMove, _fReaction);
	}
}

/// <summary>
/// Exhaustion: every hit slows the hitter down, until the next point
/// </summary>
public class SuperBlastExhaustion : SuperBlastElement
{
	public float m_fSpeedLostPerHit = 0.1f;					//!< Share of the rested move speed
	public float m_fMinSpeed = 0.5f;						//!< Share of the rested move speed kept at worst
	Dictionary<PlayerEntity, float> m_afRestedSpeeds = new Dictionary<PlayerEntity, float>();

	public override eSuperBlastElement getElement()
	{
		return eSuperBlastElement.Exhaustion;
	}

	public void exhaustPlayer(PlayerEntity _oPlayer)
	{
		if (!m_afRestedSpeeds.ContainsKey(_oPlayer))
		{
			m_afRestedSpeeds[_oPlayer] = _oPlayer.m_oStats.m_fMoveSpeed;
		}
		float fRested = m_afRestedSpeeds[_oPlayer];
		_oPlayer.m_oStats.m_fMoveSpeed = Mathf.Max(_oPlayer.m_oStats.m_fMoveSpeed - fRested * m_fSpeedLostPerHit, fRested * m_fMinSpeed);
	}

	public override void resetPoint()
	{
		foreach (KeyValuePair<PlayerEntity, float> oRested in m_afRestedSpeeds)
		{
			oRested.Key.m_oStats.m_fMoveSpeed = oRested.Value;
		}
		m_afRestedSpeeds.Clear();
	}
}

/// <summary>
/// A team may touch the ball only twice
/// </summary>
public class SuperBlastMax2Touches : SuperBlastElement
{
	public override eSuperBlastElement getElement()
	{
		return eSuperBlastElement.Max2Touches;
	}

	public override void resetPoint()
	{
		StateMachineSingleton<MatchManager>.Instance.m_iMaxHitsPerZone = 2;
	}
}
