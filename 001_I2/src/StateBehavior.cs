/*
 * A behaviour of a MachineState: activated when the state is entered, updated every frame while
 * it is active (updateLast after every update of the frame), deactivated when it is left.
 * Setting m_bJustFinished tells the state it has finished.
 */
using UnityEngine;

public class StateBehavior : MonoBehaviour
{
	[HideInInspector]
	public StateMachine m_oOwnerMachine;
	[HideInInspector]
	public MachineState m_oState;
	[HideInInspector]
	public bool m_bJustFinished;

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	public virtual void activate()
	{
		m_bJustFinished = false;
	}

	public virtual void deactivate()
	{
	}

	public virtual void update()
	{
	}

	public virtual void updateLast()
	{
	}

	public virtual void updateParentReferences()
	{
		m_oOwnerMachine = UnityUtils.getComponentInParents<StateMachine>(transform, true);
		m_oState = UnityUtils.getComponentInParents<MachineState>(transform, true);
	}
}
