/*
 * Holds the ball in the player's hand while its state is active.
 */
using UnityEngine;

public class AttachBallToHand : StateBehavior
{
	public Transform m_oBallTransform;						//!< Point of the hand where the ball sits

	public override void updateLast()
	{
		base.updateLast();
		GameBox.m_oBall.transform.position = m_oBallTransform.position;
	}
}
