/*
 * At the end of a match, plays a win or lose stinger depending on whether the winning team has a
 * human player, then big or small cheers depending on crowd size. At the end of a set, it plays
 * only the end-set cheer.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayEndSetMatchSounds : TimedEvent
{
	public string m_sBigCheers;
	public string m_sSmallCheers;
	public string m_sEndSetCheers = "endCheers";
	public AudioClip m_oStingerWin;
	public AudioClip m_oStingerLose;
	public int m_iMinimumToBig = 20;
	
	public override void play()
	{
		base.play();
		if (StateMachineSingleton<MatchManager>.Instance.isEndMatch())
		{
			// A tie picks the right team, since the left must strictly lead.
			List<PlayerEntity> aoWinnerTeam = StateMachineSingleton<MatchManager>.Instance.m_iLeftScore > StateMachineSingleton<MatchManager>.Instance.m_iRightScore ? StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft : StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight;

			bool bPlayersWin = false;
			for (int i = 0; i < aoWinnerTeam.Count; ++i)
			{
				if (aoWinnerTeam[i].m_iTeam == eTeam.Players)
				{
					bPlayersWin = true;
					break;
				}
			}

			SceneSingleton<AudioManager>.Instance.playSong(bPlayersWin ? m_oStingerWin : m_oStingerLose, 1f, false);

			// Big cheers need strictly more people than m_iMinimumToBig, so a crowd of exactly 20
			// still gets small cheers.
			if (CrowdManager.Instance.m_aoPeople.Count > m_iMinimumToBig)
				SceneSingleton<AudioManager>.Instance.play(m_sBigCheers);
			else
				SceneSingleton<AudioManager>.Instance.play( m_sSmallCheers);
		}
		else
		{
            SceneSingleton<AudioManager>.Instance.play(m_sEndSetCheers);
		}
	}
}
