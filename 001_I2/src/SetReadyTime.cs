/*
 * When played, this marks the player busy. It sets the game time when the player can act again and
 * the position it should be in then, chosen by action type.
 */
using UnityEngine;

public class SetReadyTime : PlayerTimedEvent
{
    public eBusyAction m_iAction;

    public SetReadyTime( )
    {

    }

    public override void play( )
    {
        base.play( );

        // The time starts from the current match time and each case adds a delay. An action with
        // no case leaves it at now and leaves the ready position unchanged.
        m_oPlayer.m_fReadyToDoStuffAt = StateMachineSingleton<MatchManager>.Instance.m_fGameTime;

        switch ( m_iAction )
        {
            case eBusyAction.Dive:
                {
                    // A dive waits the dive time plus one second, so a dive time of 0.8 gives now
                    // + 1.8.
                    m_oPlayer.m_fReadyToDoStuffAt += m_oPlayer.m_oStats.m_fDiveTime + 1.0f;

                    // The ready position is the current one moved along the move vector, flattened
                    // to the ground plane, by the dive distance.
                    m_oPlayer.m_vReadyPosition = m_oPlayer.transform.position + m_oPlayer.m_vMoveVector.getValue( ).toVector3xz( ) * m_oPlayer.m_oStats.m_fDiveDistance;
                }
                break;
            case eBusyAction.Throw:
                {
                    m_oPlayer.m_fReadyToDoStuffAt += m_oPlayer.m_oStats.m_fThrowTime + 0.5f;

                    m_oPlayer.m_vReadyPosition = m_oPlayer.transform.position + m_oPlayer.m_vMoveVector.getValue( ).toVector3xz( ) * m_oPlayer.m_oStats.m_fThrowDistance;
                }
                break;
            // Jump, Hit and SpecialHit use fixed delays and keep the player where it is.
            case eBusyAction.Jump:
                {
                    m_oPlayer.m_fReadyToDoStuffAt += 1.0f;

                    m_oPlayer.m_vReadyPosition = m_oPlayer.transform.position;
                }
                break;
            case eBusyAction.Hit:
                {
                    m_oPlayer.m_fReadyToDoStuffAt += 0.35f;

                    m_oPlayer.m_vReadyPosition = m_oPlayer.transform.position;
                }
                break;
            case eBusyAction.SpecialHit:
                {
                    m_oPlayer.m_fReadyToDoStuffAt += 0.90f;

                    m_oPlayer.m_vReadyPosition = m_oPlayer.transform.position;
                }
                break;
        }

    }
}
