/*
 * On entering this state, shuffles team indices 0 to teamCount-1 into a random draw order. It
 * stores that order in GameCommon and resets tournament progress.
 */
using UnityEngine;
using System.Collections.Generic;

public class TournamentDrawBehavior : StateBehavior {
	public override void activate() {
		base.activate();
		var teamCount = SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount;
		var drawTeams = new List<int>();
		for( int i = 0; i < teamCount; i++ ) {
			drawTeams.Add( i );
		}

		// Walks down from the last position, swapping each with one drawn at or below it.
		for( int i = teamCount - 1; i > 0; i-- ) {
			int j = RandomUtils.getInt( "teams", 0, i + 1 );
			int team = drawTeams[ i ];
			drawTeams[ i ] = drawTeams[ j ];
			drawTeams[ j ] = team;
		}

		SceneSingleton<GameCommon>.Instance.SetTournamentTeamsInDraw( drawTeams.ToArray() );
		SceneSingleton<GameCommon>.Instance.ResetTournametProgress();
	}
}
