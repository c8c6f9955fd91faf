/*
 * A timed event that, when played, writes a fixed force vector into the target entity's m_oC.
 */
using UnityEngine;

public class SetEntityForce : TimedEvent
{
    public FENVERIXComponentBaseEntity m_oEntity;
    public Vector3 m_vForce;

    public SetEntityForce( )
    {

    }

    public override void play( )
    {
        base.play( );

        // Initializes the entity with this transform first if it is not set up yet.
        if ( m_oEntity.m_oC == null )
        {
            m_oEntity.initialize( transform );
        }

        m_oEntity.m_oC.m_vForce = m_vForce;
    }

}
