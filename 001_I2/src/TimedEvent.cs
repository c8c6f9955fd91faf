/*
 * An event of a MachineState, played m_fTime seconds after the state is entered (at once by
 * default), or on demand through FENVERIXUtils.playEvents.
 */
using UnityEngine;

public class TimedEvent : MonoBehaviour
{
	public float m_fTime = 0f;								//!< Seconds after entering the state when the event plays
	[HideInInspector]
	public StateMachine m_oOwner;							//!< Machine the event belongs to

	protected virtual void Awake()
	{
	}

	public virtual void play()
	{
	}

	public virtual void updateParentReferences()
	{
		m_oOwner = UnityUtils.getComponentInParents<StateMachine>(transform, true);
	}
}
