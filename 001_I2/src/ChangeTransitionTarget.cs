using UnityEngine;

//----------------------------------------------------------------
public class ChangeTransitionTarget : TimedEvent
{
	public StateTransition		m_oTransition	= null;		//!< transition that will change
	public MachineState			m_oTarget	= null;		//!< target state which the transition will use

	//-----------------------------------------------------------
	public override void play()
	{
		base.play();
		m_oTransition.m_oTargetState = m_oTarget;
	}
}
