/*
 * On activation, loads the two winning avatars. In story mode these are the avatars StoryManager
 * reports as playing. Otherwise they are the two members of the team that won the last tournament
 * match, read from slots team×2 and team×2+1.
 */
using UnityEngine;

public class WinScreen : StateBehavior
{
	public Avatar[] m_avatars;

	public override void activate()
	{
		base.activate();

		for (int lPlayerId = 0; lPlayerId < 2; lPlayerId++)
		{
			if (SceneSingleton<GameCommon>.Instance.IsStoryMode())
			{
				m_avatars[lPlayerId].LoadStoryAvatar(SceneSingleton<StoryManager>.Instance.GetPlayingAvatars()[lPlayerId]);
			}
			else
			{
				var lLastTournamentMatchIndex = SceneSingleton<GameCommon>.Instance.GetTournamentResults().Count - 1;
				var lWinnerTeam = SceneSingleton<GameCommon>.Instance.GetTournamentWinners()[lLastTournamentMatchIndex];
				var lWinnerTeamSlotIndex = SceneSingleton<GameCommon>.Instance.GetTournamentTeamSlot(lWinnerTeam * 2 + lPlayerId);
				m_avatars[lPlayerId].SetAvatarData(SceneSingleton<GameCommon>.Instance.GetTournamentAvatarData(lWinnerTeamSlotIndex), false);
			}
		}
	}

}
