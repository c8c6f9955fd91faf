/*
 * Transition and timed-event bases that rerun the base refresh, then cache the nearest GameEntity
 * among their parents for subclasses.
 */
using UnityEngine;

[System.Serializable]
public class EntityStateTransition : StateTransition
{
	[HideInInspector]
	public GameEntity m_oEntity;

	public override void updateParentReferences()
	{
		base.updateParentReferences();
		m_oEntity = UnityUtils.getComponentInParents<GameEntity>(transform);
	}
}

[System.Serializable]
public class EntityTimedEvent : TimedEvent
{
	[HideInInspector]
	public GameEntity m_oEntity;

	public override void updateParentReferences()
	{
		base.updateParentReferences();
		m_oEntity = UnityUtils.getComponentInParents<GameEntity>(transform);
	}
}
