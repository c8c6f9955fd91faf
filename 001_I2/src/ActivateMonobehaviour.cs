using UnityEngine;

//----------------------------------------------------------------
[System.Serializable]
public class ActivateMonobehaviour : TimedEvent
{
	public MonoBehaviour	m_oComponent = null;		//!< monobehaviour that will be enabled/disabled
	public bool				m_bActive = true;			//!< should I enable or disable the component?

	//-----------------------------------------------------------
	public override void play()
	{
		base.play();
		m_oComponent.enabled = m_bActive;
	}
}
