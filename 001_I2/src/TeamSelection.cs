/*
 * Splits four player slots into two teams of two before a match. m_teamComposition holds a player
 * index per [team, position], with -1 for an empty spot, and m_numPlayersInTeams counts only the
 * joined players that are placed. When that count reaches m_numPlayers, the unjoined players fill
 * the open spots, team 0 first. Left and right move each player between team 0, a center spot and
 * team 1. Once the teams are full, start or submit from any player hands the teams to GameCommon
 * and moves to m_nextState.
 */
using Rewired;
using UnityEngine;

public class TeamSelection : StateBehavior
{
    public MachineState m_nextState;
    public MachineState m_previousState;

    [SerializeField]
    private GameObject[] m_silhouettes;

    private int[,] m_teamComposition;
    /// <summary>
    /// Counts joined players only; unjoined players can be placed without being counted.
    /// </summary>
    private int m_numPlayersInTeams;
    private int m_numPlayers;

    private bool m_initPage = true;

    public override void activate()
    {
        base.activate();

        if (m_initPage)
        {
            m_teamComposition = new int[2, 2] { { -1, -1 }, { -1, -1 } };
            m_numPlayersInTeams = 0;
            m_numPlayers = SceneSingleton<RewiredManager>.Instance.GetPlayerCount();
            for (int i = 0; i < 4; ++i)
            {
                // Fresh entry: players 0 and 1 go to team 0, players 2 and 3 to team 1.
                CheckJoinTeam(i >= 2 ? 1 : 0, i);
            }
        }
        else if (m_numPlayers == m_numPlayersInTeams)
        {
            // Coming back with the teams complete puts each avatar back on its team spot.
            for (int i = 0; i < 2; ++i)
            {
                for (int j = 0; j < 2; ++j)
                {
                    SceneSingleton<MenuVisuals>.Instance.MoveAvatarToTeam(m_teamComposition[i, j], i, j);
                }
            }
        }

        m_initPage = false;
    }

    public override void deactivate()
    {
    }

    public override void update()
    {
        base.update();

        // Fullness before this frame's moves, compared with the value after them to detect a
        // change.
        bool isTeamFull = m_numPlayersInTeams == m_numPlayers;

        for (int i = 0; i < 4; ++i)
        {
            if (SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UILeft"))
            {
                // Short-circuit: a player in team 1 only leaves to the center, and a second left
                // then joins team 0; right works the same way toward team 1.
                if (CheckLeaveTeam(1, i) || CheckJoinTeam(0, i))
                {
                    AudioHelper.PlayUIMoveWeak();
                }
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UIRight"))
            {
                if (CheckLeaveTeam(0, i) || CheckJoinTeam(1, i))
                {
                    AudioHelper.PlayUIMoveWeak();
                }
            }
        }

        bool nextIsTeamFull = m_numPlayersInTeams == m_numPlayers;

        if (nextIsTeamFull)
        {
            if (isTeamFull == false)
            {
                for (int i = 0; i < 4; ++i)
                {
                    // On becoming full, unjoined players fill the empty spots, trying team 0
                    // first.
                    if (!SceneSingleton<RewiredManager>.Instance.IsPlayerJoined(i) && !CheckJoinTeam(0, i))
                    {
                        CheckJoinTeam(1, i);
                    }
                }
            }

            // Only continue if all players are 'ready'
            for (int i = 0; i < 4; ++i)
            {
                if (SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UIStart") || 
                    SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UISubmit"))
                {
                    Continue();
                }
            }
        }
        else if (isTeamFull)
        {
            // When a joined player leaves a full lineup, the unjoined players are taken out of
            // both teams again.
            for (int i = 0; i < 4; ++i)
            {
                if (!SceneSingleton<RewiredManager>.Instance.IsPlayerJoined(i) && !CheckLeaveTeam(0, i))
                {
                    CheckLeaveTeam(1, i);
                }
            }        
        }

        for (int team = 0; team < 2; ++team)
        {
            for (int pos = 0; pos < 2; ++pos)
            {
                // One silhouette per spot, indexed team * 2 + pos, shown while that spot is empty.
                m_silhouettes[team * 2 + pos].SetActive(m_teamComposition[team, pos] == -1);
            }
        }

        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
        {
            // Back sets m_initPage, so the next entry rebuilds the default teams.
            Back();

            m_oOwnerMachine.changeGlobalState(m_previousState);
        }
    }

    private void Continue()
    {
        AudioHelper.PlayUISelectStrong();

        SceneSingleton<GameCommon>.Instance.SetTeams(m_teamComposition);

        m_oOwnerMachine.changeGlobalState(m_nextState);
    }
    
    private void Back()
    {
        AudioHelper.PlayUIBack();

        m_initPage = true;
    }

    /// <summary>
    /// Clears the player's spot in that team and moves the avatar to the center; returns false if
    /// the player was not in the team.
    /// </summary>
    private bool CheckLeaveTeam(int teamIndex, int playerIndex)
    {
        for (int i = 0; i < 2; ++i)
        {
            if (m_teamComposition[teamIndex, i] == playerIndex)
            {
                m_teamComposition[teamIndex, i] = -1;
                SceneSingleton<MenuVisuals>.Instance.MoveAvatarToTeamCenter(playerIndex);
                if (SceneSingleton<RewiredManager>.Instance.IsPlayerJoined(playerIndex))
                {
                    --m_numPlayersInTeams;
                }
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false if the player is already in this team or both spots are taken; otherwise fills
    /// the first free spot.
    /// </summary>
    private bool CheckJoinTeam(int teamIndex, int playerIndex)
    {
        for (int i = 0; i < 2; ++i)
        {
            if (m_teamComposition[teamIndex, i] == playerIndex)
            {
                return false;
            }
        }

        for (int i = 0; i < 2; ++i)
        {
            if (m_teamComposition[teamIndex, i] == -1)
            {
                m_teamComposition[teamIndex, i] = playerIndex;
                SceneSingleton<MenuVisuals>.Instance.MoveAvatarToTeam(playerIndex, teamIndex, i);
                if (SceneSingleton<RewiredManager>.Instance.IsPlayerJoined(playerIndex))
                {
                    ++m_numPlayersInTeams;
                }
                return true;
            }
        }

        return false;
    }
}
