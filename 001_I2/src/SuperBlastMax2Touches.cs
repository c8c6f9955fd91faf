using UnityEngine;

/// <summary>
/// A team may touch the ball only twice
/// </summary>
public class SuperBlastMax2Touches : SuperBlastElement
{
	public override eSuperBlastElement getElement()
	{
		return eSuperBlastElement.Max2Touches;
	}

	public override void resetPoint()
	{
		StateMachineSingleton<MatchManager>.Instance.m_iMaxHitsPerZone = 2;
	}
}
