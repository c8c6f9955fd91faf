/*
 * Timed event that, when played, runs the base play step and then raises the named event through
 * the shared EventManager instance.
 */
using UnityEngine;

//----------------------------------------------------------------
[System.Serializable]
public class TriggerEvent : TimedEvent
{
	public string			m_sEvent		= null;		//!< event that will be triggered

	//-----------------------------------------------------------
	public override void play()
	{
		base.play();
		EventManager.Instance.TriggerEvent(m_sEvent);
	}
}
