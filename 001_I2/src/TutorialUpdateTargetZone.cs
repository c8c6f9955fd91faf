/*
 * A tutorial state that moves a target marker to where the player's left stick aims on the
 * opposite court. It finishes once the stick has pointed at the required octant long enough. The
 * timer is reset only on activate and counts down only on frames where the octant matches, so
 * matching time adds up across interruptions.
 */
using UnityEngine;

public class TutorialUpdateTargetZone : StateBehavior
{
	public GameObject m_oTarget;
	public PlayerEntity m_oPlayer;
	public eZoneOctant m_iTargetOctant;
	public float m_fTime = 0.5f;
	private float m_fTimer;
	
	public override void activate ()
	{
		base.activate ();
		m_fTimer = m_fTime;
	}
	
	public override void update()
	{
		base.update ();
		Vector2 leftStick = SceneSingleton<RewiredManager>.Instance.GetLeftStickV2(m_oPlayer.m_iPlayerIndex);
		
		float targetAngle;
		eZoneOctant targetOctant = eZoneOctant.Center;
		Vector3 targetPosition = GameUtils.getOppositeCenter(m_oPlayer.m_iZone);

		// A stick magnitude of 0.4 or less leaves the target at the opposite center with octant
		// Center.
		if(leftStick.magnitude > 0.4f)
		{
			targetAngle = UnityUtils.unsignedAngle(Vector2.up, leftStick);	
			targetPosition =GameUtils.applyTargetDirection(targetPosition,targetAngle);	

			targetOctant = GameUtils.getOctantFromStick (leftStick);
		}
		else
		{
			targetAngle = 0;
		}

		m_oTarget.transform.position = targetPosition;
		if(targetOctant == m_iTargetOctant)
		{
			m_fTimer -= Time.deltaTime;
			if(m_fTimer < 0)
			{
				m_bJustFinished = true;
			}
		}
	}
}
