/*
 * Lets a player rebind the hit, pass, touch/lob and jump actions of one Rewired controller map and
 * keeps those bindings per game mode. Setup picks the map, records the pad's default buttons once
 * per hardware GUID, and reapplies the current mode's saved remap or else restores defaults. Start
 * asks for each action in turn: an InputMapper listens for a press, OnInputMapped rejects repeats
 * and stores the button, and Update, polled by the caller, moves on once the mapper stops
 * listening. Quick matches store by controller index in save data, tournaments by tournament
 * player index in GameCommon, and story mode in the current slot.
 */
using Rewired;
using TMPro;
using UnityEngine;
public class ControlRemapper
{
    /// <summary>
    /// Listens for one controller press at a time and rebinds the element map given in its context;
    /// OnInputMapped is hooked to it in Setup.
    /// </summary>
    private InputMapper m_inputMapper = new InputMapper();
    /// <summary>
    /// Rewired action names in prompt order; the index into this array is also the slot used in
    /// m_newInputs, in the default-actions array and in the switches of OnInputMapped, so 0 is hit,
    /// 1 pass, 2 alt and 3 jump.
    /// </summary>
    private static string[] m_remapActions = { "hit", "pass", "alt", "jump" };
    /// <summary>
    /// On-screen captions, matched to m_remapActions by index.
    /// </summary>
    private static string[] m_remapActionsCaption = { "Hit", "Pass", "Touch/Lob", "Jump" };

    /// <summary>
    /// True from Start until all four actions have been asked.
    /// </summary>
    private bool m_remapping;
    /// <summary>
    /// Which action is being asked, 0 to 3; OnInputMapped may step it back by one so that the same
    /// action is asked again.
    /// </summary>
    private int m_remappingActionIndex;
    private int m_controllerIndex;
    /// <summary>
    /// Index into GameCommon's tournament remap arrays; read only in Tournament mode.
    /// </summary>
    private int m_tnmtPlayerIndex;

    [Header("Unity Set")]
    public GameObject m_remapScreen;
    public TextMeshProUGUI m_remapText;
    public GameObject m_customController;

    /// <summary>
    /// Element identifier ids chosen during the current remap, by action index; OnInputMapped
    /// compares a new press against the entries before the current index so that one button cannot
    /// go to two actions.
    /// </summary>
    int[] m_newInputs = new int[4];

    /// <summary>
    /// Chooses which store Setup, OnInputMapped, IsControlRemapped and ResetRemap read and write.
    /// </summary>
    eGameMode m_gameMode;

    Player m_player;
    ControllerMap m_controllerMap;
    /// <summary>
    /// Set when neither a joystick nor a custom controller was found and the first of the player's
    /// maps was taken instead; it also lets the mapper accept axes.
    /// </summary>
    bool m_notRecognized ;

    public void SetGameMode(eGameMode gameMode)
    {
        m_gameMode = gameMode;
    }

    /// <summary>
    /// Binds this remapper to a Rewired player and returns whether a controller map was found;
    /// Start, IsControlRemapped and ResetRemap all work on the map picked here. Tournament mode
    /// indexes the tournament arrays with tnmtPlayerIndex, so it must be a valid index in that
    /// mode.
    /// </summary>
    public bool Setup(int controllerIndex, 
        eGameMode gameMode,
        GameObject remapScreen,
        TextMeshProUGUI text,
        GameObject customIcon,
        int tnmtPlayerIndex=-1)
    {
        m_controllerIndex = controllerIndex;
        SetGameMode(gameMode);

        m_remapScreen = remapScreen;
        m_remapText = text;
        m_customController = customIcon;
        m_tnmtPlayerIndex = tnmtPlayerIndex;

        m_player = SceneSingleton<RewiredManager>.Instance.GetPlayer(controllerIndex);
        // Prefers the player's first joystick, then its first custom controller; the map in the
        // "Default" category and layout of that controller is used.
        Controller controller = m_player.controllers.GetController(ControllerType.Joystick, 0);

        if (controller == null) controller = m_player.controllers.GetController(ControllerType.Custom, 0);

        if( controller != null)
        {
            m_controllerMap = m_player.controllers.maps.GetMap(controller.type, controller.id, "Default", "Default");
        }else
        {
            // With no controller, the first map the player owns is taken, whatever its type.
            m_notRecognized = true;
            var playerControllerMaps = m_player.controllers.maps.GetAllMaps();
            foreach (var controllerMap in playerControllerMaps)
            {
                m_controllerMap = controllerMap;
                break;
            }
        }

        // No map means nothing can be remapped, so the mapper is left unconfigured and its event
        // is not hooked.
        if(m_controllerMap == null)
        {
            return false;
        }


        // Axes are accepted only for the fallback map; mouse axes are always ignored.
        m_inputMapper.options.allowAxes = m_notRecognized ;
        m_inputMapper.options.ignoreMouseXAxis = true;
        m_inputMapper.options.ignoreMouseYAxis = true;
        // Rewired's conflict check is off; repeated buttons within one remap are refused by
        // OnInputMapped instead.
        m_inputMapper.options.checkForConflicts = false;
        m_inputMapper.InputMappedEvent += OnInputMapped;

        // The first time a hardware GUID is seen, the element ids bound to hit, pass, alt and jump
        // are recorded as its defaults, from the map as it stands before this call applies any
        // saved remap; ResetRemap restores from this entry, and later Setups for the same hardware
        // reuse it.
        if(!SceneSingleton<GameCommon>.Instance.m_defaultActions.ContainsKey(m_controllerMap.hardwareGuid))
        {
            SceneSingleton<GameCommon>.Instance.m_defaultActions[ m_controllerMap.hardwareGuid ] = new int[4];
            if (m_controllerMap != null)
            {
                SceneSingleton<GameCommon>.Instance.m_defaultActions[m_controllerMap.hardwareGuid][0] = m_controllerMap.GetElementMap(m_controllerMap.GetFirstElementMapWithAction("hit").id).elementIdentifierId;
                SceneSingleton<GameCommon>.Instance.m_defaultActions[m_controllerMap.hardwareGuid][1] = m_controllerMap.GetElementMap(m_controllerMap.GetFirstElementMapWithAction("pass").id).elementIdentifierId;
                SceneSingleton<GameCommon>.Instance.m_defaultActions[m_controllerMap.hardwareGuid][2] = m_controllerMap.GetElementMap(m_controllerMap.GetFirstElementMapWithAction("alt").id).elementIdentifierId;
                SceneSingleton<GameCommon>.Instance.m_defaultActions[m_controllerMap.hardwareGuid][3] = m_controllerMap.GetElementMap(m_controllerMap.GetFirstElementMapWithAction("jump").id).elementIdentifierId;
            }
        }

        // Reapplies the saved bindings of the current mode, each as a positive button on the first
        // element map of its action, and shows the custom-controller icon; modes other than these
        // three apply nothing.
        switch (m_gameMode)
        {
            case eGameMode.QuickMatch:
                if (SceneSingleton<DataManager>.Instance.m_saveData.m_controllerRemapped[controllerIndex] && m_controllerMap != null)
                {
                    m_controllerMap.ReplaceElementMap(
                        m_controllerMap.GetFirstElementMapWithAction("hit").id,
                        ReInput.mapping.GetAction("hit").id,
                        Pole.Positive,
                        SceneSingleton<DataManager>.Instance.m_saveData.m_remapHit[controllerIndex],
                        ControllerElementType.Button,
                        AxisRange.Positive,
                        false);

                    m_controllerMap.ReplaceElementMap(
                    m_controllerMap.GetFirstElementMapWithAction("pass").id,
                    ReInput.mapping.GetAction("pass").id,
                    Pole.Positive,
                    SceneSingleton<DataManager>.Instance.m_saveData.m_remapPass[controllerIndex],
                    ControllerElementType.Button,
                    AxisRange.Positive,
                    false);

                    m_controllerMap.ReplaceElementMap(
                    m_controllerMap.GetFirstElementMapWithAction("alt").id,
                    ReInput.mapping.GetAction("alt").id,
                    Pole.Positive,
                    SceneSingleton<DataManager>.Instance.m_saveData.m_remapAlt[controllerIndex],
                    ControllerElementType.Button,
                    AxisRange.Positive,
                    false);

                    m_controllerMap.ReplaceElementMap(
                    m_controllerMap.GetFirstElementMapWithAction("jump").id,
                    ReInput.mapping.GetAction("jump").id,
                    Pole.Positive,
                    SceneSingleton<DataManager>.Instance.m_saveData.m_remapjump[controllerIndex],
                    ControllerElementType.Button,
                    AxisRange.Positive,
                    false);


                    m_customController.SetActive(true);
                }

                break;

            // Keyed by tournament player index rather than by controller index.
            case eGameMode.Tournament:
                if(SceneSingleton<GameCommon>.Instance.m_tnmtRemapped[tnmtPlayerIndex] &&  m_controllerMap != null)
                {
                    m_controllerMap.ReplaceElementMap(
                        m_controllerMap.GetFirstElementMapWithAction("hit").id,
                        ReInput.mapping.GetAction("hit").id,
                        Pole.Positive,
                        SceneSingleton<GameCommon>.Instance.m_tnmtRemapHit[tnmtPlayerIndex],
                        ControllerElementType.Button,
                        AxisRange.Positive,
                        false);

                    m_controllerMap.ReplaceElementMap(
                    m_controllerMap.GetFirstElementMapWithAction("pass").id,
                    ReInput.mapping.GetAction("pass").id,
                    Pole.Positive,
                    SceneSingleton<GameCommon>.Instance.m_tnmtRemapPass[tnmtPlayerIndex],
                    ControllerElementType.Button,
                    AxisRange.Positive,
                    false);

                    m_controllerMap.ReplaceElementMap(
                    m_controllerMap.GetFirstElementMapWithAction("alt").id,
                    ReInput.mapping.GetAction("alt").id,
                    Pole.Positive,
                    SceneSingleton<GameCommon>.Instance.m_tnmtRemapAlt[tnmtPlayerIndex],
                    ControllerElementType.Button,
                    AxisRange.Positive,
                    false);

                    m_controllerMap.ReplaceElementMap(
                    m_controllerMap.GetFirstElementMapWithAction("jump").id,
                    ReInput.mapping.GetAction("jump").id,
                    Pole.Positive,
                    SceneSingleton<GameCommon>.Instance.m_tnmtRemapJump[tnmtPlayerIndex],
                    ControllerElementType.Button,
                    AxisRange.Positive,
                    false);


                    m_customController.SetActive(true);
                }
                break;

            // Read from the current story slot, so each slot keeps its own remap per controller
            // index.
            case eGameMode.StoryMode:
                if(  SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_controllerRemapped[controllerIndex] && m_controllerMap != null)
                {
                    m_controllerMap.ReplaceElementMap(
                        m_controllerMap.GetFirstElementMapWithAction("hit").id,
                        ReInput.mapping.GetAction("hit").id,
                        Pole.Positive,
                        SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_remapHit[controllerIndex],
                        ControllerElementType.Button,
                        AxisRange.Positive,
                        false);

                    m_controllerMap.ReplaceElementMap(
                    m_controllerMap.GetFirstElementMapWithAction("pass").id,
                    ReInput.mapping.GetAction("pass").id,
                    Pole.Positive,
                    SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_remapPass[controllerIndex],
                    ControllerElementType.Button,
                    AxisRange.Positive,
                    false);

                    m_controllerMap.ReplaceElementMap(
                    m_controllerMap.GetFirstElementMapWithAction("alt").id,
                    ReInput.mapping.GetAction("alt").id,
                    Pole.Positive,
                    SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_remapAlt[controllerIndex],
                    ControllerElementType.Button,
                    AxisRange.Positive,
                    false);

                    m_controllerMap.ReplaceElementMap(
                    m_controllerMap.GetFirstElementMapWithAction("jump").id,
                    ReInput.mapping.GetAction("jump").id,
                    Pole.Positive,
                    SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_remapjump[controllerIndex],
                    ControllerElementType.Button,
                    AxisRange.Positive,
                    false);


                    m_customController.SetActive(true);
                }
                break;
        }

        // A pad keeps no remap of another mode or player: without one here it plays with its defaults
        if (!IsControlRemapped() && m_controllerMap.controllerType == ControllerType.Joystick)
        {
            ResetRemap();
        }

        return ( m_controllerMap != null );
    }

    /// <summary>
    /// Begins the prompts at the first action; returns false and does nothing if Setup found no
    /// map.
    /// </summary>
    public bool Start()
    {
        if(m_controllerMap != null)
        {
            m_remapping = true;
            m_remappingActionIndex = 0;

            RemapNextAction();
        }


        return (m_controllerMap != null);
    }

    /// <summary>
    /// Must be called every frame while remapping. Any exit of the mapper from Listening counts as
    /// the current action finished, whether or not a press was mapped, and the next action is
    /// asked; after jump, index 3 becomes 4, which reaches the array length and ends the sequence.
    /// </summary>
    public void Update()
    {
        if ( m_remapping && m_inputMapper.status != InputMapper.Status.Listening)
        {
            m_remappingActionIndex++;
            if (m_remappingActionIndex >= m_remapActions.Length)
            {
                m_remapScreen.SetActive(false);
                m_remapping = false;

                // The icon marks the controller as custom-mapped; ResetRemap hides it again.
                m_customController.SetActive(true);
            }
            else
            {
                RemapNextAction();
            }
        }
    }

    public bool IsRemapping()
    {
        return m_remapping;
    }

    /// <summary>
    /// Shows the caption and starts the mapper on the first binding of the current action, which
    /// the press will replace; the map must hold at least one binding for that action.
    /// </summary>
    void RemapNextAction()
    {
        m_remapScreen.SetActive(true);
        m_remapText.text = m_remapActionsCaption[m_remappingActionIndex];

        string actionToRemap = m_remapActions[m_remappingActionIndex];
        ActionElementMap replaceActionElementMap = m_controllerMap.GetElementMapsWithAction(actionToRemap)[0];
        
        var context = new InputMapper.Context
        {
            actionId = ReInput.mapping.GetAction(actionToRemap).id,
            controllerMap = m_controllerMap,
            actionElementMapToReplace = replaceActionElementMap
        };

        m_inputMapper.Start(context);
    }

    /// <summary>
    /// Called by the mapper when a press is bound, with the index still on the action being asked.
    /// </summary>
    public void OnInputMapped(InputMapper.InputMappedEventData data)
    {
        int elementIdentifierID = data.actionElementMap.elementIdentifierId;

        for (int i = 0; i < m_remappingActionIndex; i++) 
        {
            if (m_newInputs[i] == elementIdentifierID)
            {
                // A repeat is refused by stepping the index back, so Update's increment returns it
                // to the same action and asks again; for example, pressing hit's button while on
                // alt (index 2) sets the index to 1, Update makes it 2, and Touch/Lob is prompted
                // again.
                m_remappingActionIndex--;
                return;
            }
        }

        // Recorded so that later actions in this run can be checked against it.
        m_newInputs[m_remappingActionIndex] = elementIdentifierID;

        // Persists the press into the current mode's store and marks the controller remapped
        // there; the inner cases follow m_remapActions order.
        switch(m_gameMode)
        {
            case eGameMode.QuickMatch:
                SceneSingleton<DataManager>.Instance.m_saveData.m_controllerRemapped[m_controllerIndex] = true;
                switch (m_remappingActionIndex)
                {
                    case 0:
                        SceneSingleton<DataManager>.Instance.m_saveData.m_remapHit[m_controllerIndex] = elementIdentifierID;
                        break;

                    case 1:
                        SceneSingleton<DataManager>.Instance.m_saveData.m_remapPass[m_controllerIndex] = elementIdentifierID;
                        break;

                    case 2:
                        SceneSingleton<DataManager>.Instance.m_saveData.m_remapAlt[m_controllerIndex] = elementIdentifierID;
                        break;

                    case 3:
                        SceneSingleton<DataManager>.Instance.m_saveData.m_remapjump[m_controllerIndex] = elementIdentifierID;
                        break;
                }
                break;

            case eGameMode.Tournament:
                SceneSingleton<GameCommon>.Instance.m_tnmtRemapped[m_tnmtPlayerIndex] = true;
                switch (m_remappingActionIndex)
                {
                    case 0:
                        SceneSingleton<GameCommon>.Instance.m_tnmtRemapHit[m_tnmtPlayerIndex] = elementIdentifierID;
                        break;

                    case 1:
                        SceneSingleton<GameCommon>.Instance.m_tnmtRemapPass[m_tnmtPlayerIndex] = elementIdentifierID;
                        break;

                    case 2:
                        SceneSingleton<GameCommon>.Instance.m_tnmtRemapAlt[m_tnmtPlayerIndex] = elementIdentifierID;
                        break;

                    case 3:
                        SceneSingleton<GameCommon>.Instance.m_tnmtRemapJump[m_tnmtPlayerIndex] = elementIdentifierID;
                        break;
                }
                break;

            case eGameMode.StoryMode:
                SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_controllerRemapped[m_controllerIndex] = true;
                switch (m_remappingActionIndex)
                {
                    case 0:
                        SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_remapHit[m_controllerIndex] = elementIdentifierID;
                        break;

                    case 1:
                        SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_remapPass[m_controllerIndex] = elementIdentifierID;
                        break;

                    case 2:
                        SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_remapAlt[m_controllerIndex] = elementIdentifierID;
                        break;

                    case 3:
                        SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_remapjump[m_controllerIndex] = elementIdentifierID;
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Reports the current mode's remapped flag for this controller or tournament player; false
    /// when there is no map and for any other mode.
    /// </summary>
    public bool IsControlRemapped()
    {
        if (m_controllerMap == null)
            return false;

        switch (m_gameMode)
        {
            case eGameMode.QuickMatch:
                return ( SceneSingleton<DataManager>.Instance.m_saveData.m_controllerRemapped[m_controllerIndex] ) ;
            case eGameMode.Tournament:
                return (SceneSingleton<GameCommon>.Instance.m_tnmtRemapped[m_tnmtPlayerIndex]);
            case eGameMode.StoryMode:
                return ( SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_controllerRemapped[m_controllerIndex] );
        }

        return false;
    }

    /// <summary>
    /// Clears the current mode's remapped flag, rebinds all four actions to the defaults Setup
    /// recorded for this hardware GUID, and hides the custom icon. It needs a successful Setup, as
    /// it reads m_controllerMap and that defaults entry; for other modes no flag is cleared but the
    /// rebinding still happens.
    /// </summary>
    public void ResetRemap()
    {
        switch (m_gameMode)
        {
            case eGameMode.QuickMatch:
                SceneSingleton<DataManager>.Instance.m_saveData.m_controllerRemapped[m_controllerIndex] = false;
                break;
            case eGameMode.Tournament:
                SceneSingleton<GameCommon>.Instance.m_tnmtRemapped[m_tnmtPlayerIndex] = false;
                break;
            case eGameMode.StoryMode:
                SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_controllerRemapped[m_controllerIndex] = false;
                break;
        }

        m_controllerMap.ReplaceElementMap(
        m_controllerMap.GetFirstElementMapWithAction("hit").id,
        ReInput.mapping.GetAction("hit").id,
        Pole.Positive,
        SceneSingleton<GameCommon>.Instance.m_defaultActions[ m_controllerMap.hardwareGuid ][0],
        ControllerElementType.Button,
        AxisRange.Positive,
        false);

        m_controllerMap.ReplaceElementMap(
        m_controllerMap.GetFirstElementMapWithAction("pass").id,
        ReInput.mapping.GetAction("pass").id,
        Pole.Positive,
        SceneSingleton<GameCommon>.Instance.m_defaultActions[m_controllerMap.hardwareGuid][1],
        ControllerElementType.Button,
        AxisRange.Positive,
        false);

        m_controllerMap.ReplaceElementMap(
        m_controllerMap.GetFirstElementMapWithAction("alt").id,
        ReInput.mapping.GetAction("alt").id,
        Pole.Positive,
        SceneSingleton<GameCommon>.Instance.m_defaultActions[m_controllerMap.hardwareGuid][2],
        ControllerElementType.Button,
        AxisRange.Positive,
        false);

        m_controllerMap.ReplaceElementMap(
        m_controllerMap.GetFirstElementMapWithAction("jump").id,
        ReInput.mapping.GetAction("jump").id,
        Pole.Positive,
        SceneSingleton<GameCommon>.Instance.m_defaultActions[m_controllerMap.hardwareGuid][3],
        ControllerElementType.Button,
        AxisRange.Positive,
        false);

        m_customController.SetActive(false);
    }
}
