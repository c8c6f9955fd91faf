/*
 * On activation, runs the base state logic and then hides m_oUI.
 */
using UnityEngine;

public class ControllerAppletCheck : StateBehavior {

	public GameObject m_oUI;

	public override void activate()
	{
		base.activate();
		m_oUI.SetActive(false);
	}
}
