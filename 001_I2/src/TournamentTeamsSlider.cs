/*
 * Slider for the tournament team count: value v shows 2^(v+2) teams, so 1 shows 8. It lowers the
 * players slider to at most two players per team, and saves v. OnEnable replays the saved value
 * with m_justEnabled set, skipping the clamp and the sound.
 */
using UnityEngine;

public class TournamentTeamsSlider : SliderPlus {
	
	public TournamentPlayersSlider players;

	public override void OnEnable() {
		//Avoid being caught in listener
		m_justEnabled = true;
		//Change depending on Data
		slider.value = SceneSingleton<DataManager>.Instance.m_saveData.m_tnmtTeams;
		slider.onValueChanged.Invoke(slider.value);
		m_justEnabled = false;
	}

	public override void OnSliderValueChanged() {
		int lPlayers = (int)players.slider.value + 1;

		int lTeams = (int)Mathf.Pow(2, slider.value + 2);

		if (m_justEnabled == false && lTeams * 2 < lPlayers) {
			players.slider.value = lTeams * 2 - 1;
		}

		text.text = lTeams.ToString();

		if( m_justEnabled ) m_justEnabled = false;
		else AudioHelper.PlayUIMove();

		SceneSingleton<DataManager>.Instance.m_saveData.m_tnmtTeams = (int)slider.value;
	}

}
