/*
 * Shows a paged grid picker of saved editor avatars. Awake clones sourceButton into a maxCols by
 * maxRows grid, and ShowLoadPanel reads every avatar and fills page 0. Update moves a row-major
 * cursor across pages, polls the delete confirmation each frame, and handles cancel. Selecting or
 * cancelling triggers the EventManager events AvatarEditor listens for, and sets m_exit so the
 * panel hides on the next frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class AvatarLoadPanel : SceneSingleton<AvatarLoadPanel>
{


	public GameObject m_oPanel;
	public Animator m_aAnimator;
	public MenuCanvas m_menuCanvas;

	public GameObject sourceButton;

	public int maxCols = 5;

	public int maxRows = 5;

	public Vector2 buttonDelta;
	public PageMarker m_pageMarker;
	public RectTransform marker;


	/// <summary>
	/// Indexed [col, row]; the same buttons are reused for every page.
	/// </summary>
	private GameObject[,] m_buttons;
	private int m_numPages;
	/// <summary>
	/// Position within the current page in row-major order; the absolute avatar index is
	/// m_currentPage * maxCols * maxRows + m_cursor.
	/// </summary>
	private int m_cursor;

	private int m_currentPage;
	/// <summary>
	/// Number of filled buttons on the current page; the last page can be shorter.
	/// </summary>
	private int m_buttonCount;
	/// <summary>
	/// Absolute index into m_allNames and m_allAvatars of the button that was clicked.
	/// </summary>
	private int m_selectedIndex;

	private bool m_active;
	private bool m_exit;
	private bool m_deleting;

	private List<string> m_allNames = new List<string>();
	private List<AvatarData> m_allAvatars = new List<AvatarData>();
	public override void Awake()
	{
		base.Awake();
		m_buttons = new GameObject[maxCols, maxRows];
		CreateButtons();
	}

	public void ShowLoadPanel(bool value)
	{
		m_active = value;
		if (value)
		{
			m_oPanel.SetActive(true);            
			ReadAllAvatars();

			m_currentPage = 0;
			m_cursor = 0;
			FillButtons(m_currentPage);
			UpdateMarker();
            m_menuCanvas.OnEnable();
            m_aAnimator.SetTrigger("showPanel");
		}
		else
		{
			m_aAnimator.SetTrigger("hidePanel");

		}

	}

	/// <summary>
	/// Exactly one branch runs per frame: an open delete confirmation takes priority, then the
	/// deferred exit, then input.
	/// </summary>
	private void Update()
	{
		if (m_deleting)
        {
			if (SceneSingleton<ConfirmationMessage>.Instance.IsFinished())
            {
				m_deleting = false;
				SceneSingleton<ConfirmationMessage>.Instance.Hide();
				if (SceneSingleton<ConfirmationMessage>.Instance.GetResult())
				{
					SceneSingleton<AvatarManager>.Instance.DeleteEditorAvatar(m_allNames[m_currentPage * maxCols * maxRows + m_cursor]);
					ReadAllAvatars();

					if (m_allAvatars.Count == 0)
					{
						SceneSingleton<EventManager>.Instance.TriggerEvent("AvatarSelectionCancel");
						m_exit = true;
						return;
					}
					else
					{
                        // If the deleted avatar was the last one, step back. Example with a 5x5
                        // grid: deleting the only avatar on page 1 (index 25) leaves 25 avatars,
                        // the cursor is 0, so the page drops to 0.
                        if (m_currentPage * maxCols * maxRows + m_cursor >= m_allAvatars.Count)
						{
							if (m_cursor == 0)
							{
								m_currentPage--;
							}
							else
							{
								m_cursor--;
							}
						}						
						FillButtons(m_currentPage);
						UpdateMarker();
					}
				}
			}
		}
		else if (m_exit)
        {
			m_exit = false;
			ShowLoadPanel(false);
        }
		else if (m_active)
        {
			if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UILeft"))
            {
				// At the first button with an earlier page, jump to the last button of that (full)
				// page; otherwise wrap within the current page.
				if (m_cursor == 0 && m_currentPage > 0)
                {
					PageUp();
					m_cursor = m_buttonCount - 1;
                }
                else
                {
					m_cursor = (m_cursor - 1 + m_buttonCount) % m_buttonCount;
				}

				UpdateMarker();
            }
			else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIRight"))
			{

				if (m_cursor  == m_buttonCount - 1 && m_currentPage < m_numPages - 1)
				{
					PageDown();
					m_cursor = 0;
				}
                else
                {
					m_cursor = (m_cursor + 1 + m_buttonCount) % m_buttonCount;

				}
				UpdateMarker();
			} 
			else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIDown"))
			{
				// m_cursor / maxCols is the row. From the bottom row, go to the same column on the
				// next page's top row, then clamp in PageDown; if there is no next page, the
				// cursor still lands on the top row. Elsewhere move down one row, clamped to the
				// last filled button.
				if (Mathf.CeilToInt(m_cursor / maxCols) == maxRows - 1)
				{
					m_cursor -= maxCols * (maxRows - 1);
					PageDown();
				}
				else
                {
					m_cursor = Mathf.Min(m_cursor + maxCols, m_buttonCount - 1);

				}
				UpdateMarker();

			}
			else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIUp"))
			{
				// From the top row, go to the bottom row of the previous page if there is one;
				// otherwise stay.
				if (m_cursor < maxCols)
				{
					if (PageUp())
					{
						m_cursor += maxCols * (maxRows - 1);
					}
					
				}
				else
                {
					m_cursor = (m_cursor - maxCols + m_buttonCount) % m_buttonCount;
				}
				UpdateMarker();
			}
			else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIPageDown"))
			{
				if (PageDown())
				{
					AudioHelper.PlayUIMove();
					UpdateMarker();
				}
			}
			else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIPageUp"))
			{
				if (PageUp())
				{
					AudioHelper.PlayUIMove();
					UpdateMarker();
				}
			}
			else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
			{
                SceneSingleton<EventManager>.Instance.TriggerEvent("AvatarSelectionCancel");
 				m_exit = true;
            }
			else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIDelete"))
			{ 
				// The name is passed as a localization parameter for the confirmation text; the
				// answer is handled in the m_deleting branch.
				SceneSingleton<LocalizationGlobalParameters>.Instance.SetParam("AvatarName", m_allNames[m_currentPage * maxCols * maxRows + m_cursor]);
				SceneSingleton<ConfirmationMessage>.Instance.Show(UnityUtils.getTranslationWithParams("editor/deleteAvatar"), ConfirmationMessage.ConfirmationButtons.YesNo);
				m_deleting = true;
			}

		}
	}



	/// <summary>
	/// Example: cursor 7 with maxCols 5 gives col 2, row 1.
	/// </summary>
	private void UpdateMarker()
    {
		int col = m_cursor % maxCols;
		int row = m_cursor / maxCols;
		marker.transform.position = m_buttons[col, row].transform.position;

		EventSystem.current.SetSelectedGameObject(m_buttons[col, row]);

	}

	/// <summary>
	/// Clicks are ignored while a delete confirmation is open.
	/// </summary>
	public void OnButtonPressed(int selectedIndex)
	{
		if (m_deleting)
			return;
		AudioHelper.PlayUISelect();

		m_selectedIndex = selectedIndex;

		SceneSingleton<EventManager>.Instance.TriggerEvent("AvatarSelectionDone");

		m_exit = true;

	}

	/// <summary>
	/// Advances at most to the last page and clamps the cursor to that page's button count; returns
	/// whether the page changed.
	/// </summary>
	private bool PageDown()
	{
		int newPage = Mathf.Min(m_numPages - 1, m_currentPage + 1);
		if (newPage != m_currentPage)
		{
			m_currentPage = newPage;
			FillButtons(m_currentPage);
			m_cursor = Mathf.Min(m_cursor, m_buttonCount - 1);
			return true;
		}
		return false;
	}

	/// <summary>
	/// No clamping is needed because every earlier page is full.
	/// </summary>
	private bool PageUp()
	{
		if (m_currentPage > 0)
		{
			m_currentPage--;
			FillButtons(m_currentPage);
			return true;
		}
		return false;
	}

	public string GetSelectedName()
	{
		return m_allNames[m_selectedIndex]  ;
	}

	public AvatarData GetSelectedAvatar()
	{
        return m_allAvatars[m_selectedIndex];
    }

	private void ReadAllAvatars()
	{
		SceneSingleton<AvatarManager>.Instance.GetEditorAvatars(ref m_allAvatars, ref m_allNames);
		// Example with a 5x5 grid: 26 avatars give 2 pages; 0 avatars give 0 pages.
		m_numPages = Mathf.CeilToInt((float)m_allNames.Count / (maxRows * maxCols));
	}

	private void CreateButtons()
	{

		for (int col = 0; col < maxCols; col++)
		{
			for (int row = 0; row < maxRows; row++)
			{
				GameObject button = Instantiate(sourceButton, sourceButton.transform.parent);
				m_buttons[col, row] = button;
				// Each clone is offset from the source by buttonDelta per column and per row; the
				// source itself is then hidden.
				button.transform.position = sourceButton.transform.position + new Vector3(buttonDelta.x * col, buttonDelta.y * row, 0);
				button.SetActive(false);
				button.name = "Button" + col + "-" + row;

			}
		}

		sourceButton.gameObject.SetActive(false);
	}



	private void FillButtons(int page)
	{
		// Every page except the last is full. Example: 26 avatars on page 1 of 2 give 26 - 25 = 1
		// button.
		if (page < m_numPages - 1)
        {
			m_buttonCount = maxCols * maxRows;
		}
		else
		{
			m_buttonCount = m_allAvatars.Count - maxCols * maxRows * page;
		}
  
		

		m_pageMarker.UpdateMarker(m_currentPage, m_numPages);

		Transform cameraTransform = Camera.main.transform;

        for (int col = 0; col < maxCols; col++)
		{
			for (int row = 0; row < maxRows; row++)
			{
				// Declared inside the loop, so each listener closure captures its own index.
				int avatarIndex = page * maxCols * maxRows + row * maxCols + col;

                if (avatarIndex < m_allAvatars.Count)
				{
					GameObject button = m_buttons[col, row];
					button.SetActive(true);

					Avatar avatar = button.GetComponentInChildren<Avatar>();
					avatar.SetAvatarData(m_allAvatars[avatarIndex]);

                    Transform neck = UnityUtils.findChild(avatar.transform, "CUSTOM_neck");
                    // Moves the preview's CUSTOM_neck transform to a fixed offset from its button.
                    neck.position = button.transform.position + new Vector3(0, -0.7f, -10);

                    button.GetComponentInChildren<TextMeshProUGUI>().text = m_allNames[avatarIndex];
					// Old listeners are removed first so a reused button does not also select an
					// avatar from a previous fill.
					button.GetComponent<Button>().onClick.RemoveAllListeners();

					button.GetComponent<Button>().onClick.AddListener(() => OnButtonPressed(avatarIndex));
				}
				else
                {
					m_buttons[col, row].SetActive(false);

				}
			}
		}
	}
 
}
