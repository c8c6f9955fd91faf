using UnityEngine;

public class StoryManager : SceneSingleton<StoryManager> {
	[SerializeField] 
	private StoryChapter[] m_storyChapters = null;

    [SerializeField]
    private float[] m_negativeAdjustments = null;

    [SerializeField]
    private float[] m_positiveAdjustments = null;

    private int m_currentSlotIndex = 0;
    private SaveData.SavedSlot m_currentSlot;

    private bool m_wonLastMatch = false;
    private bool m_storyCompleted = false;

    //Every time you complete game1 on New Game +, AI will be X% stronger
    //This value is added to the difficulty set on the matchSettings, so you can have a = z * dif increase + diff
    [SerializeField]
    private float m_newGamePlusDifficultyIncrease = 25.0f;

    //-----------------------------------------------------------------------------------------------
    [System.Serializable]
    private struct StoryChapter
    {
        public string m_chapterName;
        public StoryScene[] m_scenes;
    }
    //-----------------------------------------------------------------------------------------------
    [System.Serializable]
    public struct StoryMatchSettings
    {
        public int m_sets;
        public int m_points;
        public eVictoryType m_victoryType;
        public int m_difficulty;                                //From 0 to X, being one the normal - 100 difficulty, and the rest upwards
        public eCrowdQuantity m_crowd;
    }
    //-----------------------------------------------------------------------------------------------
    [System.Serializable]
    private struct StoryScene
    {
        public string m_sceneName;
        public string m_sceneToLoad;
        public TextAsset[] m_avatarAssets;
        public StoryMatchSettings m_settings;
    }
    //-----------------------------------------------------------------------------------------------
    public void SetSlot(int currentSlotIndex)
    {
        m_currentSlotIndex = currentSlotIndex;
        m_currentSlot = DataManager.Instance.m_saveData.GetSaveSlot(m_currentSlotIndex);
    }
    //-----------------------------------------------------------------------------------------------
    public SaveData.SavedSlot GetCurrentSlot()
    {
        return m_currentSlot;
    }
    //-----------------------------------------------------------------------------------------------
    public bool IsLastStage()
    {
        bool ret = m_storyCompleted;
        m_storyCompleted = false;
        return ret;
    }
    //-----------------------------------------------------------------------------------------------
    public void SetAvatar(int player, string avatarName, Avatar.eAvatarType avatarType)
    {
        //First player
        if (player == 0)
        {
            m_currentSlot.m_avatar1Name = avatarName;
            m_currentSlot.m_avatar1Type = (int)avatarType;
        }
        else
        {
            m_currentSlot.m_avatar2Name = avatarName;
            m_currentSlot.m_avatar2Type = (int)avatarType;
        }
    }
    //-----------------------------------------------------------------------------------------------
    public void StartStory()
    {
        DataManager.Instance.m_saveData.SaveSlot(m_currentSlotIndex, m_currentSlot);
        DataManager.Instance.SaveGame();
        Continue();
    }
    //-----------------------------------------------------------------------------------------------
    public void Continue()
    {
        StoryMatchSettings settings = GetCurrentStoryMatchSettings();

        //Set up starting game common values for the new match
        GameCommon.Instance.Sets = settings.m_sets;
        GameCommon.Instance.Points = settings.m_points;
        GameCommon.Instance.VictoryType = settings.m_victoryType;
        GameCommon.Instance.SetDifficulty(m_newGamePlusDifficultyIncrease * m_currentSlot.m_walkthoughIndex + settings.m_difficulty + GetCurrentDifficultyAdjusment());
        GameCommon.Instance.m_iCrowdQuantity = settings.m_crowd;

        //If it's a new game, go directly to info page, we don't want to load anything
        if (GetCurrentSlot().IsNewGame())
        {
            EventManager.Instance.TriggerEvent("StoryNewGame");
        }
        else
        {
            //Read avatars
            LocalizationGlobalParameters.Instance.SetParam("P1", m_currentSlot.m_avatar1Name);
            LocalizationGlobalParameters.Instance.SetParam("P2", m_currentSlot.m_avatar2Name);

            //Enable players
            RewiredManager.Instance.RequirePlayingPlayers(true);

            LoadingManager.Instance.LoadLevel(m_storyChapters[m_currentSlot.m_chapterIndex].m_scenes[0].m_sceneToLoad);
        }
    }
    //-----------------------------------------------------------------------------------------------
    public void SceneCompleted()
    {
        //When successfuly completing a new scene for the first time we need to update the max completed
        if (m_currentSlot.m_chapterIndex > DataManager.Instance.m_saveData.m_maxLevelCompleted)
        {
            DataManager.Instance.m_saveData.SetMaxLevelCompleted(m_currentSlot.m_chapterIndex);
            DataManager.Instance.SaveGame();

            //On event complete for this chapter
            AvatarManager.Instance.UpdateAvatarLists();
        }

        AchievementsManager.Instance.CheckAchievements(AchievementType.STORY_LEVEL_COMPLETED);

        //Calculate next level
        if (m_currentSlot.m_chapterIndex < m_storyChapters.Length - 1)
        {
            m_currentSlot.m_chapterIndex++;
        }
        else
        {
            //Restart from the beginning but with NEW GAME +
            m_storyCompleted = true;
            m_currentSlot.m_chapterIndex = 1;
            m_currentSlot.m_walkthoughIndex++;

            AchievementsManager.Instance.CheckAchievements(AchievementType.COMPLETE_STORY);
        }

        //Save progress
        DataManager.Instance.m_saveData.SaveSlot(m_currentSlotIndex, m_currentSlot);
        DataManager.Instance.SaveGame();
    }
    //-----------------------------------------------------------------------------------------------
    public string GetChapterName(int chapter)
    {
        if (m_storyChapters.Length > chapter)
            return m_storyChapters[chapter].m_chapterName;

        return "GAME COMPLETED";
    }
    //-----------------------------------------------------------------------------------------------
    public string GetSceneName(int chapter, int scene)
    {
        if (m_storyChapters.Length > chapter && m_storyChapters[chapter].m_scenes.Length > scene)
            return m_storyChapters[chapter].m_scenes[scene].m_sceneName;

        return "";
    }
    //-----------------------------------------------------------------------------------------------
    public string[] GetPlayingAvatars()
    {
        //Avatars array will always be of 4 avatars in story mode - 2 players and 2 avatars
        string[] ret = new string[4];

        ret[0] = "P1";
        ret[1] = "P2";

        ret[2] = m_storyChapters[m_currentSlot.m_chapterIndex].m_scenes[0].m_avatarAssets[0].name;
        ret[3] = m_storyChapters[m_currentSlot.m_chapterIndex].m_scenes[0].m_avatarAssets[1].name;

        return ret;
    }
    //-----------------------------------------------------------------------------------------------
    public StoryMatchSettings GetCurrentStoryMatchSettings()
    {
        return m_storyChapters[m_currentSlot.m_chapterIndex].m_scenes[0].m_settings;
    }
    //-----------------------------------------------------------------------------------------------
    public AvatarData GetAvatarData(string avatar)
    {
        string ret = "";
        Avatar.eAvatarType type = Avatar.eAvatarType.GAME;

        if (avatar == "P1")
        {
            ret = m_currentSlot.m_avatar1Name;
            type = (Avatar.eAvatarType)m_currentSlot.m_avatar1Type;
        }
        else if (avatar == "P2")
        {
            ret = m_currentSlot.m_avatar2Name;
            type = (Avatar.eAvatarType)m_currentSlot.m_avatar2Type;
        }
        else
            return AvatarManager.Instance.GetStoryAvatar(avatar);

        if (type == Avatar.eAvatarType.GAME)
            return AvatarManager.Instance.GetGameAvatar(ret);
        else if (type == Avatar.eAvatarType.STORY)
            return AvatarManager.Instance.GetStoryAvatar(ret);
        else
            return AvatarManager.Instance.GetEditorAvatar(ret);
    }
    //-----------------------------------------------------------------------------------------------
    public string GetAvatarName(string avatar)
    {
        //If speaker is player one
        if (avatar == "P1")
            return m_currentSlot.m_avatar1Name;
        else if (avatar == "P2")
            return m_currentSlot.m_avatar2Name;

        return avatar;
    }
    //-----------------------------------------------------------------------------------------------
    public void SetStoryWonMatch(bool won)
    {
        m_wonLastMatch = won;

        //Calculate if it's an streak or it needs to be reset
        if (won && m_currentSlot.m_streak > 0 )
            m_currentSlot.m_streak++;
        else if (!won && m_currentSlot.m_streak < 0)
            m_currentSlot.m_streak--;
        else
            m_currentSlot.m_streak = won ? 1 : -1;

        int[,] scores = ScoreReport.Instance.GetScores();
        int sets = GameCommon.Instance.Sets;
        int points = GameCommon.Instance.Points;
        //count em all!
        int  p1Sets = 0, p2Sets = 0,  p1Points = 0, p2Points = 0;
        for (int s = 0; s < scores.GetLength(0); s++)
        {
            if (scores[s, 0] > 0 || scores[s, 1] > 0)
            {
                if (scores[s, 0] > scores[s, 1])
                    p1Sets++;
                else
                    p2Sets++;

                p1Points += scores[s, 0];
                p2Points += scores[s, 1];
            }
        }

        if (won)
        {
            bool hasPlayerWon = false;
            //Single set
            if (sets == 1)
            {
                //Player has won too easilly, calculate if his rival has scored less than 60% of the set
                hasPlayerWon = p2Points < points * 0.6f;
            }
            //Multiple sets
            else
            {
                //Player has won too easilly, calculate if his rival has scored less than 60% of the set
                hasPlayerWon = p2Sets == 0 && p2Points < points * 0.6f;
            }

            if (hasPlayerWon)
                m_currentSlot.m_adjustment += 1;
        }
        else
        {
            bool hasPlayerLost = false;

            if (m_currentSlot.m_streak < -1)
                hasPlayerLost = true;
            else if (sets == 1)
            {
                //Player has lost too easilly, calculate if he has scored less than 70% of the set
                hasPlayerLost = p1Points < points * 0.7f;
            }
            //Multiple sets
            else
            {
                //Player has lost too easilly, calculate if he has scored less than 80% of the set
                hasPlayerLost = p1Sets == 0 && p1Points < points * 0.8f;
            }

            if (hasPlayerLost)
                m_currentSlot.m_adjustment -= 1;
        }
        
        StoryMatchSettings settings = GetCurrentStoryMatchSettings();
        GameCommon.Instance.SetDifficulty(m_newGamePlusDifficultyIncrease * m_currentSlot.m_walkthoughIndex + settings.m_difficulty + GetCurrentDifficultyAdjusment());

        DataManager.Instance.m_saveData.SaveSlot(m_currentSlotIndex, m_currentSlot);
        DataManager.Instance.SaveGame();
    }
    //-----------------------------------------------------------------------------------------------
    float GetCurrentDifficultyAdjusment()
    {
        //It's been winning, send him the difficulty curve and apply negative difficulty adjustment
        if (m_currentSlot.m_adjustment > 0)
        {
            int index = Mathf.Min(m_currentSlot.m_adjustment - 1, m_positiveAdjustments.Length-1);
            return m_positiveAdjustments[index];
        }
        //It's been losing, send him the negative and apply positive difficulty adjustment
        else if (m_currentSlot.m_adjustment < 0)
        {
            int index = Mathf.Min(-m_currentSlot.m_adjustment - 1, m_negativeAdjustments.Length - 1);
            return m_negativeAdjustments[index];
        }

        //It's on the neutral, send him the middle curve
        return 0;
    }
    //-----------------------------------------------------------------------------------------------
    public bool LastMatchStoryWon()
    {
        return m_wonLastMatch;
    }
}
