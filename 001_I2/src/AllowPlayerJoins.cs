using UnityEngine;

//----------------------------------------------------------------
[System.Serializable]
public class AllowPlayerJoins : TimedEvent
{
	public bool			m_bAllow = true;	//!< if this is true, the rewired manager will activate joining, if it's false it will shut it off

	//-----------------------------------------------------------
	public override void play()
	{
		base.play();
		RewiredManager.Instance.AllowPlayerJoining(m_bAllow);
	}
}
