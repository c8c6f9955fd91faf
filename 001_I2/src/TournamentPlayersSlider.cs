/*
 * Slider for the tournament player count, which it shows as its value plus one and saves as its
 * raw value.
 */
using UnityEngine;

public class TournamentPlayersSlider : SliderPlus {
	public TournamentTeamsSlider teams;
	public override void OnEnable() {
		// The flag lets the forced onValueChanged below skip the team adjustment and the move
		// sound.
		m_justEnabled = true;
		slider.value = SceneSingleton<DataManager>.Instance.m_saveData.m_tnmtPlayers;
		slider.onValueChanged.Invoke( slider.value );
		m_justEnabled = false;
	}

	public override void OnSliderValueChanged() {
		var players = (int)slider.value + 1;
		// Team capacity is 2^(teams value + 2). E.g. value 0 gives 4 teams and 8 players, so 9
		// players push the teams slider to 1, and more than 16 push it to 2.
		var maxTeams = (int)Mathf.Pow( 2, teams.slider.value + 2 );
		if( !m_justEnabled && players > maxTeams*2 ) {
			teams.slider.value = players > 16 ? 2 : 1;
		}
		text.text = players.ToString();

		if( m_justEnabled == true ) {
			m_justEnabled = false;
		} else {
			AudioHelper.PlayUIMove();
		}

		SceneSingleton<DataManager>.Instance.m_saveData.m_tnmtPlayers = (int)slider.value;
	}
}
