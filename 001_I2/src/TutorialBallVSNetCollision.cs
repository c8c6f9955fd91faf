/*
 * Handles tutorial ball collisions with scene colliders on each update. It first sets the entity's
 * zone from the sign of its x position. It then sweeps a sphere of ball radius along the entity's
 * last movement. On a hit, the shared ball is placed one radius off the surface and sent along the
 * surface normal at 30% of its speed, with a minimum x speed. It is then hit as a non-net-crossing
 * hit.
 */
using UnityEngine;

public class TutorialBallVSNetCollision : EntityBehavior
{
	public float m_fMinimumSpeedXAfterCollision = 3f;

	public override void update()
	{
		base.update();
		
		m_oEntity.m_iZone = (m_oEntity.transform.position.x >= 0.0f)?eActiveZone.Right:eActiveZone.Left;

		BallEntity ball = GameBox.m_oBall;
		
		// Ball raycast to detect env colliders
		RaycastHit hitInfo;

		// The sweep starts at the position before the last increment, so it covers exactly the
		// distance moved this step.
		bool raycast = Physics.SphereCast(m_oEntity.transform.position - m_oEntity.m_vLastIncrement, GameBox.m_fBallRadius, m_oEntity.m_vLastIncrement.normalized, out hitInfo, m_oEntity.m_vLastIncrement.magnitude, LayerManager.sceneCollisions);
		if (raycast)
		{
			// We must hit the ball
			ball.transform.position = hitInfo.point + (hitInfo.normal * GameBox.m_fBallRadius);
			
			ball.m_vVelocity = ball.m_vVelocity.magnitude * 0.3f * hitInfo.normal;
			
			// For example, an x speed of 1 becomes 3 with its sign kept, and an x speed of exactly
			// 0 becomes +3.
			if (Mathf.Abs(ball.m_vVelocity.x) < m_fMinimumSpeedXAfterCollision)
			{
				if (ball.m_vVelocity.x < 0.0f)
				{
					ball.m_vVelocity.x = -m_fMinimumSpeedXAfterCollision;
				}
				else
				{
					ball.m_vVelocity.x = m_fMinimumSpeedXAfterCollision;
				}
			}
			
			hitBall(ball);
		}
 	}
 	
	private void hitBall(BallEntity _oBall)
	{
		_oBall.hit(false, true);
	}
}
