/*
 * Lets a newly joining controller take over one AI-controlled player. activate collects the AI
 * players, orders them left to right on screen and shows a selector on the first one. update moves
 * the selector with left and right, wrapping at the ends. On submit, it turns the chosen AI into a
 * human player, applies partner difficulty to an AI teammate, updates the score report name and
 * changes to m_oNextState. The two private lists are parallel and must stay index-aligned.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewPlayerJoins : StateBehavior
{
    public MachineState m_oNextState;
    public Transform m_oSelector;

    /// <summary>
    /// Index into m_aoNonSelectedPlayers of the player under the selector.
    /// </summary>
    private int m_iCurrentPlayer;
    private int m_iJoiningPlayerIndex;
    private List<PlayerEntity> m_aoNonSelectedPlayers = new List<PlayerEntity>();
    /// <summary>
    /// Slot index for each entry of m_aoNonSelectedPlayers. Left team members use 0 upward and
    /// right team members use 2 upward.
    /// </summary>
    private List<int> m_aiPlayerIndexes = new List<int>();

    public override void activate()
    {
        base.activate();

        m_iJoiningPlayerIndex = SceneSingleton<RewiredManager>.Instance.GetJoiningPlayerIndex();

        m_aoNonSelectedPlayers.Clear();
        m_aiPlayerIndexes.Clear();

        for (int i = 0; i < StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft.Count; ++i)
            if (StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft[i].m_iTeam == eTeam.AIs)
                addOrdered(StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft[i], i);

        // Right team AIs are offered only outside story mode.
        if (!SceneSingleton<GameCommon>.Instance.IsStoryMode())
        {
            for (int i = 0; i < StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight.Count; ++i)
                if (StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight[i].m_iTeam == eTeam.AIs)
                    addOrdered(StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight[i], 2 + i);
        }

        // With no candidates, the selector stays hidden and the current index is not reset.
        if (m_aoNonSelectedPlayers.Count == 0)
            return; //this should never happen, but just in case.

        m_oSelector.gameObject.SetActive(true);
        m_iCurrentPlayer = 0;
        m_oSelector.position = m_aoNonSelectedPlayers[m_iCurrentPlayer].transform.position;
    }

    /// <summary>
    /// Insertion sort by screen x: the player goes before the first entry that lies further right,
    /// so equal x keeps arrival order, and both lists get the same insert. For example, screen x
    /// values 300, 100 and 200 end up ordered 100, 200, 300.
    /// </summary>
    void addOrdered(PlayerEntity _oPlayer, int index)
    {
        // The camera named camera3D is looked up on every call and must exist.
        Camera oTargetCamera = GameObject.Find("camera3D").GetComponent<Camera>();

        Vector3 playerPosition = oTargetCamera.WorldToScreenPoint(_oPlayer.transform.position);
        for (int i = 0; i < m_aoNonSelectedPlayers.Count; ++i)
        {
            Vector3 otherPlayerPosition = oTargetCamera.WorldToScreenPoint(m_aoNonSelectedPlayers[i].transform.position);
            if (playerPosition.x < otherPlayerPosition.x)
            {
                m_aoNonSelectedPlayers.Insert(i, _oPlayer);
                m_aiPlayerIndexes.Insert(i, index);
                return;
            }
        }

        m_aoNonSelectedPlayers.Add(_oPlayer);
        m_aiPlayerIndexes.Add(index);
    }

    public override void update()
    {
        base.update();

        int prevCurrent = m_iCurrentPlayer;
        // Right steps forward and wraps from the last entry to 0. With 3 candidates, index 2
        // becomes 0.
        if (SceneSingleton<RewiredManager>.Instance.GetActionDown(m_iJoiningPlayerIndex, "right"))
            m_iCurrentPlayer = (m_iCurrentPlayer + 1) % m_aoNonSelectedPlayers.Count;

        if (SceneSingleton<RewiredManager>.Instance.GetActionDown(m_iJoiningPlayerIndex, "left"))
        {
            // Left steps back and wraps, so with 3 candidates index 0 becomes 2.
            m_iCurrentPlayer--;
            if (m_iCurrentPlayer < 0)
                m_iCurrentPlayer += m_aoNonSelectedPlayers.Count;
        }

        // The selector follows the chosen player every frame. The move sound plays only when the
        // index changed.
        m_oSelector.position = m_aoNonSelectedPlayers[m_iCurrentPlayer].transform.position;
        if (prevCurrent != m_iCurrentPlayer)
            AudioHelper.PlayUIMove();

        if (SceneSingleton<RewiredManager>.Instance.GetActionDown(m_iJoiningPlayerIndex, "UISubmit") || SceneSingleton<RewiredManager>.Instance.GetActionDown(m_iJoiningPlayerIndex, "UIStart"))
        {
            AudioHelper.PlayUISelect();

            var player = m_aoNonSelectedPlayers[m_iCurrentPlayer];

            player.m_iTeam = eTeam.Players;
            player.m_iPlayerIndex = m_iJoiningPlayerIndex;
            player.initializePlayerOrAI();

            // Each team is treated as two entries, so (i + 1) % 2 picks the teammate: 1 for 0 and
            // 0 for 1. A teammate whose player index is -1 gets partner difficulty applied.
            for (int i = 0; i < StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft.Count; ++i)
            {
                if (StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft[i] == player)
                {
                    var otherLeftPlayer = StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft[(i + 1) % 2];
                    if (otherLeftPlayer.m_iPlayerIndex == -1)
                        SceneSingleton<AITierManager>.Instance.ApplyPartnerDifficulty(otherLeftPlayer);
                }
            }

            for (int i = 0; i < StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight.Count; ++i)
            {
                if (StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight[i] == player)
                {
                    var otherRightPlayer = StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight[(i + 1) % 2];
                    if (otherRightPlayer.m_iPlayerIndex == -1)
                        SceneSingleton<AITierManager>.Instance.ApplyPartnerDifficulty(otherRightPlayer);
                }
            }

            // Reports the chosen player's slot index, not its position in the on-screen order.
            SceneSingleton<ScoreReport>.Instance.UpdatePlayerName(m_aiPlayerIndexes[m_iCurrentPlayer]);

            m_oOwnerMachine.changeGlobalState(m_oNextState);
        }
    }

    public override void deactivate()
    {
        base.deactivate();
        m_oSelector.gameObject.SetActive(false);
    }
}
