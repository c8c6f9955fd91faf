/*
 * Shows a modal message with either Yes/No or Ok buttons and reports the result through GetResult
 * and IsFinished. An optional action runs when the screen closes by any path. The cancel input
 * closes it as a "no".
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;

public class ConfirmationMessage : SceneSingleton<ConfirmationMessage>
{
	public enum ConfirmationButtons
	{
		YesNo,
		Ok
	}

	public GameObject				m_screen;
	public TextMeshProUGUI 			m_message;
	public GameObject 				m_buttonsYesNo;
	public GameObject 				m_buttonsOk;

	private bool 					m_result = false;

	/// <summary>
	/// Listeners accumulate across Show calls until Hide runs them all once and removes them.
	/// </summary>
	UnityEvent						m_event = new UnityEvent();

	public void Show(string message, ConfirmationButtons mode = ConfirmationButtons.YesNo)
	{
		if (mode == ConfirmationButtons.YesNo)
		{
			m_buttonsYesNo.SetActive(true);
			m_buttonsOk.SetActive(false);
		}
		else {
			m_buttonsYesNo.SetActive(false);
			m_buttonsOk.SetActive(true);
		}
		m_screen.SetActive(true);
		m_message.text = message;
	}

	public void Show(string message, UnityAction action, ConfirmationButtons mode = ConfirmationButtons.YesNo)
	{
		m_event.AddListener(action);
		this.Show(message, mode);
	}

	public void Hide()
	{
		m_screen.SetActive(false);
		// The result is set before Hide in every caller, so listeners can read GetResult to tell
		// accept from cancel.
		m_event.Invoke();
		m_event.RemoveAllListeners();
	}

	public void Accept()
	{
		m_result = true;
		Hide();
	}

	public void Cancel()
	{
		m_result = false;
		Hide();
	}

	public bool IsFinished()
	{
		return !m_screen.activeSelf;
	}

	public bool GetResult()
	{
		return m_result;
	}

	public void SetResult(bool result)
	{
		m_result = result;
		Hide();
	}

	public void Update()
	{
		if (!IsFinished())
		{
			if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
			{
				SetResult(false);
			}
		}
	}
}
