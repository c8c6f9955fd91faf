/*
 * A state of a StateMachine. Its parts are the behaviours, transitions and timed events on its
 * own object and on child objects marked with a FENVERIXPlaceholder; MachineStates below it are
 * its sub-states. Other children (event groups) are only played on demand.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each frame, update plays the due events, then updates the behaviours, then checks the
/// transitions, and only then updates the active sub-states; any state change stops the rest of
/// that pass.
/// </summary>
public class MachineState : MonoBehaviour
{
	/// <summary>
	/// When this is null, the first sub-state in child order is entered.
	/// </summary>
	public MachineState m_oInitialSubState = null;			//!< Sub-state entered with this one (the first one when empty)
	public bool m_bParallel = false;						//!< All sub-states are active at once instead of one at a time

	[HideInInspector]
	public StateMachine m_oOwnerMachine;
	[HideInInspector]
	public MachineState m_oParentState;
	[HideInInspector]
	public MachineState m_oActiveSubState;

	List<StateBehavior> m_aoBehaviors = new List<StateBehavior>();
	List<StateTransition> m_aoTransitions = new List<StateTransition>();
	List<TimedEvent> m_aoEvents = new List<TimedEvent>();
	List<MachineState> m_aoSubStates = new List<MachineState>();
	/// <summary>
	/// Events not yet played since the last enter; each event plays at most once per entry.
	/// </summary>
	List<TimedEvent> m_aoPendingEvents = new List<TimedEvent>();
	bool m_bActive;
	/// <summary>
	/// Seconds since enter, compared against each TimedEvent.m_fTime.
	/// </summary>
	float m_fTime;

	public bool isActive()
	{
		return m_bActive;
	}

	/// <summary>True once a behaviour of the state says it has finished.</summary>
	public bool isFinished()
	{
		// Disabled behaviours are checked too, because only the flag is read.
		foreach (StateBehavior oBehavior in m_aoBehaviors)
		{
			if (oBehavior.m_bJustFinished)
			{
				return true;
			}
		}
		return false;
	}

	public void doTransition(MachineState _oTarget)
	{
		m_oOwnerMachine.changeState(_oTarget, true);
	}

	//-----------------------------------------------------------
	public void collect(StateMachine _oMachine)
	{
		m_oOwnerMachine = _oMachine;
		// The nearest MachineState above this one, dropped when it belongs to another
		// StateMachine, so a nested machine's top states have no parent here.
		m_oParentState = transform.parent != null ? UnityUtils.getComponentInParents<MachineState>(transform.parent, true) : null;
		if (m_oParentState != null && UnityUtils.getComponentInParents<StateMachine>(m_oParentState.transform, true) != _oMachine)
		{
			m_oParentState = null;
		}
		m_aoBehaviors.Clear();
		m_aoTransitions.Clear();
		m_aoEvents.Clear();
		m_aoSubStates.Clear();
		collectParts(transform);
		collectSubStates(transform);
	}

	void collectParts(Transform _oT)
	{
		m_aoBehaviors.AddRange(_oT.GetComponents<StateBehavior>());
		m_aoTransitions.AddRange(_oT.GetComponents<StateTransition>());
		m_aoEvents.AddRange(_oT.GetComponents<TimedEvent>());
		for (int i = 0; i < _oT.childCount; i++)
		{
			Transform oChild = _oT.GetChild(i);
			// A placeholder child that holds a MachineState is a sub-state, not a group of this
			// state's parts.
			if (oChild.GetComponent<FENVERIXPlaceholder>() != null && oChild.GetComponent<MachineState>() == null)
			{
				collectParts(oChild);
			}
		}
	}

	void collectSubStates(Transform _oT)
	{
		for (int i = 0; i < _oT.childCount; i++)
		{
			Transform oChild = _oT.GetChild(i);
			MachineState oState = oChild.GetComponent<MachineState>();
			if (oState != null)
			{
				m_aoSubStates.Add(oState);
			}
			else if (oChild.GetComponent<StateMachine>() == null)
			{
				collectSubStates(oChild);
			}
		}
	}

	/// <summary>Activates the parts, plays the events due at once and, with _bSubStates, enters the initial sub-state (a parallel state enters them all).</summary>
	public void enter(bool _bSubStates)
	{
		// The change count is read before activation. If activating a part or playing an event
		// changes state, this state may already have been left, so the rest of enter stops.
		int iChange = m_oOwnerMachine.getChangeCount();
		m_bActive = true;
		m_fTime = 0f;
		m_oActiveSubState = null;
		foreach (StateTransition oTransition in m_aoTransitions)
		{
			oTransition.activate();
		}
		foreach (StateBehavior oBehavior in m_aoBehaviors)
		{
			if (oBehavior.enabled)
			{
				oBehavior.activate();
			}
		}
		m_aoPendingEvents.Clear();
		m_aoPendingEvents.AddRange(m_aoEvents);
		playDueEvents();
		// A parallel state enters its sub-states even when _bSubStates is false.
		if ((!_bSubStates && !m_bParallel) || iChange != m_oOwnerMachine.getChangeCount() || !m_bActive)
		{
			return;
		}
		if (m_bParallel)
		{
			foreach (MachineState oState in m_aoSubStates)
			{
				oState.enter(true);
				if (iChange != m_oOwnerMachine.getChangeCount())
				{
					return;
				}
			}
		}
		else if (m_aoSubStates.Count > 0)
		{
			m_oActiveSubState = m_oInitialSubState != null ? m_oInitialSubState : m_aoSubStates[0];
			m_oActiveSubState.enter(true);
		}
	}

	void playDueEvents()
	{
		int iChange = m_oOwnerMachine.getChangeCount();
		// For example, an event at 0 plays during enter, and one at 0.5 plays on the first update
		// where the elapsed time reaches 0.5. A disabled event is still removed, so enabling it
		// later in the same entry won't play it.
		for (int i = 0; i < m_aoPendingEvents.Count; i++)
		{
			TimedEvent oEvent = m_aoPendingEvents[i];
			if (oEvent.m_fTime > m_fTime)
			{
				continue;
			}
			// The index steps back so that the next event isn't skipped.
			m_aoPendingEvents.RemoveAt(i--);
			if (oEvent.enabled)
			{
				oEvent.play();
			}
			if (iChange != m_oOwnerMachine.getChangeCount() || !m_bActive)
			{
				return;
			}
		}
	}

	public void exit()
	{
		if (!m_bActive)
		{
			return;
		}
		// Sub-states leave before their parent, and an inactive one returns at once. Only
		// behaviours are deactivated, and only enabled ones.
		foreach (MachineState oState in m_aoSubStates)
		{
			oState.exit();
		}
		m_oActiveSubState = null;
		m_bActive = false;
		m_aoPendingEvents.Clear();
		foreach (StateBehavior oBehavior in m_aoBehaviors)
		{
			if (oBehavior.enabled)
			{
				oBehavior.deactivate();
			}
		}
	}

	public void update()
	{
		int iChange = m_oOwnerMachine.getChangeCount();
		// Time advances before the events, so an event is due in the frame its time is reached.
		m_fTime += Time.deltaTime;
		playDueEvents();
		foreach (StateBehavior oBehavior in m_aoBehaviors)
		{
			if (iChange != m_oOwnerMachine.getChangeCount() || !m_bActive)
			{
				return;
			}
			if (oBehavior.enabled)
			{
				oBehavior.update();
			}
		}
		foreach (StateTransition oTransition in m_aoTransitions)
		{
			if (iChange != m_oOwnerMachine.getChangeCount() || !m_bActive)
			{
				return;
			}
			// The first enabled transition whose update returns true wins; the transitions after
			// it aren't updated this frame.
			if (oTransition.enabled && oTransition.m_oTargetState != null && oTransition.update())
			{
				doTransition(oTransition.m_oTargetState);
				return;
			}
		}
		foreach (MachineState oState in m_aoSubStates)
		{
			if (iChange != m_oOwnerMachine.getChangeCount() || !m_bActive)
			{
				return;
			}
			if (oState.m_bActive)
			{
				oState.update();
			}
		}
	}

	/// <summary>
	/// Unlike update, this has no change-count guard; each behaviour checks m_bActive instead.
	/// </summary>
	public void updateLast()
	{
		foreach (StateBehavior oBehavior in m_aoBehaviors)
		{
			if (oBehavior.enabled && m_bActive)
			{
				oBehavior.updateLast();
			}
		}
		foreach (MachineState oState in m_aoSubStates)
		{
			if (oState.m_bActive)
			{
				oState.updateLast();
			}
		}
	}
}
