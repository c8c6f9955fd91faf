/*
 * Enabled while a ball that may hit the net is on its way (MatchManager.hitBall), with the players
 * sent to the net on each side. If the ball clears the net, the side it went to plays it.
 */
using UnityEngine;

public class WaitingHitNet : MonoBehaviour
{
	[HideInInspector]
	public bool m_bToLeft;									//!< The ball goes towards the left side
	[HideInInspector]
	public PlayerEntity m_oLeft;
	[HideInInspector]
	public PlayerEntity m_oRight;

	void Awake()
	{
		enabled = false;
	}

	void Update()
	{
		float fX = GameBox.m_oBall.transform.position.x;
		float fRadius = GameBox.m_oBall.m_fRadius;
		if (m_bToLeft ? fX > -fRadius : fX < fRadius)
		{
			return;
		}
		enabled = false;
		MatchManager oMatch = StateMachineSingleton<MatchManager>.Instance;
		AIUtils.receivingTeamNextMove(oMatch.m_oLastPlayer, m_bToLeft ? oMatch.m_aoTeamLeft : oMatch.m_aoTeamRight, 0);
	}
}
