/*
 * Holds the configured achievements and decides when each is earned. Smashed, Blocked and
 * BlastMatchPlayed each bump a save-data counter, set the Steam manager's store flag and call
 * CheckAchievements for the matching type. CheckAchievements compares that counter, or a story
 * slot index, against each open achievement's requirement and calls Complete when it is reached.
 * ShowAchievement takes the first pending entry and writes it into the score and text labels.
 */
using TMPro;
using System.Collections.Generic;
using UnityEngine;

public class AchievementsManager : StateMachineSingleton<AchievementsManager> {

	public Achievement[] m_achievements;

	public TextMeshProUGUI m_score;
	public TextMeshProUGUI m_text;

	/// <summary>
	/// Pending entries are read first-in first-out: ShowAchievement reads index 0, then removes it.
	/// </summary>
	List<Achievement> m_achievementsToShow = new List<Achievement>();

	/// <summary>
	/// Only achievements that are not yet completed and whose type equals the argument are tested.
	/// For example, with m_matchesPlayed at 10, a MATCHES_PLAYED entry needing 10 completes, while
	/// one needing 25 stays open.
	/// </summary>
	public void CheckAchievements(AchievementType achievementType)
	{
		for (int i = 0; i < m_achievements.Length; i++)
		{
			if (!m_achievements[i].IsCompleted())
			{
				Achievement achievement = m_achievements[i];
				if (achievement.m_achievementType == achievementType)
				{
                    switch (achievementType)
                    {
                        case AchievementType.STORY_LEVEL_COMPLETED:
                        {
                            // Story progress comes from the current story slot's chapter index
                            // rather than a save counter, so the result depends on which slot the
                            // story manager has current.
                            if (SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_chapterIndex >= achievement.m_requirement)
                                achievement.Complete();
                            break;
                        }
                        case AchievementType.MATCHES_PLAYED:
                        {
                            if (SceneSingleton<DataManager>.Instance.m_saveData.m_matchesPlayed >= achievement.m_requirement)
                                achievement.Complete();
                            break;
                        }
						case AchievementType.AVATARS_CREATED:
						{
							if (SceneSingleton<DataManager>.Instance.m_saveData.m_avatarsCreated >= achievement.m_requirement)
								achievement.Complete();
							break;
						}
						case AchievementType.SMASH_COUNT:
						{
							if (SceneSingleton<DataManager>.Instance.m_saveData.m_smashCount >= achievement.m_requirement)
								achievement.Complete();
							break;
						}
						case AchievementType.BLOCK_COUNT:
						{
							if (SceneSingleton<DataManager>.Instance.m_saveData.m_blockCount >= achievement.m_requirement)
								achievement.Complete();
							break;
						}
						case AchievementType.HOOKED:
						{
							if (SceneSingleton<ScoreReport>.Instance.GetMatchesPlayed() >= achievement.m_requirement)
								achievement.Complete();
							break;
						}
						case AchievementType.COMPLETE_STORY:
						{
							if( SceneSingleton<StoryManager>.Instance.GetCurrentSlot( ).m_walkthoughIndex >= achievement.m_requirement )
								achievement.Complete( );
							break;
						}
						case AchievementType.HAVING_A_BLAST:
						{
							if (SceneSingleton<DataManager>.Instance.m_saveData.m_blastMatches >= achievement.m_requirement)
								achievement.Complete();
							break;
						}
						// These types have no threshold here and ignore m_requirement. Passing one
						// of them completes every open achievement of that type, so the caller
						// decides when the condition was met.
						case AchievementType.QUICKEST_GAME:
						case AchievementType.LONGEST_TOURNAMENT:
						case AchievementType.EZ_GAME:
						case AchievementType.TOO_LONG:
						case AchievementType.A_REAL_PARTY:
						case AchievementType.COMEBACK:
						case AchievementType.FRIENDS:
						case AchievementType.FALSE_FRIENDS:
						case AchievementType.CRAZY_PARTY:
						case AchievementType.CHICKEN_BALL:
						case AchievementType.BOMBASTIC:
						case AchievementType.STRICT_REFEREE:
						case AchievementType.BAD_SHAPE:
						case AchievementType.COOL_AND_COOL:
						    achievement.Complete();
						    break;
                    }
				}
			}
		}
	}

	public void ShowAchievement()
	{
		Achievement achievement = m_achievementsToShow[0];
		// The label text is looked up by a key built from the name; an achievement named Smasher
		// looks up "achievements/Smasher".
		m_score.text = achievement.m_score.ToString();
		m_text.text = UnityUtils.getTranslation("achievements/" + achievement.m_name);

		m_achievementsToShow.RemoveAt(0);
	}

	public void QueueAchievement(Achievement achievement)
	{
	}

	public bool HasAchievementsToShow()
	{
		return false;
	}

	/// <summary>
	/// The count is incremented before the check, so a SMASH_COUNT achievement needing 100
	/// completes on the call that moves the count from 99 to 100.
	/// </summary>
	public void Smashed()
	{
		SceneSingleton<DataManager>.Instance.m_saveData.m_smashCount++;
		statChanged();

		StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.SMASH_COUNT );
	}

	public void Blocked()
	{
		SceneSingleton<DataManager>.Instance.m_saveData.m_blockCount++;
		statChanged();

		StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.BLOCK_COUNT);
	}

	public void BlastMatchPlayed()
	{
		SceneSingleton<DataManager>.Instance.m_saveData.m_blastMatches++;
		statChanged();
		StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.HAVING_A_BLAST);
	}

	public void statChanged()
	{
		SceneSingleton<SteamManager>.Instance.m_bStoreStats = true;
	}

	public void ReGiveAchievements()
	{
		for (int i = 0; i < m_achievements.Length; i++) {
			if( m_achievements[i].IsCompleted() )
			{
			}
		}
	}


}
