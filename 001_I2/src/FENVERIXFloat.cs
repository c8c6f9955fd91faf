/*
 * A float value of a FENVERIX part, set in the inspector or at run time; it reads as a float.
 */
[System.Serializable]
public class FENVERIXFloat
{
	public float m_fValue;

	public FENVERIXFloat() { }

	public FENVERIXFloat(float _fValue)
	{
		m_fValue = _fValue;
	}

	public float getValue()
	{
		return m_fValue;
	}

	public void setValue(float _fValue)
	{
		m_fValue = _fValue;
	}

	public static implicit operator float(FENVERIXFloat _oValue)
	{
		return _oValue.m_fValue;
	}
}
