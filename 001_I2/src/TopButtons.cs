/*
 * Runs the row of top panel tabs. Page-left and page-right input steps to the next active tab in
 * that direction and invokes its click. Each tab handler forwards to the receiver, records the
 * current panel and moves the selection marker onto that tab. InitButtons must run first, because
 * it sets the receiver and selects the assets tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopButtons : SceneSingleton<TopButtons>
{
	public GameObject topButtons;

	public Button[] buttons;
	public Transform selected;

	ITopButtonReceiver receiver;

	/// <summary>
	/// Index into buttons; it uses the same numbering as the AdjustPanelType values in the
	/// handlers.
	/// </summary>
	int currentPanel;

	void Update() {
        if (topButtons.activeSelf)
        {
            int v = 0;
            if (RewiredManager.Instance.GetMenuPlayer().GetButtonDown("UIPageRight"))
                v = 1;
            else if (RewiredManager.Instance.GetMenuPlayer().GetButtonDown("UIPageLeft"))
                v = -1;

            //If we should be changing pages
            if (v != 0)
            {
                int wantedPage = currentPanel + v;
                // Inactive tabs are skipped, and the search stops at either end without wrapping.
                // From tab 0 with tab 1 hidden, page-right lands on tab 2, and page-left does
                // nothing.
                while (wantedPage >= 0 && wantedPage < buttons.Length)
                {
                    if (buttons[wantedPage].gameObject.activeSelf)
                    {
                        currentPanel = wantedPage;
                        buttons[currentPanel].onClick.Invoke();
                        AudioHelper.PlayUIMove();
                        break;
                    }

                    wantedPage += v;
                }
            }
        }
	}

	public void OnAssetButtonPressed() {
		receiver.OnAssetsPressed();

		currentPanel = (int)AdjustPanelType.Assets;
		selected.transform.position = buttons[currentPanel].transform.position;
	}

	public void OnModifiersButtonPressed() {
		receiver.OnModifiersPressed();

		currentPanel = (int)AdjustPanelType.Modifiers;
		selected.transform.position = buttons[currentPanel].transform.position;
	}

	public void OnColorsButtonPressed() {
		receiver.OnColorsPressed();

		currentPanel = (int)AdjustPanelType.Colors;
		selected.transform.position = buttons[currentPanel].transform.position;
	}

	public void InitButtons(bool bModifiers, bool bColors, ITopButtonReceiver iReceiver)
	{
		buttons[(int)AdjustPanelType.Modifiers].gameObject.SetActive(bModifiers);
		buttons[(int)AdjustPanelType.Colors].gameObject.SetActive(bColors);
		receiver = iReceiver;

		OnAssetButtonPressed();
	}

    public void SetTopButtonsVisible(bool bVisible)
    {
        topButtons.SetActive(bVisible);
    }
}
