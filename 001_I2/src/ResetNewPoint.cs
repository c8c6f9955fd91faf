/*
 * Resets the match for a new point, first optionally setting m_bLeftWinsLast by a coin flip.
 */
using UnityEngine;

public class ResetNewPoint : TimedEvent
{
	public bool m_bRandomStart;
	
	public override void play()
	{
		base.play();
		if(m_bRandomStart)
			StateMachineSingleton<MatchManager>.Instance.m_bLeftWinsLast = Random.value <0.5f;
		StateMachineSingleton<MatchManager>.Instance.resetPoint();
	}
}
