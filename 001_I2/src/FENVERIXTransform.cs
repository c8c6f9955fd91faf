/*
 * A transform a FENVERIX part refers to: set directly, or found by object name or by tag when
 * initialized.
 */
using UnityEngine;

[System.Serializable]
public class FENVERIXTransform
{
	public eReferenceType m_iType = eReferenceType.Direct;
	public string m_sName = string.Empty;				//!< Object name (Name) or tag (Tag) to look for
	public Transform m_oT;

	public void initialize()
	{
		GameObject oObject = null;
		if (m_iType == eReferenceType.Name)
		{
			oObject = GameObject.Find(m_sName);
		}
		else if (m_iType == eReferenceType.Tag)
		{
			oObject = GameObject.FindGameObjectWithTag(m_sName);
		}
		if (oObject != null)
		{
			m_oT = oObject.transform;
		}
	}

	public Transform getValue()
	{
		return m_oT;
	}
}
