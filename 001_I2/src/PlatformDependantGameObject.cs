/*
 * On Awake, shows or hides its game object according to the m_pc flag.
 */
using UnityEngine;

public class PlatformDependantGameObject : MonoBehaviour
{
	public bool m_pc;
	public bool m_ps4;
	public bool m_switch;
	public bool m_xboxone;

	void Awake()
	{
		gameObject.SetActive(m_pc);
	}
}
