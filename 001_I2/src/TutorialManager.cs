/*
 * Tutorial state machine singleton holding two takeout position objects.
 */
using UnityEngine;

public class TutorialManager : StateMachineSingleton<TutorialManager>
{
	public GameObject m_oTakeoutPos;
	public GameObject m_oBallTakeoutPos;
}
