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

		drawTeams.Sort( ( x, y ) => { return RandomUtils.getInt( "teams", -1, 1 ); } );

		SceneSingleton<GameCommon>.Instance.SetTournamentTeamsInDraw( drawTeams.ToArray() );
		SceneSingleton<GameCommon>.Instance.ResetTournametProgress();
	}
}
