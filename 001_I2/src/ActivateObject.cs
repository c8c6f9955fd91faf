using UnityEngine;

//----------------------------------------------------------------
[System.Serializable]
public class ActivateObject : TimedEvent
{
	public GameObject		m_oObject = null;			//!< Object that will be activated/deactivated
	public bool				m_bActive = true;			//!< should I activate or deactivate the object?

	//-----------------------------------------------------------
	public override void play()
	{
		base.play();
		m_oObject.SetActive(m_bActive);
	}
}
