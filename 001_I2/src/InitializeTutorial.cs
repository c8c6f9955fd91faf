/*
 * Stores the scene's "net" object on the match manager, then initializes the level.
 */
using UnityEngine;

public class InitializeTutorial : TimedEvent
{
	public override void play ()
	{
		base.play ();
		StateMachineSingleton<MatchManager>.Instance.m_oNet = GameObject.Find("net").GetComponent<NetData>();
		GameBox.initializeLevel();
	}
}
