/*
 * A transition of a player's state machine, linked to that player.
 */
using UnityEngine;

public class PlayerStateTransition : StateTransition
{
	[HideInInspector]
	public PlayerEntity m_oPlayer;

	public override void updateParentReferences()
	{
		base.updateParentReferences();
		m_oPlayer = UnityUtils.getComponentInParents<PlayerEntity>(transform, true);
	}
}
