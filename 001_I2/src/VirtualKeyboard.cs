/*
 * On-screen name entry typed through its buttons, a physical keyboard or menu controller actions.
 * Awake labels and wires one button per character of m_asLetters and fills m_aKeys in the same
 * order, so key i types letter i. A backup taken when the keyboard opens is restored on cancel. A
 * three-state shift sets the letter case, and exits are deferred through m_bExit so Update hides
 * the keyboard on the next frame.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using Rewired;

public class VirtualKeyboard : SceneSingleton<VirtualKeyboard>
{
    /// <summary>
    /// The values are cycled in declaration order, NUM_STATES is the count used for wrapping, and
    /// each value also indexes m_aoShiftImages.
    /// </summary>
    public enum eShiftState
    {
        OFF = 0,
        ONE = OFF + 1,
        DOWN = ONE + 1,
        NUM_STATES = DOWN + 1
    }

    public GameObject m_oKeyboard;
    public Animator m_aKeyboard;
    public Button[] m_aoLetters;
    public Button m_oSpacebar;
    public Button m_oBackspace;
    public Button m_oShift;
    public Button m_oEnter;
    public TextMeshProUGUI m_oInputText;
    public GameObject[] m_aoShiftImages;

    public string m_asLetters;
    public List<KeyCode> m_aKeys = new List<KeyCode>();
    public int m_iNameLengthAllowed = 20;

    eShiftState m_eShiftState = eShiftState.ONE;
    string m_sText;
    string m_sTextBackup;
    bool m_bExit = false;
    bool m_bActive = false;

    public override void Awake()
    {
        base.Awake();

        SetInputText(string.Empty);

        //Setup buttons
        for (int i = 0; i < m_asLetters.Length && i < m_aoLetters.Length; i++)
        {
            Button b = m_aoLetters[i];
            string letter = m_asLetters.Substring(i, 1);
            b.GetComponentInChildren<TextMeshProUGUI>().text = letter.ToUpper();
            b.onClick.AddListener(() => OnLetterPressed(letter));
            b.gameObject.SetActive(true);
            // Ñ has no KeyCode of its own, so it is read from the Semicolon key; every other
            // letter is parsed by its uppercase name, so each of those must be a KeyCode name.
            if (letter.ToUpper() == "Ñ")
                m_aKeys.Add(KeyCode.Semicolon);
            else
                m_aKeys.Add((KeyCode)System.Enum.Parse(typeof(KeyCode), letter.ToUpper()));
        }

        //Disable any others
        if (m_aoLetters.Length > m_asLetters.Length)
        {
            for (int i = m_asLetters.Length; i < m_aoLetters.Length; i++)
            {
                m_aoLetters[i].gameObject.SetActive(false);
            }
        } 
    }

    public void ShowKeyboard(bool value)
    {
        // The backup is taken on opening so cancelling restores the text from before this session;
        // empty text starts in ONE for a capital first letter, while existing text starts in OFF.
        if (value)
        {
            //Copy text in case we exit
            m_sTextBackup = m_sText;

            //Setup state (uppercase or not)
            SetShiftState(m_sText.Length == 0 ? eShiftState.ONE : eShiftState.OFF);

            //Show keyboard
            m_oKeyboard.SetActive(value);
            m_aKeyboard.SetTrigger("keyboardIn");
        }
        else
        {
            m_aKeyboard.SetTrigger("keyboardOut");
        }

        m_bActive = value;
    }

    public string GetInputText()
    {
        return m_sText;
    }

    public void SetInputText(string text)
    {
        m_sText = text;
        m_oInputText.text = m_sText;
    }

    void AppendText(string text)
    {
        // The length is checked before each one-character append, so at 20 of 20 any further
        // letters and spaces are dropped.
        if (m_sText.Length < m_iNameLengthAllowed)
            SetInputText(m_sText + text);
    }

    public void OnLetterPressed(string letter)
    {
        // OFF gives lowercase, while ONE and DOWN give uppercase; ONE falls back to OFF after one
        // letter, and DOWN lasts until shift is released.
        AppendText(m_eShiftState == eShiftState.OFF ? letter.ToLower() : letter.ToUpper());

        //Check caps lock (not down)
        if (m_eShiftState == eShiftState.ONE)
            SetShiftState(eShiftState.OFF);
    }

    public void OnShiftPressed()
    {
        // Cycles OFF, ONE, DOWN, then back to OFF; from DOWN, (2 + 1) % 3 = 0.
        SetShiftState((eShiftState)(((int)m_eShiftState + 1) % (int)eShiftState.NUM_STATES));
    }

    public void SetShiftState(eShiftState newState)
    {
        // The button labels change only when entering or leaving OFF; moving between ONE and DOWN
        // leaves them uppercase.
        if (m_eShiftState != newState)
        {
            //Upper to lower
            if (m_eShiftState == eShiftState.OFF)
            {
                for (int i = 0; i < m_asLetters.Length && i < m_aoLetters.Length; i++)
                {
                    Button b = m_aoLetters[i];
                    string letter = m_asLetters.Substring(i, 1);
                    b.GetComponentInChildren<TextMeshProUGUI>().text = letter.ToUpper();
                }
            }

            //Lower to upper (non shift)
            else if (newState == eShiftState.OFF)
            {
                for (int i = 0; i < m_asLetters.Length && i < m_aoLetters.Length; i++)
                {
                    Button b = m_aoLetters[i];
                    string letter = m_asLetters.Substring(i, 1);
                    b.GetComponentInChildren<TextMeshProUGUI>().text = letter.ToLower();
                }
            }

            m_eShiftState = newState;

            //Show shift images... only one should be enabled
            for (int i = 0; i < m_aoShiftImages.Length; i++)
                m_aoShiftImages[i].SetActive((int)m_eShiftState == i);
        }
    }

    public void OnSpacePressed()
    {
        // A leading space and a second space in a row are both refused; after a space, OFF becomes
        // ONE so the next word starts with a capital.
        if (m_sText.Length > 0 && !m_sText.EndsWith(" "))
        {
            AppendText(" ");

            //Check if downwards capslock
            if (m_eShiftState == eShiftState.OFF)
                SetShiftState(eShiftState.ONE);
        }
    }

    public void OnBackspacePressed()
    {
        if (m_sText.Length > 0)
        {
            SetInputText(m_sText.Substring(0, m_sText.Length - 1));

            //Reset capslock...
            if (m_oInputText.text.Length == 0 && m_eShiftState == eShiftState.OFF)
                SetShiftState(eShiftState.ONE);
        }
    }

    public void OnEnterPressed()
    {
        if (!m_oEnter.interactable)
            return;

        // An empty name falls back to the backup, so GetInputText returns the previous name.
        if (m_sText.Length == 0)
            m_sText = m_sTextBackup;

        SceneSingleton<EventManager>.Instance.TriggerEvent("NameEntered");
        // Update sees this flag on the next frame, clears it and hides the keyboard.
        m_bExit = true;
    }

    public void OnCancelPressed()
    {
        m_sText = m_sTextBackup;
        SceneSingleton<EventManager>.Instance.TriggerEvent("NameCancel");
        m_bExit = true;
    }

    void Update()
    {
        m_oEnter.interactable = !m_bExit && m_sText.Length > 0;

        if (m_bExit)
        {
            m_bExit = false;
            ShowKeyboard(false);
        }
        else if(m_bActive)
        {
            bool bPressed = false;

            // Holding either shift key forces DOWN; on release, the state returns to ONE for empty
            // text or OFF otherwise.
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                SetShiftState(eShiftState.DOWN);
            else if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift))
                SetShiftState(m_sText.Length == 0 ? eShiftState.ONE : eShiftState.OFF);

            // Only one of space, delete, enter or letter keys is handled per frame, in that
            // priority; several letter keys pressed in one frame are all appended in m_aKeys
            // order.
            if (Input.GetKeyDown(KeyCode.Space))
                OnSpacePressed();
            else if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Delete) || RewiredManager.Instance.GetMenuPlayerActionDown("UIDelete"))
                OnBackspacePressed();
            else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || RewiredManager.Instance.GetMenuPlayerActionDown("UIStart"))
                OnEnterPressed();
            else
            {
                for (int i = 0; i < m_aKeys.Count; i++)
                {
                    if (Input.GetKeyDown(m_aKeys[i]))
                    {
                        OnLetterPressed(m_asLetters.Substring(i, 1));
                        bPressed = true;
                    }
                }
            }

            // Cancel is checked only on frames where no letter key was pressed; it restores the
            // backup and raises NameCancel, as OnCancelPressed does.
            if (!bPressed)
            {
                if (RewiredManager.Instance.GetMenuPlayerActionDown("UICancel") || Input.GetKeyDown(KeyCode.Escape))
                {
                    m_sText = m_sTextBackup;
                    SceneSingleton<EventManager>.Instance.TriggerEvent("NameCancel");
                    m_bExit = true;
                }
            }
        }
    }
}
