using UnityEngine;

/// <summary>
/// Icy floor: an AI player cannot stop where it wants and slides on past it
/// </summary>
public class SuperBlastIcyFloor : SuperBlastElement
{
	public float m_fSlideTime = 0.3f;						//!< Seconds the player goes on past its destination

	public override eSuperBlastElement getElement()
	{
		return eSuperBlastElement.IcyFloor;
	}

	public void slide(PlayerEntity _oPlayer, float _fReaction, Vector3 _vDestination, MachineState _oThen)
	{
		float fTime = _oPlayer.toReachPoint(_vDestination) + m_fSlideTime;
		Vector3 vNormal = (_vDestination - _oPlayer.transform.position).toYAt(0f).normalized;
		_oPlayer.m_oActions.m_oMove.setStateData(_oThen, fTime, vNormal);
		_oPlayer.changeActionWithReaction(_oPlayer.m_oActions.m_oMove, _fReaction);
	}
}
