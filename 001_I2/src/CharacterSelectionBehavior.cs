/*
 * Runs the character-selection menu state, where up to four player slots each browse a paged grid
 * of avatars and move between NotJoined, Selecting and Ready. Each slot keeps a cursor inside its
 * current page and a page number, and the flat avatar index is page * m_maxCols * m_maxRows +
 * cursor. That index drives the grid buttons, the marker position, the shown avatar and the saved
 * choice. update polls input per slot every frame, and once player 0 is Ready it can also steer
 * one unjoined slot through m_changingOtherIndex. When no slot is Selecting, submit from a Ready
 * slot calls Next, and the machine moves to m_nextState after m_timer finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using TMPro;

public class CharacterSelectionBehavior : StateBehavior
{
    /// <summary>
    /// Selection stage of each slot; only Selecting shows the cursor marker, the grid buttons and
    /// the page marker (see SetPlayerState).
    /// </summary>
    private enum ePlayerState
    {
        NotJoined,
        Selecting,
        Ready
    }

    public int m_maxCols = 3;
    public int m_maxRows = 3;
    public GameObject m_sourceButton;
    public Vector2 m_buttonDelta;
    /// <summary>
    /// Button grid indexed [player, col, row], filled once by CreateButtons with m_maxCols *
    /// m_maxRows clones per slot.
    /// </summary>
    private GameObject[,,] m_buttons;

    /// <summary>
    /// Horizontal offset between the grids of neighbouring slots. Buttons and markers both use it,
    /// so a slot's marker lands on that slot's buttons.
    /// </summary>
    public float m_playerDelta;

    public MachineState m_nextState;
    public MachineState m_prevState;
    public MachineState m_blastState;

    public RectTransform[] m_markers;
    public TextMeshProUGUI[] m_joinTexts;
    public TextMeshProUGUI[] m_readyTexts;
    public TextMeshProUGUI[] m_pressAToContinueTexts;
    public Transform m_markerInRandom;
    public TextMeshProUGUI m_otherCharactersText;

    public string m_idleAnim;
    public string m_joinedAnim;
    public string m_selectedAnim;
    public string m_allSelectedAnim;

    /// <summary>
    /// Position of slot 0's marker; UpdateMarker offsets every slot's marker from it.
    /// </summary>
    private Vector3 m_markerInitPos;

    // Avatar selection
    List<string> m_allNames = new List<string>();
    /// <summary>
    /// m_allNames, m_allAvatars and m_allTypes are parallel lists filled together by
    /// ReadAllAvatars, so one flat index addresses all three.
    /// </summary>
    List<AvatarData> m_allAvatars = new List<AvatarData>();
    List<Avatar.eAvatarType> m_allTypes = new List<Avatar.eAvatarType>();
    public PageMarker[] m_pageMarker;

    /// <summary>
    /// Number of grid pages, rounded up so a partial last page counts.
    /// </summary>
    int m_numPages;
    /// <summary>
    /// Position of each slot inside its current page, row-major: cursor = row * m_maxCols + col.
    /// </summary>
    int[] m_cursors = new int[4];
    int[] m_currentPages = new int[4];
    /// <summary>
    /// Number of filled buttons on each slot's current page. It is m_maxCols * m_maxRows except on
    /// the last page, is set by FillButtons and clamps cursor moves.
    /// </summary>
    int[] m_buttonCount = new int[4];

    /// <summary>
    /// Stored states only. The slot that player 0 steers keeps NotJoined here even while it is
    /// shown as Selecting.
    /// </summary>
    ePlayerState[] m_playerStates = new ePlayerState[4];

    /// <summary>
    /// True until the first activate finishes and again after Back. While it is true, activate
    /// rereads the avatars and the join and move sounds stay silent.
    /// </summary>
    bool m_initPage = true;

    Timer m_timer = new Timer(0.0f);
    /// <summary>
    /// Set by Next; after that update ignores all input and only waits for m_timer.
    /// </summary>
    bool m_done;

    /// <summary>
    /// Slot (1 to 3) whose avatar player 0 is choosing for an unjoined player, or -1 when there is
    /// none.
    /// </summary>
    int m_changingOtherIndex = -1;

    protected override void Awake()
    {
        base.Awake();

        // Has to be allocated before CreateButtons, which fills it.
        m_buttons = new GameObject[4, m_maxCols, m_maxRows];
        m_markerInitPos = m_markers[0].transform.position;

        System.Array.Clear(m_cursors, 0, m_cursors.Length);
        System.Array.Clear(m_currentPages, 0, m_currentPages.Length);

        CreateButtons();
    }

    public override void activate()
    {
        base.activate();

        m_done = false;

        SceneSingleton<RewiredManager>.Instance.AllowPlayerJoining(true);

        SceneSingleton<MenuVisuals>.Instance.SetAvatarsVisible(true);
        SceneSingleton<MenuVisuals>.Instance.MoveAvatarsToCharacterSelection();

        // The avatar lists are read only on a fresh entry, not when returning from a later state.
        if (m_initPage)
        {
            ReadAllAvatars();
        }

        for (int i = 0; i < 4; ++i)
        {
            // With no saved name, slot i defaults to avatar i.
            int avatarIndex = i;

            if (SceneSingleton<DataManager>.Instance.m_saveData.m_avatarNames[i].Length > 0)
            {
                int index = m_allNames.IndexOf(SceneSingleton<DataManager>.Instance.m_saveData.m_avatarNames[i]);
                if (index >= 0)
                {
                    avatarIndex = index; // Need to keep index in case the file is missing (files are needed to get the alt avatars).

                    // Check if the index matches the avatar type...
                    if (avatarIndex >= 0 && avatarIndex < m_allTypes.Count && m_allTypes[avatarIndex] != SceneSingleton<DataManager>.Instance.m_saveData.m_avatarTypes[i])
                    {
                        // ...if it doesn't it might be an alt avatar. Try finding the last version.
                        avatarIndex = m_allNames.LastIndexOf(SceneSingleton<DataManager>.Instance.m_saveData.m_avatarNames[i]);
                    }
                }
            }

            // Splits the flat index into cursor and page; with a 3 by 3 grid, index 11 gives
            // cursor 2 on page 1.
            m_cursors[i] = avatarIndex % (m_maxRows * m_maxCols);
            m_currentPages[i] = avatarIndex / (m_maxRows * m_maxCols);

            UpdateMarker(i);

            // With anim false the avatar is shown but the save data is not written back.
            SetPlayerAvatarToCursor(i, false);
            // The old state is whatever is stored, so a slot that stays NotJoined still has its
            // visuals and AI control refreshed.
            SetPlayerState(i, m_playerStates[i], (SceneSingleton<RewiredManager>.Instance.IsPlayerJoined(i) ? ePlayerState.Selecting : ePlayerState.NotJoined));

            m_pressAToContinueTexts[i].enabled = false;
        }

        // Cleared only after the loop, so the restore above plays no join or move sound on a fresh
        // entry.
        m_initPage = false;

        SceneSingleton<RewiredManager>.Instance.RequirePlayingPlayers(false);
    }

    public override void deactivate()
    {
        base.deactivate();

        SceneSingleton<RewiredManager>.Instance.AllowPlayerJoining(false);
    }

    public override void update()
    {
        base.update();

        if (!m_done)
        {
            // Only player 0 leaves the screen this way, and only while Selecting; the other slots
            // use cancel to drop out instead (see below).
            if (m_playerStates[0] == ePlayerState.Selecting && SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
            {
                Back();
            }

            for (int i = 0; i < 4; ++i)
            {
                // The prompt shows only when no stored state is Selecting, which is also when
                // submit from a Ready slot calls Next.
                m_pressAToContinueTexts[i].enabled = m_playerStates[i] == ePlayerState.Ready && !IsAnyPlayerSelecting();

                //////////////////////////////////////////////////////////////////////////
                // J O I N I N G
                if (!SceneSingleton<RewiredManager>.Instance.IsPlayerJoined(i))
                {
                    // A player who dropped out is set back to NotJoined, which also gives the
                    // avatar back to AI.
                    if (m_playerStates[i] != ePlayerState.NotJoined)
                    {
                        SetPlayerState(i, m_playerStates[i], ePlayerState.NotJoined);
                    }

                    // Unjoined slots are skipped unless player 0 is steering them.
                    if (m_changingOtherIndex != i)
                    {
                        continue;
                    }
                }
                else if (i == m_changingOtherIndex)
                {
                    // A real player joining in the steered slot takes it over, which ends player
                    // 0's control.
                    m_changingOtherIndex = -1;
                }
                //////////////////////////////////////////////////////////////////////////

                int playerIndex = i;
                if (m_changingOtherIndex == i)
                {
                    // Input for a steered slot is read from player 0's controller.
                    playerIndex = 0;
                }

                bool changed = false;

                //////////////////////////////////////////////////////////////////////////
                // S T A T E
                if (m_playerStates[i] == ePlayerState.NotJoined && m_changingOtherIndex != i)
                {
                    // Only a joined player gets here, since unjoined slots were skipped above;
                    // joining goes straight to Selecting.
                    SetPlayerState(i, ePlayerState.NotJoined, ePlayerState.Selecting);
                }
                else if (m_playerStates[i] == ePlayerState.Selecting || m_changingOtherIndex == i)
                {
                    //////////////////////////////////////////////////////////////////////////
                    // I N P U T
                    if (SceneSingleton<RewiredManager>.Instance.GetActionDown(playerIndex, "UIRandom"))
                    {
                        // Random pick: the marker parks on the random spot and the stored avatar
                        // index becomes -1, so the next grid move always counts as a change.
                        SceneSingleton<MenuVisuals>.Instance.RandomizeAvatar(i);
                        UpdateMarkerToRandom(i);
                        SceneSingleton<GameCommon>.Instance.SetPlayerAvatarIndex(i, -1);

                        AudioHelper.PlayUIMoveWeak();
                    }
                    else if (SceneSingleton<RewiredManager>.Instance.GetActionRepeating(playerIndex, "UILeft"))
                    {
                        // Left from the first cell goes to the last cell of the previous page,
                        // which is always full because only the last page can be partial.
                        if (m_cursors[i] == 0 && m_currentPages[i] > 0)
                        {
                            PageUp(i);
                            m_cursors[i] = m_maxCols * m_maxRows - 1;
                        }
                        else if (m_cursors[i] > 0)
                        {
                            --m_cursors[i];
                        }

                        changed = true;
                    }
                    else if (SceneSingleton<RewiredManager>.Instance.GetActionRepeating(playerIndex, "UIRight"))
                    {
                        // Right past the last filled button goes to the first cell of the next
                        // page.
                        if (m_cursors[i] < m_buttonCount[i] - 1)
                        {
                            ++m_cursors[i];
                        }
                        else if (m_currentPages[i] < m_numPages - 1)
                        {
                            PageDown(i);
                            m_cursors[i] = 0;
                        }

                        changed = true;
                    }
                    else if (SceneSingleton<RewiredManager>.Instance.GetActionRepeating(playerIndex, "UIDown"))
                    {
                        // Integer division already gives the row here. From the bottom row, if
                        // there is a next page, the cursor keeps its column in the top row: on a 3
                        // by 3 grid cursor 7 becomes 1, and PageDown then clamps it if the last
                        // page is short.
                        if (Mathf.CeilToInt(m_cursors[i] / m_maxCols) == m_maxRows - 1)
                        {
                            if (m_currentPages[i] < m_numPages - 1)
                            {
                                m_cursors[i] -= m_maxCols * (m_maxRows - 1);
                                PageDown(i);
                            }
                        }
                        else
                        {
                            // Otherwise the cursor moves one row down, clamped to the last filled
                            // button: on a page with 5 buttons, cursor 1 becomes 4 and cursor 3
                            // becomes 4 instead of 6.
                            m_cursors[i] = Mathf.Min(m_cursors[i] + m_maxCols, m_buttonCount[i] - 1);
                        }

                        changed = true;
                    }
                    else if (SceneSingleton<RewiredManager>.Instance.GetActionRepeating(playerIndex, "UIUp"))
                    {
                        // From the top row the cursor moves to the same column in the bottom row
                        // of the previous page; with no previous page it stays where it is.
                        if (m_cursors[i] < m_maxCols)
                        {
                            if (PageUp(i))
                            {
                                m_cursors[i] += m_maxCols * (m_maxRows - 1);
                            }
                        }
                        else
                        {
                            // Here cursor >= m_maxCols, so this equals cursor - m_maxCols; with 9
                            // buttons, cursor 4 gives (4 - 3 + 9) % 9 = 1.
                            m_cursors[i] = (m_cursors[i] - m_maxCols + m_buttonCount[i]) % m_buttonCount[i];
                        }

                        changed = true;
                    }
                    else if (SceneSingleton<RewiredManager>.Instance.GetActionDown(playerIndex, "UIPageDown"))
                    {
                        if (PageDown(i))
                        {
                            changed = true;
                        }
                    }
                    else if (SceneSingleton<RewiredManager>.Instance.GetActionDown(playerIndex, "UIPageUp"))
                    {
                        if (PageUp(i))
                        {
                            changed = true;
                        }
                    }
                    else if (m_playerStates[i] == ePlayerState.Selecting)
                    {
                        // Submit and cancel are checked only for a stored Selecting state, so a
                        // slot steered by player 0 can be browsed but never set Ready or removed.
                        if (SceneSingleton<RewiredManager>.Instance.GetActionDown(playerIndex, "UISubmit") || 
                            SceneSingleton<RewiredManager>.Instance.GetActionDown(playerIndex, "UIStart"))
                        {
                            AudioHelper.PlayUISelect();
                            SetPlayerState(i, ePlayerState.Selecting, ePlayerState.Ready);
                        }
                        else
                        if (SceneSingleton<RewiredManager>.Instance.GetActionDown(playerIndex, "UICancel") && i != 0)
                        {
                            // Player 0 cannot drop out this way; its cancel goes to Back at the
                            // top of update.
                            AudioHelper.PlayUIBack();
                            SetPlayerState(i, ePlayerState.Selecting, ePlayerState.NotJoined);
                        }
                    }
                    //////////////////////////////////////////////////////////////////////////
                }
                else if (m_playerStates[i] == ePlayerState.Ready)
                {
                    // Submit from a Ready slot starts the match only when no slot is still
                    // Selecting.
                    if (!IsAnyPlayerSelecting())
                    {
                        
                        if (SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UISubmit") || 
                            SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UIStart"))
                        {
                            Next();
                            // continue skips only this slot's marker update; the loop still
                            // handles the remaining slots this frame.
                            continue;
                        }

                    }

                    if (SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UICancel"))
                    {
                        AudioHelper.PlayUIBack();
                        SetPlayerState(i, ePlayerState.Ready, ePlayerState.Selecting);

                        // When player 0 goes back to Selecting, the steered slot is shown as
                        // NotJoined again and steering ends.
                        if (i == 0 && m_changingOtherIndex > 0)
                        {
                            SetPlayerState(m_changingOtherIndex, ePlayerState.Selecting, ePlayerState.NotJoined, false);
                            m_changingOtherIndex = -1;
                        }
                    }
                }
                //////////////////////////////////////////////////////////////////////////

                if (changed)
                {
                    UpdateMarker(i);
                    SetPlayerAvatarToCursor(i);
                }
            }

            if (m_playerStates[0] == ePlayerState.Ready)
            {
                if (m_changingOtherIndex > 0)
                {
                    // UIDelete moves steering to the next unjoined slot. The current slot still
                    // holds NotJoined in m_playerStates, so the wrapping search finds at least
                    // that same slot and does not return 0 here.
                    if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIDelete"))
                    {
                        SetPlayerState(m_changingOtherIndex, ePlayerState.Selecting, ePlayerState.NotJoined, false);
                        m_changingOtherIndex = GetNextNotJoinedPlayer(m_changingOtherIndex);
                        SetPlayerState(m_changingOtherIndex, ePlayerState.NotJoined, ePlayerState.Selecting, false);
                    }
                }
                else
                {
                    if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIRandom"))
                    {
                        // UIRandom gives each unjoined slot from 1 to 3 a random avatar. The flat
                        // index is split into page and cursor, so on a 3 by 3 grid 20 gives page
                        // 2, cursor 2.
                        for (int i = 1; i < 4; ++i)
                        {
                            if (m_playerStates[i] == ePlayerState.NotJoined)
                            {
                                int rand = RandomUtils.getInt("avatar", 0, m_allAvatars.Count);
                                m_currentPages[i] = rand / (m_maxCols * m_maxRows);
                                m_cursors[i] = rand - m_currentPages[i] * m_maxCols * m_maxRows;
                                UpdateMarker(i);
                                SetPlayerAvatarToCursor(i);
                            }
                        }
                    }
                    else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIDelete"))
                    {
                        // Starts steering the first unjoined slot after 0; a result of 0 means no
                        // slot is free and nothing happens.
                        m_changingOtherIndex = GetNextNotJoinedPlayer(0);
                        if (m_changingOtherIndex > 0)
                        {
                            SetPlayerState(m_changingOtherIndex, ePlayerState.NotJoined, ePlayerState.Selecting, false);
                        }
                    }
                }
            }
            else
            {
                // Steering lasts only while player 0 is Ready.
                m_changingOtherIndex = -1;
            }
        }
        else if (m_timer.IsFinished())
        {
            // Reached only after Next, once m_timer reports it has finished.
            m_oOwnerMachine.changeGlobalState(m_nextState);
        }
    }

    /// <summary>
    /// Checks the slots after playerIndex for at most three steps, wrapping from 3 back to 1 and
    /// never visiting 0; starting from 0 it checks 1, 2 and 3. Returns 0 when none of them is
    /// NotJoined.
    /// </summary>
    private int GetNextNotJoinedPlayer(int playerIndex)
    {
        for (int i = 1; i < 4; ++i)
        {
            ++playerIndex;
            if (playerIndex >= m_playerStates.Length)
            {
                playerIndex = 1;
            }

            if (m_playerStates[playerIndex] == ePlayerState.NotJoined)
            {
                return playerIndex;
            }
        }

        return 0;
    }

    /// <summary>
    /// Uses the same layout as CreateButtons: with 3 columns, cursor 5 is column 2, row 1.
    /// </summary>
    private void UpdateMarker(int playerIndex)
    {
        int col = m_cursors[playerIndex] % m_maxCols;
        int row = m_cursors[playerIndex] / m_maxCols;

        m_markers[playerIndex].transform.position = m_markerInitPos + 
            new Vector3(m_playerDelta * playerIndex + m_buttonDelta.x * col, m_buttonDelta.y * row, 0f);
    }

    private void UpdateMarkerToRandom(int playerIndex)
    {
        m_markers[playerIndex].transform.position = m_markerInRandom.position + 
            new Vector3(m_playerDelta * playerIndex, 0.0f, 0.0f);    
    }

    /// <summary>
    /// Reads stored states only, so a slot shown as Selecting through steering does not hold back
    /// Next.
    /// </summary>
    private bool IsAnyPlayerSelecting()
    {
        for (int i = 0; i < 4; ++i)
        {
            if (m_playerStates[i] == ePlayerState.Selecting)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sets the marker, join text, page marker, buttons, ready text and avatar control to match
    /// newState. With realChange false only the visuals change: the state is not stored and
    /// SetHuman is skipped. This is how the slot player 0 steers is shown.
    /// </summary>
    private void SetPlayerState(int playerIndex, ePlayerState oldState, ePlayerState newState, bool realChange = true)
    {
        switch (oldState)
        {
            // The join sound plays when a slot leaves NotJoined, except during a fresh entry.
            case ePlayerState.NotJoined: if (!m_initPage && newState != ePlayerState.NotJoined) {  AudioHelper.PlayUISelect(); } break;
            case ePlayerState.Selecting: break;
            case ePlayerState.Ready: break;
        }

        m_markers[playerIndex].gameObject.SetActive(newState == ePlayerState.Selecting);
        m_joinTexts[playerIndex].enabled = newState == ePlayerState.NotJoined;
        m_pageMarker[playerIndex].SetVisible(newState == ePlayerState.Selecting);
    
        // Turns on every cell. FillButtons below then hides the cells past the avatar count, so
        // this has to come first.
        SetButtonsVisible(playerIndex, newState == ePlayerState.Selecting);

        m_readyTexts[playerIndex].enabled = newState == ePlayerState.Ready;
        if (playerIndex == 0)
        {
            // The hint about choosing other slots' characters shows exactly while player 0 is
            // Ready, when update handles its UIRandom and UIDelete.
            m_otherCharactersText.enabled = newState == ePlayerState.Ready;
        }

        switch (newState)
        {
            case ePlayerState.NotJoined:
                // Leaving gives the avatar to AI and releases the player in the input manager.
                SceneSingleton<MenuVisuals>.Instance.SetAI(playerIndex);
                SceneSingleton<RewiredManager>.Instance.PlayerLeaves(playerIndex);
                SceneSingleton<MenuVisuals>.Instance.PlayAnimationOnAvatar(playerIndex, m_idleAnim);
                break;
            case ePlayerState.Selecting:
                FillButtons(playerIndex, m_currentPages[playerIndex]);
                if (realChange)
                {
                    SceneSingleton<MenuVisuals>.Instance.SetHuman(playerIndex);
                }
                SceneSingleton<MenuVisuals>.Instance.PlayAnimationOnAvatar(playerIndex, m_joinedAnim);
                break;
            case ePlayerState.Ready:
                SceneSingleton<MenuVisuals>.Instance.PlayAnimationOnAvatar(playerIndex, m_selectedAnim);
                break;
        }

        if (realChange)
        {
            m_playerStates[playerIndex] = newState;
        }
    }

    private void SetPlayerAvatarToCursor(int playerIndex, bool anim = true)
    {
        // The flat index from page and cursor picks the name, data and type from the parallel
        // lists.
        int avatarIndex = m_currentPages[playerIndex] * m_maxCols * m_maxRows + m_cursors[playerIndex];
        SceneSingleton<MenuVisuals>.Instance.SetAvatar(playerIndex, m_allNames[avatarIndex], m_allAvatars[avatarIndex], anim);

        // Save data is written only on an animated change, not when activate restores an earlier
        // choice.
        if (anim)
        {
            SceneSingleton<DataManager>.Instance.m_saveData.m_avatarNames[playerIndex] = m_allNames[avatarIndex];
            SceneSingleton<DataManager>.Instance.m_saveData.m_avatarTypes[playerIndex] = m_allTypes[avatarIndex];
        }
        
        // The move sound plays only after the first entry, and only when the index differs from
        // the one GameCommon holds.
        if (!m_initPage && avatarIndex != SceneSingleton<GameCommon>.Instance.GetPlayerAvatarIndex(playerIndex))
        {
            AudioHelper.PlayUIMoveWeak();
        }

        SceneSingleton<GameCommon>.Instance.SetPlayerAvatarIndex(playerIndex, avatarIndex);
    }

    /// <summary>
    /// Clamps to the last page and returns false if the slot is already there. After refilling, the
    /// cursor is clamped to the new button count: with 20 avatars on 3 by 3 pages the last page has
    /// 2 buttons, so cursor 7 becomes 1.
    /// </summary>
    private bool PageDown(int playerIndex)
    {
        int newPage = Mathf.Min(m_numPages - 1, m_currentPages[playerIndex] + 1);
        if (newPage != m_currentPages[playerIndex])
        {
            m_currentPages[playerIndex] = newPage;
            FillButtons(playerIndex, m_currentPages[playerIndex]);

            m_cursors[playerIndex] = Mathf.Min(m_cursors[playerIndex], m_buttonCount[playerIndex] - 1);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Earlier pages are always full, so the cursor needs no clamp here.
    /// </summary>
    private bool PageUp(int playerIndex)
    {
        if (m_currentPages[playerIndex] > 0)
        {
            --m_currentPages[playerIndex];
            FillButtons(playerIndex, m_currentPages[playerIndex]);
            return true;
        }

        return false;
    }

    private void Next()
    {
        // Locks joining, sets quick match mode and starts m_timer; from then on update reads no
        // input and changes state when the timer finishes. RequirePlayingPlayers, turned off by
        // activate, is turned back on here.
        SceneSingleton<RewiredManager>.Instance.AllowPlayerJoining(false);

        AudioHelper.PlayUISelect();

        SceneSingleton<GameCommon>.Instance.SetGameMode(eGameMode.QuickMatch);
        m_done = true;
        m_timer.Start();

        for (int i = 0; i < 4; ++i)
        {
            SceneSingleton<MenuVisuals>.Instance.PlayAnimationOnAvatar(i, m_allSelectedAnim);
        }

        SceneSingleton<RewiredManager>.Instance.RequirePlayingPlayers(true);
    }

    private void Back()
    {
        AudioHelper.PlayUIBack();

        SceneSingleton<MenuVisuals>.Instance.SetAvatarsVisible(false);

        // Goes to the blast state in blast mode, otherwise to m_prevState. m_initPage is set so
        // that the next entry rereads the avatars and restores saved choices without sound.
        if (SceneSingleton<GameCommon>.Instance.IsBlastMode())
        {
            m_oOwnerMachine.changeGlobalState(m_blastState);
        }
        else
        {
            m_oOwnerMachine.changeGlobalState(m_prevState);
        }

        m_initPage = true;
    }

    /// <summary>
    /// Sets every cell of the slot's grid, filled or empty.
    /// </summary>
    public void SetButtonsVisible(int player, bool value)
    {
        for (int col = 0; col < m_maxCols; ++col)
        {
            for (int row = 0; row < m_maxRows; ++row)
            {
                m_buttons[player, col, row].SetActive(value);
            }
        }
    }

    private void ReadAllAvatars()
    {
        SceneSingleton<AvatarManager>.Instance.GetAllAvatars(ref m_allAvatars, ref m_allNames, ref m_allTypes);

        // Pages = ceil(count / cells); 20 avatars on a 3 by 3 grid give 3 pages.
        m_numPages = Mathf.CeilToInt(m_allNames.Count / (float)(m_maxRows * m_maxCols));
    }

    /// <summary>
    /// Clones m_sourceButton m_maxCols * m_maxRows times per slot under the same parent, offset by
    /// slot and cell. All clones stay hidden until a slot enters Selecting, and the source itself
    /// is hidden at the end.
    /// </summary>
    private void CreateButtons()
    {
        for (int player = 0; player < 4; ++player)
        {
            for (int col = 0; col < m_maxCols; ++col)
            {
                for (int row = 0; row < m_maxRows; ++row)
                {
                    GameObject button = GameObject.Instantiate(m_sourceButton, m_sourceButton.transform.parent);
                    m_buttons[player, col, row] = button;

                    button.transform.position = m_sourceButton.transform.position + 
                        new Vector3(m_playerDelta * player + m_buttonDelta.x * col, m_buttonDelta.y * row, 0f);
                    button.SetActive(false);
                    button.name = "Player" + player + "-" + col + "-" + row;
                }
            }
        }

        m_sourceButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets m_buttonCount: full pages hold every cell and the last page holds the rest, so page 2
    /// of 20 avatars on a 3 by 3 grid has 20 - 18 = 2. Cells map row-major to page * cells + row *
    /// m_maxCols + col, matching the cursor layout; cells past the end are hidden.
    /// </summary>
    private void FillButtons(int playerIndex, int page)
    {
        if (page < m_numPages - 1)
        {
            m_buttonCount[playerIndex] = m_maxCols * m_maxRows;
        }
        else
        {
            m_buttonCount[playerIndex] = m_allAvatars.Count - page * m_maxCols * m_maxRows;
        }

        m_pageMarker[playerIndex].UpdateMarker(m_currentPages[playerIndex], m_numPages);

        Transform cameraTransform = Camera.main.transform;

        for (int col = 0; col < m_maxCols; ++col)
        {
            for (int row = 0; row < m_maxRows; ++row)
            {
                int index = (page * m_maxCols * m_maxRows) + (row * m_maxCols + col);
                if (index < m_allAvatars.Count)
                {
                    GameObject button = m_buttons[playerIndex, col, row];
                    button.SetActive(true);

                    var avatar = button.GetComponentInChildren<Avatar>();

                    // The avatar data is applied while the avatar is unparented and at unit scale;
                    // its parent and local scale are restored afterwards.
                    var oldParent = avatar.transform.parent;
                    var oldScale = avatar.transform.localScale;
                    avatar.transform.parent = null;
                    avatar.transform.localScale = Vector3.one;
                    avatar.SetAvatarData(m_allAvatars[index], false);
                    avatar.transform.parent = oldParent;
                    avatar.transform.localScale = oldScale;

                    // Puts the child named CUSTOM_neck 7 units below the button.
                    var neck = UnityUtils.findChild(avatar.transform, "CUSTOM_neck", 10);
                    neck.position = button.transform.position + new Vector3(0, -7f, 0);

                    button.GetComponentInChildren<TextMeshProUGUI>().text = m_allNames[index];
                }
                else
                {
                    m_buttons[playerIndex, col, row].SetActive(false);
                }
            }
        }
    }
}
