/*
 * Defines one achievement and links it to the shared save data. Completion is stored as the
 * achievement's id in the save data's completed list, and progress is read from the save-data
 * counter picked by the achievement type. Complete records the id, saves and queues the
 * achievement only the first time. The Steam unlock call runs on every call.
 */
using UnityEngine;
using System;

[Serializable]
public class Achievement
{
	public string m_name;
	public int m_id;
	public int m_score;
	public AchievementType m_achievementType;
	public int m_requirement;
	public Sprite m_image;
	public Sprite m_completedImage;

	/// <summary>
	/// The completion check guards only the save and queue steps, so repeated calls never add the
	/// id twice, but each call still reaches the Steam unlock.
	/// </summary>
	public void Complete()
	{
		if (!IsCompleted())
		{
			SceneSingleton<DataManager>.Instance.m_saveData.m_achievementsCompleted.Add(m_id);
			SceneSingleton<DataManager>.Instance.SaveGame(false);

			StateMachineSingleton<AchievementsManager>.Instance.QueueAchievement(this);
		}

		SceneSingleton<SteamManager>.Instance.unlockAchievement(this);
	}

	public bool IsCompleted()
	{
		return SceneSingleton<DataManager>.Instance.m_saveData.m_achievementsCompleted.Contains(m_id);
	}

	/// <summary>
	/// Types without a counter report 1 once completed and 0 before; HasProgress reports true for
	/// exactly five types, and story levels are not among them.
	/// </summary>
	public int GetProgress() 
	{
		switch (m_achievementType) 
		{
		case AchievementType.STORY_LEVEL_COMPLETED:
			return SceneSingleton<DataManager>.Instance.m_saveData.m_maxLevelCompleted;
		case AchievementType.MATCHES_PLAYED:
			return SceneSingleton<DataManager>.Instance.m_saveData.m_matchesPlayed;
		case AchievementType.AVATARS_CREATED:
			return SceneSingleton<DataManager>.Instance.m_saveData.m_avatarsCreated;
		case AchievementType.SMASH_COUNT:
			return SceneSingleton<DataManager>.Instance.m_saveData.m_smashCount;
		case AchievementType.BLOCK_COUNT:
			return SceneSingleton<DataManager>.Instance.m_saveData.m_blockCount;
		case AchievementType.HAVING_A_BLAST:
			return SceneSingleton<DataManager>.Instance.m_saveData.m_blastMatches;
		default:
			return IsCompleted() ? 1 : 0;
		}
	}

	public bool HasProgress() 
	{
		switch (m_achievementType) 
		{
		case AchievementType.MATCHES_PLAYED:
		case AchievementType.AVATARS_CREATED:
		case AchievementType.SMASH_COUNT:
		case AchievementType.BLOCK_COUNT:
		case AchievementType.HAVING_A_BLAST:
			return true;
		default:
			return false;
		}
	}
}
