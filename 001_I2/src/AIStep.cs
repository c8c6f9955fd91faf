/*
 * One step of an AI player's plan: what to do, after how long, and where.
 */
using UnityEngine;

public class AIStep
{
	public eAIStep m_iStep;
	public float m_fTime;
	public Vector3 m_vPosition;

	public AIStep(eAIStep _iStep, float _fTime, Vector3 _vPosition)
	{
		m_iStep = _iStep;
		m_fTime = _fTime;
		m_vPosition = _vPosition;
	}
}
