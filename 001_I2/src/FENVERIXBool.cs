/*
 * A bool value of a FENVERIX part, set in the inspector or at run time.
 */
[System.Serializable]
public class FENVERIXBool
{
	public bool m_bValue;

	public FENVERIXBool() { }

	public FENVERIXBool(bool _bValue)
	{
		m_bValue = _bValue;
	}

	public void initialize()
	{
	}

	public bool getValue()
	{
		return m_bValue;
	}

	public void setValue(bool _bValue)
	{
		m_bValue = _bValue;
	}
}
