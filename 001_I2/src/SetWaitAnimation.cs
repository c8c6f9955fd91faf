/*
 * Plays the event children under the transform that matches the selected waiting animation. The
 * selection then falls back to Normal, so another component has to set it again before each play
 * that needs a different animation.
 */
using UnityEngine;

public class SetWaitAnimation : TimedEvent
{
	public eWaitingForAnimation m_iAnim;

	public Transform m_oWait;
	public Transform m_oReception;
	public Transform m_oPassUp;
	public Transform m_oPassDown;
	public Transform m_oShot;

	public override void play()
	{
		base.play();

		switch (m_iAnim)
		{
		case eWaitingForAnimation.Normal:
			FENVERIXUtils.playEvents(m_oWait, false);
			break;
		case eWaitingForAnimation.Reception:
			FENVERIXUtils.playEvents(m_oReception, false);
			break;
		case eWaitingForAnimation.PassUp:
			FENVERIXUtils.playEvents(m_oPassUp, false);
			break;
		case eWaitingForAnimation.PassDown:
			FENVERIXUtils.playEvents(m_oPassDown, false);
			break;
		case eWaitingForAnimation.Shot:
			FENVERIXUtils.playEvents(m_oShot, false);
			break;
		}

		// The reset comes after the switch, so a one-time choice such as Shot plays exactly once.
		m_iAnim = eWaitingForAnimation.Normal;
	}
}
