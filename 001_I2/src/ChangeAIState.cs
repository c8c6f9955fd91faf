/*
 * When played, switches the event's player to the configured AI state.
 */
using UnityEngine;
		
public class ChangeAIState : PlayerTimedEvent {

	public MachineState m_oTargetState;

	public override void play() {
		base.play();
		m_oPlayer.changeAIState(m_oTargetState);
	}
}
