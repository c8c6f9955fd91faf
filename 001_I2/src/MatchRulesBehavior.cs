/*
 * Shows the match settings as a menu state. On entry the four sliders are loaded from GameCommon;
 * start, submit or cancel from the menu player, or a "Continue" event, then returns to
 * m_previousState.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchRulesBehavior : StateBehavior
{
    public MachineState m_previousState;

    [SerializeField]
    private Slider m_sliderPoints;
    [SerializeField]
    private Slider m_sliderSets;
    [SerializeField]
    private Slider m_sliderWinningCondition;
    [SerializeField]
    private Slider m_sliderDifficulty;



    public override void activate()
    {
        base.activate();

        m_sliderPoints.value = SceneSingleton<GameCommon>.Instance.GetPointsForSlider();
        m_sliderSets.value = SceneSingleton<GameCommon>.Instance.GetSetsForSlider();            
        m_sliderDifficulty.value = (int)SceneSingleton<GameCommon>.Instance.AITier;
        m_sliderWinningCondition.value = (int)SceneSingleton<GameCommon>.Instance.VictoryType;

        // Removed again in deactivate, so the handler only runs while this state is active.
        SceneSingleton<EventManager>.Instance.StartListening("Continue", Continue);
    }

    public override void update()
    {
        base.update();

        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIStart") ||
            SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit") ||
            SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
        {
            Continue();
        }
    }

    public void Continue()
    {
        AudioHelper.PlayUISelect();
        m_oOwnerMachine.changeGlobalState(m_previousState);
    }

    public override void deactivate()
    {
        base.deactivate();

        SceneSingleton<EventManager>.Instance.StopListening("Continue", Continue);
    }

    /// <summary>
    /// Lets other code choose which state Continue returns to.
    /// </summary>
    public void SetPreviousState(MachineState previousState)
    {
        m_previousState = previousState;
    }
}
