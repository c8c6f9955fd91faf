/*
 * Timed event that, once played, credits the achievements manager with a smash or a block, only
 * for Players-team members.
 */
using UnityEngine;

public class IncreaseAchievementStat : PlayerTimedEvent
{
	public eAchievementMove m_iMove;
	
	public override void play()
	{
		base.play();
		if ( m_oPlayer.m_iTeam == eTeam.Players )
		{
			switch( m_iMove )
			{
				case eAchievementMove.SuperSmash:
				{
					StateMachineSingleton<AchievementsManager>.Instance.Smashed();
					break;
				}
				case eAchievementMove.Block:
				{
					StateMachineSingleton<AchievementsManager>.Instance.Blocked();
					break;
				}
				// Any other move value is ignored.
				default:
				{
					break;
				}
			}
		}
	}
}
