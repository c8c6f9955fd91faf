/*
 * Keeps a transform at another one every frame (the active-player mark on its player).
 */
using UnityEngine;

public class SetAtTransform : MonoBehaviour
{
	public FENVERIXTransform m_oT = new FENVERIXTransform();		//!< Transform that follows
	public FENVERIXTransform m_oTarget = new FENVERIXTransform();	//!< Transform followed

	void Awake()
	{
		m_oT.initialize();
		m_oTarget.initialize();
	}

	void LateUpdate()
	{
		if (m_oTarget.m_oT != null)
		{
			m_oT.m_oT.position = m_oTarget.m_oT.position;
		}
	}
}
