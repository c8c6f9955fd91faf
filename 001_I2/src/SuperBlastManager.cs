/*
 * Super blast mode: the elements GameCommon's blast choice turns on for the match (m_abFlags,
 * indexed by eSuperBlastElement) and the element components under this object (m_aoElements),
 * which hear of every player hit and every new point.
 */
using UnityEngine;

public class SuperBlastManager : SceneSingleton<SuperBlastManager>
{
	[HideInInspector]
	public bool[] m_abFlags = new bool[(int)eSuperBlastElement.total];
	[HideInInspector]
	public SuperBlastElement[] m_aoElements = new SuperBlastElement[(int)eSuperBlastElement.total];

	public override void Awake()
	{
		base.Awake();
		GameCommon oCommon = SceneSingleton<GameCommon>.Instance;
		for (int i = 0; i < m_abFlags.Length; i++)
		{
			m_abFlags[i] = oCommon.IsBlastMode() && oCommon.m_aiSuperBlastElements.Contains((eSuperBlastElement)i);
		}
		foreach (SuperBlastElement oElement in GetComponentsInChildren<SuperBlastElement>(true))
		{
			m_aoElements[(int)oElement.getElement()] = oElement;
			oElement.enabled = m_abFlags[(int)oElement.getElement()];
		}
	}

	public void playerHitBall()
	{
		for (int i = 0; i < m_aoElements.Length; i++)
		{
			if (m_abFlags[i] && m_aoElements[i] != null)
			{
				m_aoElements[i].playerHitBall();
			}
		}
	}

	public void resetPoint()
	{
		for (int i = 0; i < m_aoElements.Length; i++)
		{
			if (m_abFlags[i] && m_aoElements[i] != null)
			{
				m_aoElements[i].resetPoint();
			}
		}
	}

	/// <summary>An AI on the icy floor slides to a place and waits there.</summary>
	public void toIcyMoveNoBall(PlayerEntity _oPlayer, float _fReaction, Vector3 _vDestination)
	{
		_oPlayer.m_oActions.m_oWait.setStateData(null, float.PositiveInfinity, Vector3.zero);
		((SuperBlastIcyFloor)m_aoElements[(int)eSuperBlastElement.IcyFloor]).slide(_oPlayer, _fReaction, _vDestination, _oPlayer.m_oActions.m_oWait);
	}

	/// <summary>An AI on the icy floor slides to where the ball comes down and tries its hit.</summary>
	public void toIcyMoveBall(PlayerEntity _oPlayer, float _fReaction, BallTarget _oTarget)
	{
		MachineState oTry = _oPlayer.m_oActions.m_oTryAlt;
		if (_oPlayer.m_iHitType == eHitType.Pass)
		{
			oTry = _oPlayer.m_oActions.m_oTryPass;
		}
		else if (_oPlayer.m_iHitType == eHitType.Shot)
		{
			oTry = _oPlayer.m_oActions.m_oTryHit;
		}
		((SuperBlastIcyFloor)m_aoElements[(int)eSuperBlastElement.IcyFloor]).slide(_oPlayer, _fReaction, _oTarget.m_vDiveHitPosition, oTry);
	}

	public SuperBlastExhaustion getExhaustionElement()
	{
		return (SuperBlastExhaustion)m_aoElements[(int)eSuperBlastElement.Exhaustion];
	}
}
