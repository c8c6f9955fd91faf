/*
 * A state behavior that resets match state so play can start the next set, and also clears the set
 * counts once the match is over.
 */
using UnityEngine;

public class EndSetUpdater : StateBehavior {


    public EndSetUpdater() { }

    public override void activate() {
        base.activate();
    }

    /// <summary>
    /// Clears both scores and switches the EndSet machine off and the Game machine on. It then
    /// resets the point, its end flag, the game time, the last hit time and every player's ready
    /// time to zero.
    /// </summary>
    public void restart(){
        StateMachineSingleton<MatchManager>.Instance.m_iLeftScore = 0;
        StateMachineSingleton<MatchManager>.Instance.m_iRightScore = 0;
        StatesManager.Instance.SetMachineEnabled("EndSet", false);
        StatesManager.Instance.SetMachineEnabled("Game", true);
        StateMachineSingleton<MatchManager>.Instance.resetPoint();
        StateMachineSingleton<MatchManager>.Instance.m_bEndPoint.setValue(false);
        StateMachineSingleton<MatchManager>.Instance.m_fGameTime = 0;
        StateMachineSingleton<MatchManager>.Instance.m_fLastPlayerHit = 0;

        for(int i=0;i< StateMachineSingleton<MatchManager>.Instance.m_aoAllPlayers.Count; i++) {
            StateMachineSingleton<MatchManager>.Instance.m_aoAllPlayers[i].m_fReadyToDoStuffAt = 0;
        }


        // Set counts are zeroed and the set texts refreshed only when the match has ended; between
        // sets the sets won are kept.
        if (StateMachineSingleton<MatchManager>.Instance.isEndMatch()) {
            StateMachineSingleton<MatchManager>.Instance.m_iLeftSets = 0;
            StateMachineSingleton<MatchManager>.Instance.m_iRightSets = 0;
            StateMachineSingleton<MatchManager>.Instance.updateSetTexts();
        }

    }
}
