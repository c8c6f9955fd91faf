/// <summary>
/// Each update writes one player's two named axes into the shared Vector2 target as a stick vector.
/// </summary>
public class UpdateRewiredTwoAxis : StateBehavior
{
	public int m_iPlayer;
	public string m_sHorizontal;
	public string m_sVertical;
	public Vector2Container m_oTarget;

	public override void update()
	{
		this.m_oTarget.m_Value = SceneSingleton<RewiredManager>.Instance.GetStickV2(this.m_iPlayer, this.m_sHorizontal, this.m_sVertical);
	}
}
