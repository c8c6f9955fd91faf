using UnityEngine;

/// <summary>
/// The ball is a bomb whose fuse burns while the ball is in play; a point won while it is about to
/// explode is worth three (MatchManager.endPoint)
/// </summary>
public class SuperBlastBomb : SuperBlastElement
{
	public BombBallUpdate m_oBombBallUpdate = new BombBallUpdate();

	public override eSuperBlastElement getElement()
	{
		return eSuperBlastElement.Bomb;
	}

	public override void resetPoint()
	{
		m_oBombBallUpdate.reset();
	}

	void Update()
	{
		MatchManager oMatch = StateMachineSingleton<MatchManager>.Instance;
		if (oMatch.m_bAboutToServe || oMatch.m_bEndPoint.getValue())
		{
			return;
		}
		m_oBombBallUpdate.update(Time.deltaTime);
	}
}
