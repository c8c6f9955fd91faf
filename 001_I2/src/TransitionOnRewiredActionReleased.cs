/// <summary>
/// Fires a state transition when a player's named action is not held or was just released, each
/// check switched on by its own flag; only just-released defaults on.
/// </summary>
public class TransitionOnRewiredActionReleased : StateTransition
{
	public int m_iPlayer;
	public string m_sAction;
	public bool m_bOnReleased;
	public bool m_bOnJustReleased = true;

	public override bool update()
	{
		return (this.m_bOnReleased && !SceneSingleton<RewiredManager>.Instance.GetAction(this.m_iPlayer, this.m_sAction)) || (this.m_bOnJustReleased && SceneSingleton<RewiredManager>.Instance.GetActionUp(this.m_iPlayer, this.m_sAction));
	}
}
