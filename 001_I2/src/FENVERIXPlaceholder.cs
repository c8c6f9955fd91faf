using UnityEngine;

//----------------------------------------------------------------
public class FENVERIXPlaceholder : MonoBehaviour
{
	public eFENVERIXComponent	m_iType;									//!< Type of FENVERIX component this placeholder is
	public string			m_sDescription	= null;						//!< Description of this placeholder
}
