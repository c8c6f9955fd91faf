/*
 * Runs a two-player character pick for story mode on a paged grid of avatar buttons. Avatars are
 * read into three parallel lists and shown m_maxCols by m_maxRows per page. An absolute avatar
 * index is always page * cols * rows + cursor, with the cursor counted row by row. m_currentPlayer
 * goes from 0 to 1 as each player confirms, and reaches m_playerCount once both have; then the
 * grid is hidden and submit starts the story. Cancel steps back one player, restoring the cursor
 * to that player's stored pick, and cancel by player 0 leaves for prevState.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

public class StoryModeCharacterSelectionBehavior : StateBehavior
{
    public GameObject sourceButton;
    public Vector2 buttonDelta;
    public TextMeshPro marker;
    public Transform m_markerInRandom;

    public int m_maxCols = 3;
    public int m_maxRows = 3;

    public MachineState prevState;

    public Avatar[] avatars;
    /// <summary>
    /// Indexed [column, row]; built once in Awake and reused for every page.
    /// </summary>
    private GameObject[,] m_buttons;

    private List<string> m_allNames = new List<string>();
    private List<AvatarData> m_allAvatars = new List<AvatarData>();
    private List<Avatar.eAvatarType> m_allAvatarTypes = new List<Avatar.eAvatarType>();

    private Vector3 m_markerInitPos;
    /// <summary>
    /// Position within the page, from 0 to m_buttonCount - 1, counted left to right and then top to
    /// bottom; with 3 by 3, index 5 is column 2, row 1.
    /// </summary>
    private int m_cursorIndex;
    private int m_currentPage;
    /// <summary>
    /// Buttons filled on the current page: a full page except the last, which holds what is left.
    /// For example, 20 avatars give 3 pages with 2 buttons on the last.
    /// </summary>
    private int m_buttonCount;
    private int m_numPages;
    /// <summary>
    /// 0 or 1 while a player is choosing, m_playerCount once both have chosen.
    /// </summary>
    private int m_currentPlayer;
    private bool m_activateButton;
    /// <summary>
    /// Absolute avatar index each player confirmed, kept so cancel can return to it.
    /// </summary>
    private int[] m_playerAvatarIndex;

    /// <summary>
    /// Set on activation so the first update refills the page and shows the preview without the
    /// selected flag.
    /// </summary>
    private bool m_updateAfterEnable = true;
    private const int m_playerCount = 2;

    public Animator[] m_animators;
    public Transform[] avatarNamesRoot;
    public TextMeshPro[] m_avatarNames;
    public Transform avatarPos;
    public Transform namePos;

    public GameObject[] m_shadows;

    public Transform[] avatarSelectedPos;
    public Transform[] nameSelectedPos;

    public GameObject m_continueText;

    public string m_animationSelecting;
    public string m_animationSelected;

    public PageMarker m_pageMarker;

    protected override void Awake()
    {
        base.Awake();

        // The grid must exist before CreateButtons fills it; the marker's start position becomes
        // the marker position for cell 0.
        m_buttons = new GameObject[m_maxCols, m_maxRows];

        m_markerInitPos = marker.transform.position;
        CreateButtons();
    }

    public override void activate()
    {
        base.activate();

        m_updateAfterEnable = true;

        // Rereads the avatar lists and the page count on every activation.
        ReadAllAvatars();
        m_playerAvatarIndex = new int[m_playerCount];

        for(int i = 0; i< avatars.Length; ++i)
        {
            avatars[i].gameObject.SetActive(false);
            avatarNamesRoot[i].gameObject.SetActive(false);
        }

        SetButtonsVisible(true);

        m_currentPlayer = 0;
        m_currentPage = 0;
        m_cursorIndex = 0;

        SetSelectingPlayer(m_currentPlayer);
        FillButtons(m_currentPage);

        SetContinueEnabled(false);

        m_pageMarker.SetVisible(true);

        foreach (GameObject go in m_shadows)
        {
            // Shadows are shown only when the tournament team count is 4.
            go.SetActive(SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount == 4);
        }
    }

    public override void update()
    {
        base.update();

        if (m_activateButton)
        {
            m_activateButton = false;
            SetContinueEnabled(true);
        }

        // Cancel with player 0 leaves the screen; for player 1 or the confirm state, cancel is
        // handled below as undoing the last pick.
        if (m_currentPlayer == 0 && SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
        {
            Back();
        }
        else if (m_currentPlayer == m_playerCount)
        {
            if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit")
                || SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIStart"))
            {
                Next();
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
            {
                PlayerCancelled();
            }
        }
        else
        {
            bool changed = false;
            bool playSelected = true;
            // Compared at the end so the move sound plays only when the cursor moved; page changes
            // that keep the cursor index are silent.
            int lastCursorIndex = m_cursorIndex;
            if (m_updateAfterEnable)
            {
                m_updateAfterEnable = false;
                FillButtons(m_currentPage);
                changed = true;
                playSelected = false;
                m_animators[0].Play(m_animationSelecting);
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UILeft"))
            {
                // Left from the first cell goes to the last cell of the previous page, index 8
                // with 3 by 3; every page before the last is full, so that cell exists.
                if (m_cursorIndex == 0)
                {
                    if (m_currentPage > 0)
                    {
                        PageUp();
                        m_cursorIndex = m_maxCols * m_maxRows - 1;
                        changed = true;
                    }
                }
                else
                {
                    m_cursorIndex--;
                    changed = true;
                }
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIRight"))
            {
                // Right past the last filled button moves to cell 0 of the next page.
                if (m_cursorIndex < m_buttonCount - 1)
                {
                    m_cursorIndex++;
                    changed = true;
                }
                else
                {
                    if (m_currentPage < m_numPages - 1)
                    {
                        PageDown();
                        m_cursorIndex = 0;
                        changed = true;
                    }
                }
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIDown"))
            {
                // The division is already an integer, so this is the cursor's row. On the bottom
                // row, down moves to the top row of the same column on the next page: cursor 7
                // becomes 1, which PageDown then clamps if that page is shorter.
                if (Mathf.CeilToInt(m_cursorIndex / m_maxCols) == m_maxRows - 1)
                {
                    if (m_currentPage < m_numPages - 1)
                    {
                        m_cursorIndex -= m_maxCols * (m_maxRows - 1);
                        PageDown();
                    }
                }
                else
                {
                    // Within a page, down moves one row but stops at the last filled button: with
                    // 5 buttons, cursor 3 goes to 4.
                    m_cursorIndex = Mathf.Min(m_cursorIndex + m_maxCols, m_buttonCount - 1);
                }
                changed = true;
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIUp"))
            {
                if (m_cursorIndex < m_maxCols)
                {
                    if (PageUp())
                    {
                        // Up from the top row lands on the bottom row of the previous page in the
                        // same column, so 1 becomes 7; that page is full, so the cell exists.
                        m_cursorIndex += (m_maxCols * (m_maxRows - 1));
                    }
                }
                else
                {
                    // Here the cursor is at least m_maxCols, so the result is simply one row up,
                    // for example 5 becomes 2; the modulo never wraps.
                    m_cursorIndex = (m_cursorIndex - m_maxCols + m_buttonCount) % m_buttonCount;
                }
                changed = true;
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIPageDown"))
            {
                if (PageDown()) { changed = true; }
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIPageUp"))
            {
                if (PageUp()) { changed = true; }
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit")
                || SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIStart"))
            {
                PlayerSelected();
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
            {
                PlayerCancelled();
            }

            if (changed)
            {
                UpdateMarker();
                // Absolute index: page 1 and cursor 4 with 3 by 3 give 13.
                int index = m_currentPage * m_maxCols * m_maxRows + m_cursorIndex;

                // playSelected is false only on the first frame after activation.
                avatars[m_currentPlayer].SetAvatarData(m_allAvatars[index], playSelected);
                m_avatarNames[m_currentPlayer].text = m_allNames[index];
            }

            if(lastCursorIndex != m_cursorIndex)
            {
                AudioHelper.PlayUIMoveWeak();
            }
        }
    }

    private void Back()
    {
        AudioHelper.PlayUIBack();
        for(int i = 0; i < avatars.Length; ++i)
        {
            avatars[i].gameObject.SetActive(false);
            avatarNamesRoot[i].gameObject.SetActive(false);
        }
        m_oOwnerMachine.changeGlobalState(prevState);
    }

    private void Next()
    {
        AudioHelper.PlayUISelectStrong();

        SceneSingleton<StoryManager>.Instance.StartStory();

        enabled = false;
    }

    private void UpdateMarker()
    {
        // Column and row of the cursor, offset from the marker's start position by buttonDelta,
        // matching how CreateButtons placed the cells.
        int x = m_cursorIndex % m_maxCols;
        int y = m_cursorIndex / m_maxCols;

        UnityUtils.setAlpha(marker, 1.0f);
        marker.transform.position = m_markerInitPos + new Vector3(buttonDelta.x * x, buttonDelta.y * y, 0f);
    }

    /// <summary>
    /// Moves the given player's preview and name to the selecting spot and loads the avatar under
    /// the cursor. The avatar data and name use m_currentPlayer, so callers pass m_currentPlayer.
    /// The marker shows 1 or 2.
    /// </summary>
    private void SetSelectingPlayer(int index)
    {
        avatars[index].gameObject.SetActive(true);
        avatarNamesRoot[index].gameObject.SetActive(true);

        UnityUtils.SetValues(avatars[index].transform, avatarPos);
        UnityUtils.SetValues(avatarNamesRoot[index].transform, namePos);

        m_animators[index].Play(m_animationSelecting);
        int avatarIndex = m_currentPage * (m_maxCols * m_maxRows) + m_cursorIndex;
        avatars[m_currentPlayer].SetAvatarData(m_allAvatars[avatarIndex], false);
        m_avatarNames[m_currentPlayer].text = m_allNames[avatarIndex];

        marker.text = (m_currentPlayer + 1).ToString();
    }

    private void PlayerSelected()
    {
        AudioHelper.PlayUISelect();

        UnityUtils.SetValues(avatars[m_currentPlayer].transform, avatarSelectedPos[m_currentPlayer]);
        UnityUtils.SetValues(avatarNamesRoot[m_currentPlayer].transform, nameSelectedPos[m_currentPlayer]);
        m_shadows[m_currentPlayer].SetActive(false);

        m_animators[m_currentPlayer].Play(m_animationSelected);

        // The pick is stored as an absolute index and sent to StoryManager by name and type.
        m_playerAvatarIndex[m_currentPlayer] = m_currentPage * (m_maxCols * m_maxRows) + m_cursorIndex;

        SceneSingleton<StoryManager>.Instance.SetAvatar(m_currentPlayer, m_allNames[m_playerAvatarIndex[m_currentPlayer]], m_allAvatarTypes[m_playerAvatarIndex[m_currentPlayer]]);

        ++m_currentPlayer;

        // After the second pick, the grid, marker and page marker are hidden and continue is
        // shown.
        if (m_currentPlayer == m_playerCount)
        {
            SetButtonsVisible(false);
            marker.gameObject.SetActive(false);
            SetContinueEnabled(true);

            m_pageMarker.SetVisible(false);
        }
        else
        {
            // The next player starts on the avatar after this pick, wrapping to the first. With 20
            // avatars, pick 19 gives 0, and pick 10 gives 11, which is page 1, cursor 2.
            int newIndex = (m_currentPage * (m_maxCols * m_maxRows) + m_cursorIndex + 1) % m_allAvatars.Count;
            m_cursorIndex = newIndex % (m_maxRows * m_maxCols);
            m_currentPage = newIndex / (m_maxRows * m_maxCols);

            FillButtons(m_currentPage);
            UpdateMarker();
            SetSelectingPlayer(m_currentPlayer);
        }
    }

    private void PlayerCancelled()
    {
        AudioHelper.PlayUIBack();

        // A player still choosing has confirmed nothing, so only their preview is hidden before
        // stepping back to the previous player. From the confirm state, the grid comes back
        // instead.
        if (m_currentPlayer < m_playerCount)
        {
            avatars[m_currentPlayer].gameObject.SetActive(false);
            avatarNamesRoot[m_currentPlayer].gameObject.SetActive(false);
        }
        else
        {
            marker.gameObject.SetActive(true);
            SetButtonsVisible(true);
            SetContinueEnabled(false);

            m_pageMarker.SetVisible(true);
        }

        // Player 0 cancelling never reaches here, because update sends it to Back first, so the
        // index stays at 0 or above.
        --m_currentPlayer;
        m_shadows[m_currentPlayer].SetActive(SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount == 4);
        
        // Returns the cursor and page to the pick being undone.
        m_cursorIndex = m_playerAvatarIndex[m_currentPlayer] % (m_maxRows * m_maxCols);
        m_currentPage = m_playerAvatarIndex[m_currentPlayer] / (m_maxRows * m_maxCols);
        
        UpdateMarker();
        FillButtons(m_currentPage);

        SetSelectingPlayer(m_currentPlayer);
    }

    private bool PageDown()
    {
        // Clamped to the last page; returns false when already there, so callers can skip the
        // refresh.
        int newPage = Mathf.Min(m_numPages - 1, m_currentPage + 1);
        if (newPage != m_currentPage)
        {
            m_currentPage = newPage;
            FillButtons(m_currentPage);
            // The new page may be shorter, so the cursor is pulled back to its last button.
            m_cursorIndex = Mathf.Min(m_cursorIndex, m_buttonCount - 1);
            return true;
        }

        return false;
    }

    private bool PageUp()
    {
        // The cursor is kept as is, because every earlier page is full.
        if (m_currentPage > 0)
        {
            m_currentPage--;
            FillButtons(m_currentPage);
            return true;
        }

        return false;
    }

    private void CreateButtons()
    {
        for (int i = 0; i < m_maxCols; ++i)
        {
            for (int j = 0; j < m_maxRows; ++j)
            {
                GameObject go = Instantiate(sourceButton, sourceButton.transform.parent);
                m_buttons[i, j] = go;

                // Cell [i, j] sits i steps of buttonDelta.x and j steps of buttonDelta.y from the
                // source button.
                go.transform.position = sourceButton.transform.position + new Vector3(buttonDelta.x * i, buttonDelta.y * j, 0f);

                go.name = "Button" + i + "-" + j;
            }
        }

        // The source only serves as a template and stays hidden.
        sourceButton.gameObject.SetActive(false);
    }

    public void SetButtonsVisible(bool value)
    {
        for (int i = 0; i < m_maxCols; ++i)
        {
            for (int j = 0; j < m_maxRows; ++j)
            {
                m_buttons[i, j].SetActive(value);
            }
        }
    }

    private void ReadAllAvatars()
    {
        SceneSingleton<AvatarManager>.Instance.GetAllAvatars(ref m_allAvatars, ref m_allNames, ref m_allAvatarTypes);

        // Rounded up, so with 3 by 3, 9 avatars give 1 page and 10 give 2.
        m_numPages = Mathf.CeilToInt((float)m_allNames.Count / (m_maxRows * m_maxCols));
    }

    private void FillButtons(int page)
    {
        // m_buttonCount must be set here before PageDown clamps the cursor against it.
        if (page < m_numPages - 1)
        {
            m_buttonCount = m_maxCols * m_maxRows;
        }
        else
        {
            m_buttonCount = m_allAvatars.Count - page * m_maxCols * m_maxRows;
        }

        // Uses m_currentPage rather than page; every caller passes m_currentPage.
        m_pageMarker.UpdateMarker(m_currentPage, m_numPages);
        Transform parent = Camera.main.transform;

        for (int i = 0; i < m_maxCols; ++i)
        {
            for (int j = 0; j < m_maxRows; ++j)
            {
                // Row-major, matching m_cursorIndex: the cell at column i, row j holds page index
                // j * cols + i.
                int index = page * m_maxCols * m_maxRows + j * m_maxCols + i;
                if (index < m_allAvatars.Count)
                {
                    GameObject go = m_buttons[i, j];
                    go.SetActive(true);

                    Avatar a = go.GetComponentInChildren<Avatar>();

                    Transform p = a.transform.parent;
                    Vector3 ls = a.transform.localScale;

                    // The avatar is detached and set to scale one while its data is applied, then
                    // reattached with its original local scale.
                    a.transform.parent = null;
                    a.transform.localScale = Vector3.one;

                    a.SetAvatarData(m_allAvatars[index], false);

                    a.transform.parent = p;
                    a.transform.localScale = ls;

                    Transform t = UnityUtils.findChild(a.transform, "CUSTOM_neck", 10);
                    // The neck bone is placed a fixed 7 units below the button's position, so each
                    // head sits at the same spot in its cell.
                    t.position = go.transform.position + new Vector3(0, -7f, 0f);

                    go.GetComponentInChildren<TextMeshProUGUI>().text = m_allNames[index];
                }
                else
                {
                    // Cells past the last avatar are hidden on a short last page.
                    m_buttons[i, j].SetActive(false);
                }
            }
        }
    }

    private void SetContinueEnabled(bool value)
    {
        m_continueText.SetActive(value);

        if (value)
        {
            // Clearing first makes the event system treat the continue button as a new selection,
            // even if it was already selected.
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(m_continueText.GetComponentInChildren<UnityEngine.UI.Button>().gameObject);
        }
    }
}
