/*
 * A timed event that can first run the player's tutorial initialization with the player-or-AI
 * flag. It then forces the player into the named game state.
 */
using UnityEngine;

public class TutorialSetPlayerState : TimedEvent
{
	public PlayerEntity m_oPlayer;
	public string m_sState;
	public bool m_bPlayerOrAI;
	public bool m_bInitializePlayer = true;

	public override void play ()
	{
		base.play ();
		if(m_bInitializePlayer)
		{
			m_oPlayer.initializeTutorial(m_bPlayerOrAI);
		}
		m_oPlayer.changeGameState(m_sState, true);
	}
}
