/*
 * A state transition that fires once the object from m_oT comes within m_fDistance of
 * m_oTransform, or of the fixed m_vPosition when no transform is set. It compares squared
 * distances, with the square cached in Awake, so later changes to m_fDistance have no effect.
 */
using UnityEngine;

public class TransitionOnObjectAtDistance : StateTransition
{
	public FENVERIXTransform m_oT;
	public float m_fDistance = 1f;
	private float m_fSqrDistance;
	
	public Transform m_oTransform;
	public Vector3 m_vPosition;
	
	protected override void Awake ()
	{
		base.Awake ();
		m_oT.initialize();
		m_fSqrDistance = m_fDistance*m_fDistance;
	}
	
	public override bool update ()
	{
		if(m_oTransform != null)
		{
			if(UnityUtils.sqrDistance(m_oT.getValue().position,m_oTransform.position) < m_fSqrDistance)
			{
				return true;
			}
		}
		else
		{
			if(UnityUtils.sqrDistance(m_oT.getValue().position,m_vPosition) < m_fSqrDistance)
			{
				return true;
			}
		}
		return false;
	}
}
