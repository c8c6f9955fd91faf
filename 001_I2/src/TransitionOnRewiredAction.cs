/// <summary>
/// Fires a state transition for one player's named action when it is held, just pressed, or pressed
/// within the last m_fTimeWindow seconds, each test switched on by its own field; only just-pressed
/// is on by default.
/// </summary>
public class TransitionOnRewiredAction : StateTransition
{
	public int m_iPlayer;
	public string m_sAction;
	public bool m_bOnPressed;
	public bool m_bOnJustPressed = true;
	public float m_fTimeWindow;

	public override bool update()
	{
		return (this.m_bOnPressed && SceneSingleton<RewiredManager>.Instance.GetAction(this.m_iPlayer, this.m_sAction)) || (this.m_bOnJustPressed && SceneSingleton<RewiredManager>.Instance.GetActionDown(this.m_iPlayer, this.m_sAction)) || (this.m_fTimeWindow > 0f && SceneSingleton<RewiredManager>.Instance.WasActionPressed(this.m_iPlayer, this.m_sAction, this.m_fTimeWindow));
	}
}
