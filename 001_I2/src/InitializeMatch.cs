/*
 * A timed event that sets up a match in a fixed order: the level, then the match manager and its
 * player lists, then the AI tiers, and last it prepares both teams for take-out with a null first
 * argument.
 */
using UnityEngine;

public class InitializeMatch : TimedEvent {


	public InitializeMatch(){}

	public override void play(){
		base.play();
        GameBox.initializeLevel();
		StateMachineSingleton<MatchManager>.Instance.initialize();
        StateMachineSingleton<MatchManager>.Instance.initializePlayerLists();
        SceneSingleton<AITierManager>.Instance.applyTiers();

        AIUtils.prepareTeamForTakeOut(null, StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft);
        AIUtils.prepareTeamForTakeOut(null, StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight);
    }

}
