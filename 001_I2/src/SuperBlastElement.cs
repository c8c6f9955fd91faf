using UnityEngine;

/// <summary>
/// An element of super blast mode, under the SuperBlastManager; enabled only when the match uses it
/// </summary>
public class SuperBlastElement : MonoBehaviour
{
	public virtual eSuperBlastElement getElement()
	{
		return eSuperBlastElement.total;
	}

	public virtual void playerHitBall()
	{
	}

	public virtual void resetPoint()
	{
	}
}
