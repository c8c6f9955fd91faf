/*
 * A timed event that puts the shared ball into "move" or "idle", marks it not grounded and sets
 * its velocity. When a position transform is given, the ball is also moved there and detached from
 * its parent.
 */
using UnityEngine;

public class TutorialSetBallState : TimedEvent
{
	public PlayerEntity m_oPlayerServing;
	public Vector3 m_vVelocity;
	public bool m_bMove;

	public Transform m_oPosition;
	
	public override void play ()
	{
		base.play ();
		
		if(m_bMove)
		{
			GameBox.m_oBall.changeGlobalState("move");
		}
		else
		{
			GameBox.m_oBall.changeGlobalState("idle");
		}
		GameBox.m_oBall.m_bGrounded = false;
		GameBox.m_oBall.m_vVelocity = m_vVelocity;

		if(m_oPosition != null)
		{
			GameBox.m_oBall.transform.position = m_oPosition.position;
			GameBox.m_oBall.transform.parent = null;
		}
	}
}
