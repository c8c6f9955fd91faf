/*
 * A component a FENVERIX part refers to: set directly (Direct or Container), or found when
 * initialized by object name, by tag, in the parents of the part, or by its type in the scene.
 */
using UnityEngine;

[System.Serializable]
public class FENVERIXComponent<T> where T : Component
{
	public eReferenceType m_iType = eReferenceType.Direct;
	public string m_sName = string.Empty;				//!< Object name (Name) or tag (Tag) to look for
	public T m_oC;

	public void initialize(Transform _oFrom)
	{
		switch (m_iType)
		{
		case eReferenceType.Name:
			GameObject oNamed = GameObject.Find(m_sName);
			m_oC = oNamed != null ? oNamed.GetComponent<T>() : null;
			break;
		case eReferenceType.Tag:
			GameObject oTagged = GameObject.FindGameObjectWithTag(m_sName);
			m_oC = oTagged != null ? oTagged.GetComponent<T>() : null;
			break;
		case eReferenceType.Parents:
			m_oC = UnityUtils.getComponentInParents<T>(_oFrom, true);
			break;
		case eReferenceType.Type:
			m_oC = Object.FindObjectOfType<T>();
			break;
		}
	}
}

[System.Serializable]
public class FENVERIXComponentBaseEntity : FENVERIXComponent<GameEntity>
{
}

[System.Serializable]
public class FENVERIXComponentActionPlayerBase : FENVERIXComponent<ActionPlayerBase>
{
}
