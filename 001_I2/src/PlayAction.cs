/*
 * Timed event that, when played, asks its action player component to play the clip or state named
 * by m_sName.
 */
using UnityEngine;

public class PlayAction:TimedEvent {
	public FENVERIXComponentActionPlayerBase m_oActionPlayer;

	public string m_sName;

	public override void updateParentReferences()
	{
		base.updateParentReferences();
		m_oActionPlayer.initialize(this.transform);
	}


	public override void play()
	{
		base.play();
		m_oActionPlayer.m_oC.play(m_sName);
	}
}
