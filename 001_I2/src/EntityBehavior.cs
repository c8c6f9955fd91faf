/*
 * State behavior that caches the nearest GameEntity found through its parents whenever references
 * refresh.
 */
using UnityEngine;

public class EntityBehavior : StateBehavior
{
	[HideInInspector]
	public GameEntity m_oEntity;

	public override void updateParentReferences()
	{
		base.updateParentReferences();
		m_oEntity = UnityUtils.getComponentInParents<GameEntity>(transform);
	}
}
