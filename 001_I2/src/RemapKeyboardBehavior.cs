/*
 * Rebinds ten keyboard actions for the player named Keyboard1, one after another, using a Rewired
 * InputMapper, and shows each action's current key. Pressing submit opens the remapping screen and
 * starts listening for the first action. Each detected key is stored in save data under that
 * action's index, and the code then moves on to the next action. After the last action it closes
 * the screen and rereads the key labels. update restarts listening whenever the mapper is idle, so
 * m_remappingIndex alone decides which action is asked for. Cancel outside remapping returns to
 * m_previousState.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using TMPro;

public class RemapKeyboardBehavior : StateBehavior
{
    [SerializeField]
    private TextMeshProUGUI[] m_inputTexts;
    /// <summary>
    /// The four arrays are parallel and share one index per action. Entry 0 is Up, bound to the
    /// positive side of left vertical in the Default map, and entry 9 is Cancel in the Menu map.
    /// m_inputTexts is indexed the same way, so it must not be longer than these arrays.
    /// </summary>
    private string[] m_inputs = new string[] { "left vertical", "left vertical", "left horizontal", "left horizontal", "hit", "pass", "alt", "jump", "UISubmit", "UICancel" };
    private string[] m_inputNames = new string[] { "Up", "Down", "Left", "Right", "Hit", "Pass", "Lob", "Jump", "Accept", "Cancel" };
    private string[] m_inputCategories = new string[] { "Default", "Default", "Default", "Default", "Default", "Default", "Default", "Default", "Menu", "Menu" };
    /// <summary>
    /// Axis actions appear twice, once per direction, so the pole here picks which half of the axis
    /// a row rebinds; button actions use Positive.
    /// </summary>
    private AxisRange[] m_inputAxis = new AxisRange[] { AxisRange.Positive, AxisRange.Negative, AxisRange.Negative, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive };

    [SerializeField]
    private GameObject m_remappingScreen;
    [SerializeField]
    private TextMeshProUGUI m_remappingText;

    public MachineState m_previousState;

    private InputMapper inputMapper = new InputMapper();

    private Player player
    {
        get { return ReInput.players.GetPlayer("Keyboard1"); }
    }

    private Controller controller
    {
        get
        {
            return player.controllers.GetController(ControllerType.Keyboard, 0);
        }
    }

    private ControllerMap GetControllerMap(string category = "Default")
    {
        if (controller == null) { return null; }
        // Returns null when the player has no keyboard controller; otherwise returns the map for
        // the given category and the Default layout.
        return player.controllers.maps.GetMap(controller.type, controller.id, category, "Default");
    }

    /// <summary>
    /// m_remapping is true while the remapping screen is open; m_remappingIndex is the action
    /// currently asked for, from 0 to 9.
    /// </summary>
    private bool m_remapping;
    private int m_remappingIndex;


    public override void activate()
    {
        base.activate();

        // Set the mapper options
        inputMapper.options.ignoreMouseXAxis = true;
        inputMapper.options.ignoreMouseYAxis = true;
        inputMapper.options.checkForConflicts = false;

        // Listen for events broadcast by the mapper
        inputMapper.InputMappedEvent += OnInputMapped;

        UpdateTexts();
    }

    private void UpdateTexts()
    {
        for (int i = 0; i < m_inputTexts.Length; ++i)
        {
            // Only a binding whose contribution matches the row's pole is shown, so Up and Down
            // read different keys from the same axis action; if several match, the last one wins.
            foreach (ActionElementMap aem in GetControllerMap(m_inputCategories[i]).GetElementMapsWithAction(m_inputs[i]))
            {
                if ((aem.axisContribution == Pole.Positive && m_inputAxis[i] == AxisRange.Positive)
                    || (aem.axisContribution == Pole.Negative && m_inputAxis[i] == AxisRange.Negative))
                {
                    m_inputTexts[i].text = aem.elementIdentifierName;
                }
            }
        }
    }

    /// <summary>
    /// Keys accepted during the current remapping pass, used to refuse a key that already went to
    /// an earlier action.
    /// </summary>
    List<KeyCode> m_keys = new List<KeyCode>();

    public override void update()
    {
        base.update();

        if (m_remapping)
        {
            // Check if we are listening for key input
            // If we aren't, start.
            if (inputMapper.status != InputMapper.Status.Listening)
            {
                StartRemapping();
            }
        }
        else
        {
            if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
            {
                m_oOwnerMachine.changeGlobalState(m_previousState);
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit"))
            {
                // A new pass starts with no used keys and, through ShowRemapping, at index 0.
                m_keys.Clear();

                ShowRemapping(true);
                StartRemapping();
            }
        }
    }

    private void ShowRemapping(bool value)
    {
        m_remapping = value;
        m_remappingIndex = 0;
        m_remappingScreen.SetActive(value);
    }

    private void StartRemapping()
    {
        m_remappingText.text = m_inputNames[m_remappingIndex];

        // The existing binding for this direction is handed to the mapper as the one to replace,
        // so the opposite direction of the same axis keeps its key; the first match is used.
        ActionElementMap toReplace = null;
        foreach (ActionElementMap aem in GetControllerMap(m_inputCategories[m_remappingIndex]).GetElementMapsWithAction(m_inputs[m_remappingIndex]))
        {
            if ((aem.axisContribution == Pole.Positive && m_inputAxis[m_remappingIndex] == AxisRange.Positive)
                || (aem.axisContribution == Pole.Negative && m_inputAxis[m_remappingIndex] == AxisRange.Negative))
            {
                toReplace = aem;
                break;
            }
        }

        InputMapper.Context context = new InputMapper.Context
        {
            actionId = ReInput.mapping.GetAction(m_inputs[m_remappingIndex]).id,
            controllerMap = GetControllerMap(m_inputCategories[m_remappingIndex]),
            actionRange = m_inputAxis[m_remappingIndex],
            actionElementMapToReplace = toReplace
        };

        inputMapper.Start(context);
    }

    /// <summary>
    /// A repeated key is ignored. For example, pressing W for Down after W went to Up leaves the
    /// index unchanged, and update listens for Down again.
    /// </summary>
    public void OnInputMapped(InputMapper.InputMappedEventData data)
    {
        if (!m_keys.Contains(data.actionElementMap.keyCode))
        {
            m_keys.Add(data.actionElementMap.keyCode);
            // Save data is keyed by the same index as the arrays above.
            SceneSingleton<DataManager>.Instance.m_saveData.SetInput(m_remappingIndex, data.actionElementMap.keyCode);
            m_remappingIndex++;

            // Once the tenth key moves the index to 10, the pass ends and the labels are reread
            // from the maps.
            if (m_remappingIndex >= m_inputs.Length)
            {
                ShowRemapping(false);
                UpdateTexts();
            }
        }
    }

    public override void deactivate()
    {
        base.deactivate();

        AudioHelper.PlayUIBack();

        // Drops the OnInputMapped subscription made in activate.
        inputMapper.RemoveAllEventListeners();
    }
}
