/*
 * Shows the story save slots, labelling each as new game or continue. It fills a detail panel for
 * the selected slot with both avatars, the chapter, a replay count and a progress bar. Starting a
 * slot hands it to StoryManager. The delete action asks for confirmation through the EventManager
 * and, on yes, clears the slot, saves and redraws the panel. m_selectedSlot is shared by
 * selection, start and delete.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StoryModeScreen : MonoBehaviour
{
    [Header("Buttons")]
    public UnityEngine.UI.Button[] m_buttons;
    public TextMeshProUGUI[] m_buttonsText;

    public GameObject[] m_iconsNew;
    public GameObject[] m_iconsContinue;

    public MenuCanvas    m_menuCanvas;

    [Header("Details")]
    public GameObject m_slotDetailsNew;
    public GameObject m_slotDetailsSaved;

    public Avatar m_avatar1;
    public TextMeshProUGUI m_player1Name;
    public Avatar m_avatar2;
    public TextMeshProUGUI m_player2Name;
    public TextMeshProUGUI m_chapterNumber;
    public TextMeshProUGUI m_chapterTitle;

    public GameObject[] m_progressStages;
    public Transform m_progressMarker;
    public Transform[] m_progressMarkerPositions;

    /// <summary>
    /// Last slot passed to SelectedSlot; 0 until one is chosen, and reused when the screen is
    /// enabled again.
    /// </summary>
    private int m_selectedSlot;

    public void OnEnable()
    {
        // Slots are matched to buttons by index, so the text and icon arrays must line up with
        // save slot numbers.
        for (int i = 0; i < m_buttonsText.Length; ++i)
        {
            if (!SceneSingleton<DataManager>.Instance.m_saveData.IsNewGame(i))
            {
                m_buttonsText[i].text = UnityUtils.getTranslation("menus and UIs/storyContinue");
                m_iconsNew[i].SetActive(false);
                m_iconsContinue[i].SetActive(true);
            }
            else
            {
                m_buttonsText[i].text = UnityUtils.getTranslation("menus and UIs/storyNewGame");
                m_iconsNew[i].SetActive(true);
                m_iconsContinue[i].SetActive(false);
            }
        }

        SelectedSlot(m_selectedSlot);
    }

    public void SelectedSlot(int index)
    {
        m_selectedSlot = index;
        bool newGame = SceneSingleton<DataManager>.Instance.m_saveData.IsNewGame(index);

        m_slotDetailsNew.gameObject.SetActive(newGame);
        m_slotDetailsSaved.gameObject.SetActive(!newGame);

        if (newGame)
        {
            m_player1Name.text = string.Empty;
            m_player2Name.text = string.Empty;
            m_chapterNumber.text = UnityUtils.getTranslation("menus and UIs/storyNewGame");
            m_chapterTitle.text = string.Empty;
        }
        else
        {
            SaveData.SavedSlot s = SceneSingleton<DataManager>.Instance.m_saveData.GetSaveSlot(index);

            // Shows the translated chapter word followed by the stored chapter index, for example
            // 3.
            m_chapterNumber.text = UnityUtils.getTranslation("menus and UIs/storyChapter") + " " + s.m_chapterIndex;
            m_chapterTitle.text = SceneSingleton<StoryManager>.Instance.GetChapterName(s.m_chapterIndex);

            // A walkthrough count above 1 adds a yellow plus and the count, for example +3;
            // exactly 1 adds only the plus; 0 adds nothing.
            if (s.m_walkthoughIndex > 1)
            {
                m_chapterTitle.text += "<color=yellow>   +" + s.m_walkthoughIndex + "</color>";
            }
            else if(s.m_walkthoughIndex == 1)
            {
                m_chapterTitle.text += "<color=yellow>   +</color>";
            }

            // change records whether either avatar was replaced, so the slot is written back and
            // saved only once.
            bool change = false;
            //Revert if missing
            if (s.m_avatar1Type == (int)Avatar.eAvatarType.EDITOR &&
                !SceneSingleton<AvatarManager>.Instance.ExistsEditorAvatar(s.m_avatar1Name))
            {
                // An editor avatar that no longer exists is swapped for a random game avatar, and
                // its type becomes Game so the lookup below finds it.
                s.m_avatar1Name = SceneSingleton<AvatarManager>.Instance.GetRandomGameAvatarName();
                s.m_avatar1Type = (int)Avatar.eAvatarType.GAME;

                change = true;
            }

            if (s.m_avatar2Type == (int)Avatar.eAvatarType.EDITOR &&
                !SceneSingleton<AvatarManager>.Instance.ExistsEditorAvatar(s.m_avatar2Name))
            {
                s.m_avatar2Name = SceneSingleton<AvatarManager>.Instance.GetRandomGameAvatarName();
                s.m_avatar2Type = (int)Avatar.eAvatarType.GAME;

                change = true;
            }

            if (change)
            {
                SceneSingleton<DataManager>.Instance.m_saveData.SaveSlot(index, s);
                SceneSingleton<DataManager>.Instance.SaveGame(false);
            }

            m_player1Name.text = s.m_avatar1Name;
            m_player2Name.text = s.m_avatar2Name;

            m_avatar1.SetAvatarData(SceneSingleton<AvatarManager>.Instance.GetAvatar(s.m_avatar1Name, (Avatar.eAvatarType)s.m_avatar1Type), false);
            m_avatar2.SetAvatarData(SceneSingleton<AvatarManager>.Instance.GetAvatar(s.m_avatar2Name, (Avatar.eAvatarType)s.m_avatar2Type), false);

            int nextLevel = s.m_chapterIndex;
            // Stages before the chapter index are lit: chapter 3 lights stages 0, 1 and 2.
            for (int i = 0; i < m_progressStages.Length; ++i)
            {
                m_progressStages[i].SetActive(i < nextLevel);
            }

            // The marker sits on the position for the current chapter, clamped to the array:
            // chapters 0 and 1 both use position 0, and chapters past the end use the last one.
            Transform target = m_progressMarkerPositions[Mathf.Clamp(nextLevel - 1, 0, m_progressMarkerPositions.Length - 1)];
            UnityUtils.SetValues(m_progressMarker, target);
        }
    }

    public void StartStory(int slotIndex)
    {
        SceneSingleton<GameCommon>.Instance.SetGameMode(eGameMode.StoryMode);
        SceneSingleton<StoryManager>.Instance.SetSlot(slotIndex);
        SceneSingleton<StoryManager>.Instance.Continue();

        // Buttons are disabled only when the selected slot already has progress.
        if (!SceneSingleton<DataManager>.Instance.m_saveData.IsNewGame(m_selectedSlot))
        {
            for(int i = 0; i < m_buttons.Length; ++i)
            {
                m_buttons[i].enabled = false;
            }
        }
    }

    public void Update()
    {
        // Delete applies only to a slot with saved progress; the removal itself waits for the
        // YesPressed event from the confirmation message.
        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIDelete"))
        {
            if (!SceneSingleton<DataManager>.Instance.m_saveData.IsNewGame(m_selectedSlot))
            {
                AudioHelper.PlayUIBack();
                SceneSingleton<EventManager>.Instance.StopListening("YesPressed", OnDeletePressed);
                SceneSingleton<EventManager>.Instance.StartListening("YesPressed", OnDeletePressed);
                SceneSingleton<EventManager>.Instance.TriggerEvent("ShowConfirmationMessage");
            }
        }
    }

    public void OnDeletePressed()
    {
        SceneSingleton<EventManager>.Instance.StopListening("YesPressed", OnDeletePressed);
        SceneSingleton<DataManager>.Instance.m_saveData.DeleteSaveSlot(m_selectedSlot);
        SceneSingleton<DataManager>.Instance.SaveGame(false);

        // OnEnable rereads every slot, so the deleted one shows as a new game, and the details are
        // then redrawn.
        OnEnable();
        SelectedSlot(m_selectedSlot);
    }
}
