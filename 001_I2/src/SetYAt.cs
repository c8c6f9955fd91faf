/*
 * A state behaviour that sets the wrapped transform's Y to a fixed height on every updateLast.
 */
using UnityEngine;

public class SetYAt : StateBehavior
{
    public float m_fHeight;

    public FENVERIXTransform m_oT;

    public SetYAt ( )
    {

    }

    protected override void Awake( )
    {
        base.Awake( );

        // The wrapper must be initialized before updateLast uses it.
        m_oT.initialize( );
    }

    public override void updateLast( )
    {
        base.updateLast( );

        m_oT.m_oT.setY( m_fHeight );
    }
}
