/*
 * A tutorial state that allows players to join while it is active and stops joining on deactivate.
 * Once any player has joined, it gives m_oPlayer player index 0 and marks the state finished.
 */
using UnityEngine;
using Rewired;

public class TutorialPlayerJoin : StateBehavior 
{
	public PlayerEntity m_oPlayer;

	public override void activate ()
	{
		base.activate ();
		SceneSingleton<RewiredManager>.Instance.AllowPlayerJoining(true);
	}
	
	public override void update ()
	{
		base.update ();
		if(SceneSingleton<RewiredManager>.Instance.GetPlayerCount() >0)
		{
			FENVERIXUtils.setPlayerIndex(m_oPlayer, 0);
			m_bJustFinished = true;
		}
	}
	
	public override void deactivate ()
	{
		base.deactivate ();
		SceneSingleton<RewiredManager>.Instance.AllowPlayerJoining(false);
	}
}
