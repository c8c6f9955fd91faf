using UnityEngine;
using TMPro;

// The versus screen before each tournament match: who plays in each of the four slots
// (team * 2 + member) and which controllers stand on them.
public class TournamentUI : SceneSingleton<TournamentUI>
{
	public GameObject m_vsScreen;
	public GameObject m_vsContinueButton;
	public TextMeshProUGUI[] m_vsNames;

	// One icon per controller in each slot (slot * 4 + controller), lit while the controller can confirm the slot.
	public GameObject[] m_controllerIcons;
	public GameObject[] m_controllerHighlights;
	public GameObject[] m_confirmedMarks;

	public GameObject[] m_customControllers;
	public GameObject[] m_remapScreens;
	public TextMeshProUGUI[] m_remapTexts;

	public void SetVSVisible(bool value)
	{
		m_vsScreen.SetActive(value);
	}

	public void ShowVSContinueButton(bool value)
	{
		m_vsContinueButton.SetActive(value);
	}

	public void SetControllerInSlot(int controller, int slot, bool on, bool highlight = false)
	{
		m_controllerIcons[slot * 4 + controller].SetActive(on);
		m_controllerHighlights[slot * 4 + controller].SetActive(on && highlight);
	}

	public void SetPlayerConfirmed(int controller, int slot, bool value)
	{
		m_confirmedMarks[slot].SetActive(value);
		m_controllerHighlights[slot * 4 + controller].SetActive(!value);
	}

	// Puts the participant on the match player of the slot: its avatar, and its name on the screen and the score report.
	public void SetVSPlayer(int slot, int participant)
	{
		string name = SceneSingleton<GameCommon>.Instance.GetTournamentPlayerName(participant);
		PlayerEntity player = slot / 2 == 0 ? StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft[slot % 2] : StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight[slot % 2];

		player.PlayerName = name;
		player.GetComponent<Avatar>().SetAvatarData(SceneSingleton<GameCommon>.Instance.GetTournamentAvatarData(participant), false);

		m_vsNames[slot].text = name;
		if (participant >= SceneSingleton<GameCommon>.Instance.m_tournamentPlayerCount)
		{
			name += " CPU";
		}
		SceneSingleton<ScoreReport>.Instance.SetPlayerName(slot, name);
	}
}
