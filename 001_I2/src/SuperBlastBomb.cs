using UnityEngine;

/// <summary>
/// The ball is a bomb whose fuse burns while the ball is in play; a point won while it is about to
/// explode is worth three (MatchManager.endPoint), and when it explodes the side it is on loses the point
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
		if (m_oBombBallUpdate.update(Time.deltaTime))
		{
			oMatch.endPoint(GameBox.m_oBall.transform.position.x >= 0f, string.Empty, eMatchMessageType.Out);
		}
	}
}
