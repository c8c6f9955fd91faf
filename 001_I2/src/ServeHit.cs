/*
 * Plays either the drop events or the regular events, depending on the drop flag's value when this
 * event fires.
 */
using UnityEngine;

public class ServeHit : TimedEvent
{
	public FENVERIXBool m_oDrop;
	public Transform m_oDropEvents;
	public Transform m_oRegularEvents;
		public override void play()
	{
		base.play();
		if ( m_oDrop.getValue() )
		{
			FENVERIXUtils.playEvents( m_oDropEvents );
		}
		else
		{
			FENVERIXUtils.playEvents( m_oRegularEvents );
		}
	}
}
