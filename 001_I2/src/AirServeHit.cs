/*
 * Plays the base timed event, then fires the hard event group when m_oHard is set and the soft
 * group otherwise.
 */
using UnityEngine;

public class AirServeHit : TimedEvent
{
    public FENVERIXBool m_oHard;
    public Transform m_oHardEvents;
    public Transform m_oSoftEvents;

    public override void play()
    {
        base.play();

        if (m_oHard.getValue())
            FENVERIXUtils.playEvents(m_oHardEvents);
        else
            FENVERIXUtils.playEvents(m_oSoftEvents);
    }
}
