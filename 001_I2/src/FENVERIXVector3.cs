/*
 * A Vector3 value of a FENVERIX part, set in the inspector or at run time.
 */
using UnityEngine;

[System.Serializable]
public class FENVERIXVector3
{
	public Vector3 m_vValue;

	public FENVERIXVector3() { }

	public FENVERIXVector3(Vector3 _vValue)
	{
		m_vValue = _vValue;
	}

	public Vector3 getValue()
	{
		return m_vValue;
	}

	public void setValue(Vector3 _vValue)
	{
		m_vValue = _vValue;
	}
}
