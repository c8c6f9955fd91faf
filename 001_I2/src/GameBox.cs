/*
 * Holds level-wide static state: ball and net constants, the shared ball entity and the scene
 * object named currentTarget.
 */
using UnityEngine;

public class GameBox
{
    public const float BALL_GROUND = 0.3f;
    public static float m_fNetHeight = 2.5f;
    public static float m_fBallRadius = 0.3f;

    public static BallEntity m_oBall;
    public static Transform m_oCurrentTarget;
    
    public static void initializeLevel( )
    {
        // Only the first call finds and initializes the ball, but every call looks up the target
        // again.
        if ( m_oBall == null )
        {
            m_oBall = GameObject.FindObjectOfType<BallEntity>( );
            m_oBall.initialize( );
        }

        m_oCurrentTarget = GameObject.Find( "currentTarget" ).transform;
    }

}
