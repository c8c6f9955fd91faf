/*
 * A timed event that ends the current point when the ball is grounded, choosing the credited side
 * from the ball's x position, whether it landed within the court limits, and the zone of the last
 * player to touch it.
 */
using UnityEngine;

public class EndPointOnBallGrounded : TimedEvent {
	

	public EndPointOnBallGrounded(){}


	public override void play(){
		base.play();
		
		Vector3 pos = m_oOwner.transform.position;
		float distanceToLimits = GameUtils.getDistanceToCourtLimits( pos.toVector2xz() );
		
		// The ball counts as in when its distance to the court limits minus its radius is
		// negative; with a distance of 0.3 and a radius of 0.2 the result is 0.1, so it is out.
		bool inLimits =  distanceToLimits -  GameBox.m_oBall.m_fRadius< 0;
        eActiveZone lastZone;

        // With no recorded last player, the ball's own zone is used as the last zone.
        if(StateMachineSingleton<MatchManager>.Instance.m_oLastPlayer == null) {
            lastZone = GameBox.m_oBall.m_iZone;
        } else {
            lastZone = StateMachineSingleton<MatchManager>.Instance.m_oLastPlayer.m_iZone;
		}

        string message = string.Empty;

        // An in ball leaves the message empty; an out ball picks the block-out text when the ball
        // came from a block.
        if (!inLimits) {
            if (StateMachineSingleton<MatchManager>.Instance.m_bComesFromBlock) {
                message = UnityUtils.getTranslation("gameplay/faultBlockOut");
            } else {
                message = UnityUtils.getTranslation("gameplay/faultOut");
            }
        }

        // A last hit from the opposite court overrides the position checks: the first argument is
        // true unless the last player was in the left zone, and the message is the fixed not-saved
        // text.
        if (StateMachineSingleton<MatchManager>.Instance.m_bLastHitWasFromOppositeCourt) {
            StateMachineSingleton<MatchManager>.Instance.endPoint( !(StateMachineSingleton<MatchManager>.Instance.m_oLastPlayer.m_iZone == eActiveZone.Left), UnityUtils.getTranslation("gameplay/faultBallNotSaved"), eMatchMessageType.Out, 1);
        } else if (pos.x < 0) {
			// For x < 0, the first argument is true only when the ball is out and the last touch
			// came from the right zone.
			StateMachineSingleton<MatchManager>.Instance.endPoint( !inLimits && lastZone == eActiveZone.Right, message, eMatchMessageType.Out, 1 );
		}
		else {			
            // For x >= 0, the first argument is true when the ball is in, or when it is out and
            // the last touch came from the right zone.
            StateMachineSingleton<MatchManager>.Instance.endPoint( inLimits || (!inLimits && lastZone == eActiveZone.Right), message, eMatchMessageType.Out, 1 );
		}
	}
}
