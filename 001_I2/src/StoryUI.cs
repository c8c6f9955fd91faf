using UnityEngine;
using TMPro;

// The story mode's parts of a match scene: per player, the versus screen's remap screen, its text and the
// custom controller mark; and the dialog. A story match opens with its chapter's START dialog, and the
// "StartDialog" event (the WON dialog) opens it again: the dialog machine goes to its phrase state.
public class StoryUI : SceneSingleton<StoryUI>
{
	public GameObject[] m_remapScreens;
	public TextMeshProUGUI[] m_remapTexts;
	public GameObject[] m_customControllers;

	public StateMachine m_dialogMachine;
	public string m_dialogState = "dialog";

	void Start()
	{
		SceneSingleton<EventManager>.Instance.StartListening("StartDialog", StartDialog);
		if (SceneSingleton<GameCommon>.Instance.IsStoryMode() && SceneSingleton<StoryDialogManager>.Instance.ShouldStartDialog())
		{
			StartDialog();
		}
	}

	void OnDestroy()
	{
		SceneSingleton<EventManager>.Instance.StopListening("StartDialog", StartDialog);
	}

	void StartDialog()
	{
		m_dialogMachine.changeGlobalState(m_dialogState);
	}
}
