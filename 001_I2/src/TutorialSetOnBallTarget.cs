/*
 * A timed event that snaps one transform onto another's position when played.
 */
using UnityEngine;

public class TutorialSetOnBallTarget : TimedEvent
{
	public Transform m_oObject;
	public Transform m_oTarget;
	
	public override void play ()
	{
		base.play ();
		m_oObject.position = m_oTarget.position;
	}
}
