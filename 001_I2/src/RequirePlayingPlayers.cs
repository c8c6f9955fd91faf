using UnityEngine;

//----------------------------------------------------------------
[System.Serializable]
public class RequirePlayingPlayers : TimedEvent
{
	public bool			m_require = true;		//!< If this is true, the rewired manager will require players to remain playing them match. If it's false not all players are required

	//-----------------------------------------------------------
	public override void play()
	{
		base.play();
		RewiredManager.Instance.RequirePlayingPlayers(m_require);
	}
}
