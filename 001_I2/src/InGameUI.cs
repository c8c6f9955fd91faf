/*
 * Scene-wide controller for the in-game overlay. It toggles the splash, pause, end-of-set,
 * end-of-game and tournament screens, usually together with the ScoreReport scoreboard and a
 * shared background. Menu button presses are forwarded as named events to EventManager. It also
 * runs a queue of match messages: AddInGameMessage shows a message at once when the last one is
 * finished, otherwise it appends to two parallel lists. Update pops the head of the queue once the
 * last message's animator has played through. Awake must run first, because every show and finish
 * check looks messages up by type in the dictionary it builds.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class InGameUI : SceneSingleton<InGameUI>
{
	/// <summary>
	/// One configurable message slot per message type; m_animator is filled in Awake from the
	/// slot's GameObject.
	/// </summary>
	[System.Serializable]
	public struct InGameMessage
	{
		public eMatchMessageType m_messageType;
		public TextMeshPro m_text;
		public GameObject m_gameObject;

		[HideInInspector]
		public Animator m_animator;
	}

	public GameObject m_background;
	public TextMeshPro m_menuMessage;

	public GameObject m_pauseMenu;
	public GameObject m_endSetScreen;
	public GameObject m_endGameMenu;
	public GameObject m_endGameTNMTScreen;
	public GameObject m_endGameTNMTScreen_BackToMenuButton;

	public GameObject m_continueButton;
	public GameObject m_rematchButton;
	public GameObject m_backToMenuButton;

	public GameObject m_missingControllers;

	public UnityEngine.UI.Button[] m_buttonsToDisable;

	public enum KeptMessageSide
	{
		Left,
		Center,
		Right
	}
	public InGameMessage[] m_inGameMessages;
	public InGameMessage m_keptMessage;

	/// <summary>
	/// Filled in Awake; a duplicate type in m_inGameMessages overwrites the earlier entry, and a
	/// type with no entry throws on lookup.
	/// </summary>
	Dictionary<eMatchMessageType, InGameMessage> m_inGameMessagesDict = new Dictionary<eMatchMessageType, InGameMessage>();

	/// <summary>
	/// Set when a message is shown and cleared at the end of every Update, so a message shown this
	/// frame holds the queue back for one Update.
	/// </summary>
	bool m_justShownMessage = false;

	/// <summary>
	/// Parallel to m_messagesType: entries at the same index form one queued message and are added
	/// and removed together.
	/// </summary>
	List<string> m_messages = new List<string>();
	List<eMatchMessageType> m_messagesType = new List<eMatchMessageType>();
	/// <summary>
	/// Holds the enum's default value until a message is first shown, and AreMessagesFinished looks
	/// this value up even before then.
	/// </summary>
	eMatchMessageType m_lastShownMessage;

	public override void Awake()
	{
		base.Awake();

		for(int i = 0; i < m_inGameMessages.Length; i++)
		{
			m_inGameMessages[i].m_animator = m_inGameMessages[i].m_gameObject.GetComponent<Animator>();
			m_inGameMessagesDict[m_inGameMessages[i].m_messageType] = m_inGameMessages[i];
		}
	}

	public void SetSplashScreenVisible(bool value)
	{
		m_background.SetActive(value);
		m_menuMessage.gameObject.SetActive(value);
	}

	public void ShowSplashScreen()
	{
		SetSplashScreenVisible(true);
	}

	public void HideSplashScreen()
	{
		SetSplashScreenVisible(false);
	}

	public void SetPauseVisible(bool value)
	{
		m_pauseMenu.SetActive(value);
		// Passes showBG false, so pausing shows or hides only the scoreboard and leaves the
		// background as it is.
		SetScoreboardVisible(value, false);
	}

	public void ShowTutorialPause()
	{
		m_pauseMenu.SetActive(true);
	}

	public void ShowPause()
	{
		SetPauseVisible(true);
	}

	public void HidePause()
	{
		SetPauseVisible(false);
	}

	public void ShowEndSet()
	{
		ShowScoreboard();
		m_endSetScreen.SetActive(true);
	}

	public void HideEndSet()
	{
		HideScoreboard();
		m_endSetScreen.SetActive(false);
	}
	
	public void SetEndGameVisible(bool value)
	{
		m_endGameMenu.SetActive(value);
		// Unlike pause, the end-game screen also toggles the shared background.
		SetScoreboardVisible(value, true);
	}

	public void ShowEndGame()
	{
		SetEndGameVisible(true);
	}
	
	public void HideEndGame()
	{
		SetEndGameVisible(false);
	}

	public void SetStoryWonMatch(bool value)
	{
		m_continueButton.SetActive(value);
		m_rematchButton.SetActive(!value);
		bool hideBackToMenuButton = value && SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_chapterIndex == 7; //Hide "Back To Menu" button if the match is a victory and the chapter is 7 (the end game is reached)
		m_backToMenuButton.SetActive(!hideBackToMenuButton);
	}

	public void ShowEndGameTNMT()
	{
		m_endGameTNMTScreen_BackToMenuButton.SetActive (!SceneSingleton<GameCommon>.Instance.IsTournamentFinal());
		m_endGameTNMTScreen.SetActive (true);
		SetScoreboardVisible (true, true);
		// the match's winner moves on in the bracket (after the final's check above)
		SceneSingleton<GameCommon>.Instance.AddTournamentResult(StateMachineSingleton<MatchManager>.Instance.m_iRightSets > StateMachineSingleton<MatchManager>.Instance.m_iLeftSets);

	}

	public void HideEndGameTNMT()
	{
		m_endGameTNMTScreen.SetActive(false);
		SetScoreboardVisible(false, true);
	}

	public void DisableBackToMenuButtons()
	{
		for(int i = 0;  i < m_buttonsToDisable.Length; ++i)
		{
			m_buttonsToDisable[i].enabled = false;
		}
	}

	public void SetScoreboardVisible(bool value, bool showBG = true)
	{
		if(showBG)
		{
			m_background.SetActive(value);
		}
		ScoreReport.Instance.SetScreenVisible(value);
	}

	public void ShowScoreboard()
	{
		SetScoreboardVisible(true);
	}

	public void HideScoreboard()
	{
		SetScoreboardVisible(false);
	}

	public void ShowKeptMessage(string text, KeptMessageSide side)
	{
		m_keptMessage.m_text.text = text;
		Vector3 pos = m_keptMessage.m_gameObject.transform.position;
		// Sets the world x position: Center gives 0, Left gives -0.1 and Right gives 0.1; y and z
		// are kept.
		pos.x = side == KeptMessageSide.Center ? 0.0f : (side == KeptMessageSide.Left ? -0.1f : 0.1f);
		m_keptMessage.m_gameObject.transform.position = pos;
		m_keptMessage.m_gameObject.SetActive(true);
	}

	public void HideKeptMessage()
	{
		m_keptMessage.m_gameObject.SetActive(false);
	}

	/// <summary>
	/// For example, if the last message's object is already inactive, the text is shown now; while
	/// it is still animating, the text waits in the queue for Update.
	/// </summary>
	public void AddInGameMessage(string _text, eMatchMessageType _type)
	{
		if(AreMessagesFinished())
		{
			ShowInGameMessage(_text, _type);
		}else
		{
			m_messages.Add(_text);
			m_messagesType.Add(_type);
		}
	}

	private void ShowInGameMessage(string _text, eMatchMessageType _type)
	{
		m_lastShownMessage = _type;
		m_justShownMessage = true;
		m_inGameMessagesDict[_type].m_text.text = _text;
		m_inGameMessagesDict[_type].m_gameObject.SetActive(true);
		// Types not listed here still get their text set and their object activated, but no
		// animator trigger is fired.
		switch(_type)
		{
			case eMatchMessageType.Out:
			case eMatchMessageType.FourHits:
			case eMatchMessageType.SamePlayer:
				m_inGameMessagesDict[_type].m_animator.SetTrigger ("RefereeMessage");
				break;
			case eMatchMessageType.ImportantPoint:
				m_inGameMessagesDict[_type].m_animator.SetTrigger ("ImportantPointMessage");
				break;
			case eMatchMessageType.SetWon:
				m_inGameMessagesDict[_type].m_animator.SetTrigger ("SetWon");
				break;
			case eMatchMessageType.MatchWon:
				m_inGameMessagesDict[_type].m_animator.SetTrigger ("SetAndMatch");
				break;
		}
	}

    private void Update()
    {
		if(!m_justShownMessage)
		{
			// Only the head of the queue is shown, at most one per Update, and only after the
			// previous message's animation has ended.
			if(m_messages.Count > 0 && IsMessageAnimatorFinished())
			{
				ShowInGameMessage(m_messages[0], m_messagesType[0]);
				m_messages.RemoveAt(0);
				m_messagesType.RemoveAt(0);
			}
		}
		m_justShownMessage = false;
    }
    #region MenuCalls
    public void RematchPressed()
    {
        SceneSingleton<EventManager>.Instance.TriggerEvent("RematchPressed");
    }

    public void ContinuePressed()
    {
        SceneSingleton<EventManager>.Instance.TriggerEvent("ContinuePressed");
    }

    public void LoadMainMenu()
    {
        SceneSingleton<EventManager>.Instance.TriggerEvent("BackToMenuPressed");
    }
	#endregion MenuCalls

	public bool AreMessagesFinished()
	{
		// True when the last message's object is inactive, or when nothing was shown this frame,
		// the queue is empty and its animation has completed.
		return !m_inGameMessagesDict[m_lastShownMessage].m_gameObject.activeSelf ||
			(!m_justShownMessage && m_messages.Count == 0 && IsMessageAnimatorFinished());
	}

	public bool IsMessageAnimatorFinished()
	{		
		// A normalizedTime above 1 means the current state on layer 0 has played past one full
		// length, for example 1.05 with no transition running.
		return m_inGameMessagesDict[m_lastShownMessage].m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !m_inGameMessagesDict[m_lastShownMessage].m_animator.IsInTransition(0);
	}

	public void SetBGVisible(bool value)
	{
		m_background.SetActive(value);
	}

	public void ShowMissingControllers()
	{
		m_missingControllers.SetActive(true);
	}

	public void HideMissingControllers()
	{
		m_missingControllers.SetActive(false);
	}
}
