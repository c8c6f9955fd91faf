/*
 * A transition of a MachineState, polled every frame while the state is active: when update()
 * returns true the machine moves to m_oTargetState. The base transition fires once the state
 * has finished (a behaviour set m_bJustFinished).
 */
using UnityEngine;

public class StateTransition : MonoBehaviour
{
	public MachineState m_oTargetState = null;				//!< State the machine goes to when the transition fires
	[HideInInspector]
	public StateMachine m_oOwnerMachine;
	[HideInInspector]
	public MachineState m_oState;

	protected virtual void Awake()
	{
	}

	public virtual void activate()
	{
	}

	public virtual bool update()
	{
		return m_oState != null && m_oState.isFinished();
	}

	public virtual void updateParentReferences()
	{
		m_oOwnerMachine = UnityUtils.getComponentInParents<StateMachine>(transform, true);
		m_oState = UnityUtils.getComponentInParents<MachineState>(transform, true);
	}
}
