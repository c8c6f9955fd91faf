/*
 * A state machine: its states are the MachineStates under it (a state may hold sub-states, run
 * one at a time, or all at once when the state is parallel). Entering a state activates its
 * behaviours and transitions and plays its timed events; each update plays the events that are
 * due, updates the behaviours and moves to the target of the first transition that fires.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateMachine : MonoBehaviour
{
	public MachineState m_oInitialState = null;				//!< State entered first (the first top state when empty)
	[HideInInspector]
	public MachineState m_oCurrentState;					//!< Active top state

	protected bool m_bInitialized;
	List<MachineState> m_aoStates = new List<MachineState>();
	List<MachineState> m_aoTopStates = new List<MachineState>();
	int m_iChange;

	//-----------------------------------------------------------
	protected virtual void Start()
	{
		if (!m_bInitialized)
		{
			setUp();
		}
	}

	void Update()
	{
		if (updatesItself)
		{
			update();
		}
	}

	void LateUpdate()
	{
		if (m_oCurrentState != null)
		{
			m_oCurrentState.updateLast();
		}
	}

	/// <summary>False for machines that another one updates (see MatchManager.update).</summary>
	protected virtual bool updatesItself
	{
		get { return true; }
	}

	/// <summary>Sets the machine up (subclasses add their own set-up; Start only sets up the machine).</summary>
	public virtual void initialize()
	{
		setUp();
	}

	/// <summary>Links every part to its state and machine, then enters the initial state unless one is running.</summary>
	void setUp()
	{
		m_aoStates.Clear();
		m_aoTopStates.Clear();
		foreach (MachineState oState in GetComponentsInChildren<MachineState>(true))
		{
			if (UnityUtils.getComponentInParents<StateMachine>(oState.transform, true) == this)
			{
				m_aoStates.Add(oState);
				oState.collect(this);
				if (oState.m_oParentState == null)
				{
					m_aoTopStates.Add(oState);
				}
			}
		}
		foreach (StateBehavior oBehavior in GetComponentsInChildren<StateBehavior>(true))
		{
			oBehavior.updateParentReferences();
		}
		foreach (StateTransition oTransition in GetComponentsInChildren<StateTransition>(true))
		{
			oTransition.updateParentReferences();
		}
		foreach (TimedEvent oEvent in GetComponentsInChildren<TimedEvent>(true))
		{
			oEvent.updateParentReferences();
		}

		m_bInitialized = true;
		if (m_oCurrentState == null)
		{
			MachineState oInitial = m_oInitialState != null ? m_oInitialState : (m_aoTopStates.Count > 0 ? m_aoTopStates[0] : null);
			changeState(oInitial, false);
		}
	}

	/// <summary>One step of the machine: due events, behaviours, then transitions, down the active states.</summary>
	public virtual void update()
	{
		if (!m_bInitialized)
		{
			setUp();
		}
		if (m_oCurrentState != null)
		{
			m_oCurrentState.update();
		}
	}

	/// <summary>Leaves every state; initialize() enters the initial state again.</summary>
	public void stop()
	{
		m_iChange++;
		if (m_oCurrentState != null)
		{
			MachineState oState = m_oCurrentState;
			m_oCurrentState = null;
			oState.exit();
		}
	}

	public void restart()
	{
		stop();
		setUp();
	}

	public void changeGlobalState(string _sName)
	{
		changeState(getState(_sName), true);
	}

	public void changeGlobalState(MachineState _oState)
	{
		changeState(_oState, true);
	}

	public MachineState getState(string _sName)
	{
		if (!m_bInitialized)
		{
			setUp();
		}
		foreach (MachineState oState in m_aoStates)
		{
			if (oState.name == _sName)
			{
				return oState;
			}
		}
		Debug.LogWarning(name + " has no state " + _sName);
		return null;
	}

	/// <summary>
	/// Makes the state active: on its way down from the top, each state that is not active replaces
	/// its active sibling. With _bForce the target is left and entered again when it is already active.
	/// </summary>
	public void changeState(MachineState _oTarget, bool _bForce)
	{
		if (_oTarget == null)
		{
			return;
		}
		int iChange = ++m_iChange;
		List<MachineState> aoPath = new List<MachineState>();
		for (MachineState oState = _oTarget; oState != null; oState = oState.m_oParentState)
		{
			aoPath.Insert(0, oState);
		}

		foreach (MachineState oState in aoPath)
		{
			bool bTarget = oState == _oTarget;
			MachineState oParent = oState.m_oParentState;
			MachineState oActive = oParent == null ? m_oCurrentState : oParent.m_oActiveSubState;
			if (oParent != null && oParent.m_bParallel)
			{
				oActive = oState.isActive() ? oState : null;
			}
			if (oActive == oState && !(bTarget && _bForce))
			{
				continue;
			}
			if (oActive != null)
			{
				oActive.exit();
			}
			if (oParent == null)
			{
				m_oCurrentState = oState;
			}
			else if (!oParent.m_bParallel)
			{
				oParent.m_oActiveSubState = oState;
			}
			oState.enter(bTarget);
			if (iChange != m_iChange)
			{
				return;
			}
		}
	}

	/// <summary>Counts state changes, so a state that is entered can tell when one of its events moved the machine on.</summary>
	public int getChangeCount()
	{
		return m_iChange;
	}
}
