/*
 * Caches the camera tagged MainCamera on Awake, then on each state update turns the target toward
 * it, using the camera's up vector.
 */
using UnityEngine;

public class BillboardUpdater : StateBehavior
{
	public FENVERIXTransform m_oTarget;
	private Camera m_oCamera;

	protected override void Awake()
	{
		base.Awake();
		m_oCamera = GameObject.FindGameObjectWithTag( "MainCamera" ).GetComponent<Camera>();
	}

	public override void update()
	{
		base.update();
		m_oTarget.getValue().LookAt( m_oCamera.transform.position, m_oCamera.transform.up );
	}
}
