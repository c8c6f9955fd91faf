/*
 * A scene singleton holding match settings across menus: game mode and blast flag, sets, points,
 * victory type, crowd, AI tier and difficulty, avatars, the team layout, tournament data and remap
 * arrays. The setters for victory type, sets, points and AI tier also write the new value into the
 * save data, and sets and points also update a localization parameter. Slider helpers map
 * positions 0, 1 and 2 to concrete values. Tournament progress is an ordered list of results that
 * drives the winners list and GetTeamInMatch, so results must be added in match order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GameCommon : SceneSingleton<GameCommon> {

    #region Fields

    [SerializeField]
    public eGameMode m_iMode;
    public bool m_blastMode = false;
    public int m_iSuperBlastVariant;

    [SerializeField]
    int m_iSets = 3;
    [SerializeField]
    int m_iPointsToWin = 15;
    [SerializeField]
    eVictoryType m_iVictoryType;
    public eCrowdQuantity m_iCrowdQuantity = eCrowdQuantity.Normal;

    [SerializeField]
    float m_AIDifficulty;
    [SerializeField]
    eAITier m_AITier = eAITier.Medium;

    public bool m_bLeftControlledBy1 = false;
    public bool m_bRightControlledBy1 = false;

    /// <summary>
    /// Holds four names indexed by player index, as GetAvatarName reads them; the avatar data list
    /// beside it grows through SetAvatar.
    /// </summary>
    private string[] m_avatarNames = new string[4];
    private List<AvatarData> m_avatars = new List<AvatarData>();
    private int[] m_avatarIndex = new int[4];
    /// <summary>
    /// Indexed [team, slot], where team 0 is read as the left team and 1 as the right; each value
    /// is a player index.
    /// </summary>
    private int[,] m_playerTeams = new int[2, 2];

    private AvatarData m_editorAvatarMale;
    private AvatarData m_editorAvatarFemale;

    private string[] m_editorAvatarNames = new string[2];

    //these values are for the tournament
    public int m_tournamentTeamCount = 4;
    public int m_tournamentPlayerCount = 1;

    /// <summary>
    /// Null until SetTournamentTeamCount sizes it to teamCount * 2, one entry per team slot.
    /// </summary>
    private int[] m_tournamentTeamComposition;

    private List<string> m_tournamentAvatarNames = new List<string>();
    private List<AvatarData> m_tournamentAvatars = new List<AvatarData>();

    /// <summary>
    /// Team ids in bracket order; the entries at 2m and 2m + 1 meet in first-round match m.
    /// </summary>
    private int[] m_tournamentTeamsInDraw;

    /// <summary>
    /// One entry per played match, in play order, true when team 1 of that match won; the winners
    /// list holds that match's winning team id at the same position.
    /// </summary>
    private List<bool> m_tournamentResults = new List<bool>();
    private List<int> m_tournamentWinners = new List<int>();

    public List<eSuperBlastElement> m_aiSuperBlastElements = new List<eSuperBlastElement>();

    //---------------------------
    // Methods
    //----------------------------
    public eVictoryType VictoryType {
        get { return m_iVictoryType; }
        set {
            m_iVictoryType = value;
            SceneSingleton<DataManager>.Instance.m_saveData.m_victoryType = (int)m_iVictoryType;
        }
    }

    public int Sets {
        get { return m_iSets; }
        set {
            m_iSets = value;
            SceneSingleton<LocalizationGlobalParameters>.Instance.SetParam("SETS", m_iSets.ToString());
            SceneSingleton<DataManager>.Instance.m_saveData.m_sets = m_iSets;
        }
    }
    public int Points {
        get { return m_iPointsToWin; }
        set {
            m_iPointsToWin = value;
            SceneSingleton<LocalizationGlobalParameters>.Instance.SetParam("POINTS", m_iPointsToWin.ToString());
            SceneSingleton<DataManager>.Instance.m_saveData.m_points = m_iPointsToWin;
        }
    }
    public eAITier AITier {
        get { return m_AITier; }
        set {
            m_AITier = value;
            // Setting the tier also replaces any value given to SetDifficulty with the tier's
            // fixed difficulty.
            m_AIDifficulty = TierToDifficulty(m_AITier);
            SceneSingleton<DataManager>.Instance.m_saveData.m_difficulty = (int)m_AITier;
        }
    }

    public bool EditorRandomDone { get; set; }
    public bool EditorLastAvatarFemale { get; set; }
    #region SETTERS
    public int setsToWin() {
        // Sets of 1, 3 and 5 need 1, 2 and 3 wins, a majority; any other set count falls back to
        // 1.
        if (m_iSets == 1) return 1;            
         
        if (m_iSets == 3) return 2;
        if (m_iSets == 5) return 3;
        return 1;
    }
    public void SetCrowd(float value) {
        // The float is cast to int before the enum, so a fractional value is truncated.
        m_iCrowdQuantity = (eCrowdQuantity)(int)value;
    }

    public float TierToDifficulty(eAITier _iTier) {        
        switch (_iTier) {
            case eAITier.VeryEasy: return 5f;
            case eAITier.Easy: return 20f;
            case eAITier.Medium: return 40f;
            case eAITier.Hard: return 60f;
            case eAITier.VeryHard: return 80f;
            case eAITier.UltraHard: return 90f;
            // An unlisted tier gives a difficulty of 0.
            default: return 0;
        }
    }

    public void SetDifficulty(float value) {
        // Values outside 0 to 100 are clamped; for example, 120 becomes 100.
        m_AIDifficulty = Mathf.Clamp(value, 0, 100);
    }

    public float GetAIDifficulty() {
        return m_AIDifficulty;
    }

    public void SetSetsFromSlider(float value) {
        // Slider 0 gives 1 set, 1 gives 3, and any other value 5; GetSetsForSlider reverses this
        // and maps any unlisted set count to 2.
        Sets = value == 0 ? 1 : (value == 1 ? 3 : 5);
    }

    public float GetSetsForSlider() {
        return m_iSets == 1 ? 0 : (m_iSets == 3 ? 1 : 2);
    }

    public void SetPointsFromSlider(float value) {
        // Slider 0 gives 11 points, 1 gives 15, and any other value 21; GetPointsForSlider maps
        // unlisted point counts to 2.
        Points = value == 0 ? 11 : (value == 1 ? 15 : 21);
    }

    public float GetPointsForSlider() {
        return m_iPointsToWin == 11 ? 0 : (m_iPointsToWin == 15 ? 1 : 2);
    }

    public void SetControlledByOne(float controlledByOne) {
        // Both sides share one setting, turned on only by the exact value 1.
        m_bLeftControlledBy1 = controlledByOne == 1;
        m_bRightControlledBy1 = controlledByOne == 1;
    }
    #endregion


    //-----------------------
    // Avatars
    //-----------------------

    public void SetAvatar(int index, string name, AvatarData values) {
        // An index at or past the list count appends to the end rather than writing at that index,
        // so data and names line up only when indexes are set in order from 0; the name array is
        // fixed at four entries.
        if (index >= m_avatars.Count) {
            m_avatars.Add(values);
        } else {
            m_avatars[index] = values;
        }

        m_avatarNames[index] = name;
    }

    public void SetPlayerAvatarIndex(int playerIndex, int avatarIndex) {
        m_avatarIndex[playerIndex] = avatarIndex;
    }

    public int GetPlayerAvatarIndex(int playerIndex) {
        return m_avatarIndex[playerIndex];
    }

    public bool HasAvatarData(int index) {
        return m_avatars.Count > index;
    }

    public AvatarData GetAvatar(int index) {
        return m_avatars[index];
    }

    public string GetAvatarName(int index) {
        return m_avatarNames[index];
    }

    public void SetTeams(int[,] teams) {
        m_playerTeams = teams;
    }

    public int GetPlayer(int team, int slot) {
        return m_playerTeams[team, slot];
    }

    public string GetEditorAvatarName(bool male) {
        // Editor names are stored at 0 for male and 1 for female.
        return m_editorAvatarNames[male ? 0 : 1];
    }

    public AvatarData GetEditorAvatar(bool male) {
        return male ? m_editorAvatarMale : m_editorAvatarFemale;
    }

    public void SetEditorAvatarName(bool male, string name) {
        m_editorAvatarNames[male ? 0 : 1] = name;
    }

    public void SetEditorAvatar(bool male, AvatarData avatar) {
        if (male) {
            m_editorAvatarMale = avatar;
        } else {
            m_editorAvatarFemale = avatar;
        }
    }

    //----------------------
    //  TOURNAMENTS
    //----------------------

    //return true if we are playing the final of the tournament
    public bool IsTournamentFinal() {
        int playedMatches = SceneSingleton<GameCommon>.Instance.GetTournamentResults().Count;
        // A knockout of n teams plays n - 1 matches, the last being the final, so the final is
        // current once n - 2 results exist; with 8 teams, that is after 6 results.
        int matchesBeforeFinal = SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount-2;

        return playedMatches == matchesBeforeFinal;
    }

    public void SetTournamentPlayerCount(float value) {
        // Slider value 0 means one player, so one is added.
        m_tournamentPlayerCount = ((int)value) + 1;
    }

    public void SetTournamentTeamCount(float value) {
        // Team count is 2^(value + 2), so slider values 0, 1 and 2 give 4, 8 and 16 teams; the
        // composition and draw arrays are then reallocated, dropping earlier slots.
        m_tournamentTeamCount = (int)Mathf.Pow(2, value + 2);
        m_tournamentTeamComposition = new int[m_tournamentTeamCount * 2];
        m_tournamentTeamsInDraw = new int[m_tournamentTeamCount];
    }

    public void SetTournamentAvatar(int index, string avatarName, AvatarData avatarData) {
        // Overwrites an existing index; otherwise appends both the data and the name, so new
        // entries should be added in index order.
        if (m_tournamentAvatars.Count > index) {
            m_tournamentAvatars[index] = avatarData;
            m_tournamentAvatarNames[index] = avatarName;

        } else {
            m_tournamentAvatars.Add(avatarData);
            m_tournamentAvatarNames.Add(avatarName);
        }
    }

    public void GetTournamentAvatar(int index, out string avatarName, out AvatarData avatarData) {
        avatarName = m_tournamentAvatarNames[index];
        avatarData = m_tournamentAvatars[index];
    }

    public void SetTournamentTeamSlot(int slotIndex, int playerIndex) {
        m_tournamentTeamComposition[slotIndex] = playerIndex;
    }

    public int GetTournamentTeamSlot(int slotIndex) {
        return m_tournamentTeamComposition[slotIndex];
    }

    public void SetTournamentTeamsInDraw(int[] draw) {
        m_tournamentTeamsInDraw = draw;
    }

    public int[] GetTournamentTeamsInDraw() {
        return m_tournamentTeamsInDraw;
    }

    public AvatarData GetTournamentAvatarData(int playerIndex) {
        return m_tournamentAvatars[playerIndex];
    }

    public string GetTournamentPlayerName(int playerIndex) {
        return m_tournamentAvatarNames[playerIndex];
    }

    public void ResetTournametProgress() {
        m_tournamentWinners.Clear();
        m_tournamentResults.Clear();

    }

    public List<bool> GetTournamentResults() {
        return m_tournamentResults;
    }

    public List<int> GetTournamentWinners() {
        return m_tournamentWinners;
    }

    public void AddTournamentResult(bool value) {
        m_tournamentResults.Add(value);
        // The match index is the winners count before this add, so the winner is team 1 of that
        // match when value is true and team 0 otherwise.
        m_tournamentWinners.Add(GetTeamInMatch(m_tournamentWinners.Count, value ? 1 : 0));
    }

    public int GetTeamInMatch(int matchIndex, int teamIndex) {
        // Matches below teamCount / 2 are first-round and read the draw directly; with 8 teams,
        // match 2's team 1 is draw[5].
        if (matchIndex < m_tournamentTeamCount / 2) {
            return GetTournamentTeamsInDraw()[matchIndex * 2 + teamIndex];
        } else if (matchIndex == m_tournamentTeamCount - 1) {
            return GetTournamentWinners()[matchIndex - 1 - 2 + teamIndex];
        } else {
          // Later matches pair consecutive earlier winners at (m - teamCount / 2) * 2 + teamIndex;
          // with 8 teams, match 4 takes the winners of matches 0 and 1, and match 6, the final,
          // takes winners[4] and winners[5].
          return GetTournamentWinners()[(matchIndex - m_tournamentTeamCount / 2) * 2 + teamIndex];
        }
    }

    public int GetIndexOfTeamInDraw(int team) {
        // Returns -1 when the team is not in the draw.
        return Array.IndexOf(m_tournamentTeamsInDraw, team);
    }


    //-----
    //---GAME MODE
    //----
    public bool IsStoryMode() {
        return m_iMode == eGameMode.StoryMode;
    }

    public bool IsTournament() {
        return m_iMode == eGameMode.Tournament;
    }

    public bool IsBlastMode() {
        return m_blastMode;
    }

    public void ResetGameMode() {
        m_iMode = eGameMode.None;
        // The blast flag is held apart from the mode enum, so it is cleared here but not changed
        // by SetGameMode.
        m_blastMode = false;
    }

    public void SetGameMode(eGameMode gameMode) {
        m_iMode = gameMode;
    }

    public void SetGameModeQuickMatch() {
        SetGameMode(eGameMode.QuickMatch);
    }

    public void SetGameModeStoryMode() {
        SetGameMode(eGameMode.StoryMode);
    }

    public void SetGameModeTournament() {
        SetGameMode(eGameMode.Tournament);
    }

    public void SetGameModeSuperBlast() {
        m_blastMode = true;
    }

    public string[] m_scenes;
    public string m_sSceneToLoad;

    public void SetRandomScene() {
        m_sSceneToLoad = UnityUtils.getRandom(m_scenes);
    }

    public int GetTournamentRounds() {
        // The number of rounds is log2 of the team count, truncated to int, so 16 teams give 4.
        return (int)Mathf.Log( m_tournamentTeamCount, 2);
    }

    public int GetTournamentRound() {
        // Subtracts each round's match count (teamCount / 2, then halving) from the results played
        // to find the zero-based current round. With 8 teams and 5 results, 5 >= 4 leaves 1 and
        // gives round 1, and then 1 < 2 stops the loop, so the answer is round 1.
        int toPlay = m_tournamentResults.Count;
        int remaining = m_tournamentTeamCount / 2;

        int round = 0;

        while (remaining > 0 && toPlay >= remaining) {
            round++;
            toPlay -= remaining;
            remaining /= 2;
        }

        return round;
    }

    public bool[] m_tnmtRemapped = new bool[16];
    public int[] m_tnmtRemapHit = new int[16];
    public int[] m_tnmtRemapPass = new int[16];
    public int[] m_tnmtRemapAlt = new int[16];
    public int[] m_tnmtRemapJump = new int[16];

    public Dictionary<Guid, int[]> m_defaultActions = new Dictionary<Guid, int[]>();

    #endregion




}
