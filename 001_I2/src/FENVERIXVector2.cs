/*
 * A Vector2 value of a FENVERIX part: its own (Direct) or the one a Vector2Container holds
 * (Container), such as a stick direction written every frame.
 */
using UnityEngine;

[System.Serializable]
public class FENVERIXVector2
{
	public eReferenceType m_iType = eReferenceType.Direct;
	public Vector2 m_vValue;
	public Vector2Container m_oContainer;

	public FENVERIXVector2() { }

	public FENVERIXVector2(Vector2 _vValue)
	{
		m_vValue = _vValue;
	}

	public Vector2 getValue()
	{
		return m_iType == eReferenceType.Container ? m_oContainer.m_Value : m_vValue;
	}

	public void setValue(Vector2 _vValue)
	{
		if (m_iType == eReferenceType.Container)
		{
			m_oContainer.m_Value = _vValue;
		}
		else
		{
			m_vValue = _vValue;
		}
	}
}
