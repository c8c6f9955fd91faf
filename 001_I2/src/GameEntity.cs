/*
 * State machine base for physical entities, holding zones, team and the motion values that other
 * behaviors read.
 */
using UnityEngine;

public class GameEntity : StateMachine
{
	public eActiveZone m_iPreviousZone;
	public eActiveZone m_iZone;

	public eTeam m_iTeam = eTeam.AIs;

	// physics
	public float m_fGravity = -9.8f;
	public Vector3 m_vForce = Vector3.zero;
	public float m_fFriction = 1;
	public float m_fMass = 1;
	[HideInInspector]
	public float m_fFrictionMass;

	public Vector3 m_vVelocity;
	public Vector3 m_vDirection;
	public Vector3 m_vLastIncrement;

	public virtual void Awake()
	{
		// Computed once, so later friction or mass edits don't update it.
		m_fFrictionMass = m_fFriction / m_fMass;
	}
}
