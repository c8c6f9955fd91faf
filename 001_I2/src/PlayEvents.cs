using UnityEngine;

//----------------------------------------------------------------
public class PlayEvents : TimedEvent
{
	public Transform		m_oT				= null;		//!< Transform for the object that will play all of the events
	public bool				m_bIncludeChildren	= false;	//!< Should I play all events in the children as well?

	//-----------------------------------------------------------
	public override void play()
	{
		base.play();
		FENVERIXUtils.playEvents(m_oT, m_bIncludeChildren);
	}
}
