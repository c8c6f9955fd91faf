/*
 * On every updateLast, this moves the transform to another transform's position, resets its
 * rotation and sets its height to a fixed value.
 */
using UnityEngine;

public class SetYAtRelative : StateBehavior
{
    public float m_fHeight;

    public FENVERIXTransform m_oT;
    public FENVERIXTransform m_oRelativeTo;

    public SetYAtRelative( )
    {

    }

    protected override void Awake( )
    {
        base.Awake( );

        m_oT.initialize( );
        m_oRelativeTo.initialize( );
    }

    public override void updateLast( )
    {
        base.updateLast( );

        m_oT.m_oT.position = m_oRelativeTo.m_oT.position;
        m_oT.m_oT.rotation = Quaternion.identity;
        // Y is set after the position is copied, so the copied height is replaced.
        m_oT.m_oT.setY( m_fHeight );
    }
}
