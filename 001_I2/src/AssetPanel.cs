/*
 * Runs one paged grid of buttons for a single avatar control. InitPanel reads the control's
 * catalogue entry, finds its child panels and clones the reference button into one page of
 * buttons. Those buttons are refilled for every page by UpdateButtons. Pressing a button writes
 * the asset name to the avatar, sets the parent value of the child controls in AssetResources, and
 * makes child panels re-apply from their new lists, which cascades down the tree. Update reads
 * Rewired menu actions each frame to move the highlight across grid edges and pages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AssetPanel : MonoBehaviour
{
    public string avatarControlName;
    public AssetButton referenceButton;
    public Image selected;

    public int maxColumns = 5;
    public int maxRows = 4;
    /// <summary>
    /// x is the step per column and y the step per row; a negative y lays rows downward.
    /// </summary>
    public Vector2 gap = new Vector2(110, -110);

    /// <summary>
    /// This holds a copy of a struct. It is fetched again in ActivatePanel and UpdateAssets so that
    /// parent values set later in AssetResources are seen.
    /// </summary>
    private AssetResources.sAssetResource assetResource;

    private List<AssetPanel> m_childPanels = new List<AssetPanel>();

    private int currentPage = 0;
    private int buttonsPerPage = 0;
    private int numPages = 0;
    private int buttonCount = 0;
    /// <summary>
    /// Stays -1 until a match is found. When no entry matches, it keeps its previous value.
    /// </summary>
    private int currentAssetIndex = -1;
    private List<AssetButton> buttonList = new List<AssetButton>();

    public PageMarker m_pageMarker;


    private AssetButton highlightedButton;
    /// <summary>
    /// Set when the highlight changes. It blocks directional handling in the next Update, then is
    /// cleared.
    /// </summary>
    private bool justHighlighted = false;

    [System.Serializable]
    public struct ModifierControls
    {
        public ModifierSliderType modifierType;
        public string avatarControlName;
    }

    public ModifierControls[] allowedModifiers;

    public void InitPanel()
    {
        assetResource = SceneSingleton<AssetResources>.Instance.GetAssetResource(avatarControlName);
        foreach (string panel in assetResource.GetChildControls())
            m_childPanels.Add(SceneSingleton<AvatarEditor>.Instance.GetAssetPanel(panel));

        buttonsPerPage = maxRows * maxColumns;

        // Example: 23 resources with 20 buttons per page give 2 pages. Dependent controls count
        // only their first dependent list.
        numPages = Mathf.CeilToInt(assetResource.GetResourceListCount() / (float)buttonsPerPage);
        CreateButtons();
    }

    private void CreateButtons()
    {
        Object[] resources = assetResource.GetResourceList(true);

        // Runs while currentPage is still 0, so it creates at most one page of buttons. Each
        // button shows the entry from the parent-independent list and applies the entry at the
        // same index in the current list.
        for (int i = 0; i < Mathf.Min(buttonsPerPage, assetResource.GetResourceListCount()); i++)
        {
            int r = currentPage * buttonsPerPage + i;
            AddButton(resources[r], assetResource.GetResourceList()[r]);
        }
        // The reference is hidden only after cloning, so the clones copy it while it is still
        // active.
        referenceButton.gameObject.SetActive(false);
    }


    private void AddButton(Object assetToShow, Object assetForAvatar)
    {
        GameObject newButton = GameObject.Instantiate(referenceButton.gameObject, referenceButton.transform.parent);

        AssetButton b = newButton.GetComponent<AssetButton>();
        b.SetAsset(assetToShow, assetForAvatar);

        buttonList.Add(b);

        // The slot comes from the button's position in the list. For example, the seventh button
        // with 5 columns is row 1, column 1, which gives an offset of (110, -110).
        int row = (buttonList.Count - 1) / maxColumns;
        int col = (buttonList.Count - 1) % maxColumns;

        Vector3 moveVector = new Vector3(gap.x * col, gap.y * row, 0);

        newButton.GetComponent<RectTransform>().localPosition = referenceButton.GetComponent<RectTransform>().localPosition + moveVector;

        string assetName = SceneSingleton<AvatarEditor>.Instance.avatar.GetAsset(avatarControlName);
        // A null (empty) entry matches when the avatar's asset name is empty.
        if ((assetToShow != null && assetToShow.name == assetName) || (assetToShow == null && assetName == string.Empty))
        {
            SetSelected(newButton.GetComponent<RectTransform>());
        }
    }

    public void ActivatePanel()
    {
        assetResource = SceneSingleton<AssetResources>.Instance.GetAssetResource(avatarControlName);
        SceneSingleton<AvatarEditor>.Instance.SetupModifiers(allowedModifiers);
        // The order matters: the page is derived from the asset index, and the buttons are filled
        // from the page.
        UpdateCurrentAssetIndex();
        UpdateCurrentPage();
        UpdateButtons();
    }

    public void UpdateCurrentAssetIndex()
    {
        Object[] resources = assetResource.GetResourceList();
        string assetName = SceneSingleton<AvatarEditor>.Instance.avatar.GetAsset(avatarControlName);

        for (int i = 0; i < resources.Length; i++)
        {
            if ((resources[i] != null && resources[i].name == assetName) ||
                (resources[i] == null && assetName == string.Empty))
            {
                currentAssetIndex = i;
                break;
            }
        }
    }

    public void UpdateCurrentPage()
    {
        // Example: index 23 with 20 per page gives page 1. An index of -1 also gives page 0.
        currentPage = currentAssetIndex / (maxRows * maxColumns);
        UpdatePageMarker();
    }

    public void UpdateButtons()
    {
        // The marker is hidden first, so it only reappears when the current asset is on this page.
        selected.gameObject.SetActive(false);
        foreach (AssetButton a in buttonList)
        {
            a.gameObject.SetActive(false);
        }
        Object[] resources = assetResource.GetResourceList(true);

        int firstIndex = currentPage * buttonsPerPage;
        // Only the last page can be partial. For example, 23 resources on page 1 fill 3 buttons
        // and the rest stay hidden.
        buttonCount = Mathf.Min(buttonsPerPage, assetResource.GetResourceListCount() - firstIndex);
        for (int i = 0; i < buttonCount; i++)
        {
            int r = firstIndex + i;
            buttonList[i].SetAsset(resources[r], assetResource.GetResourceList()[r]);
            buttonList[i].gameObject.SetActive(true);

            if (firstIndex + i == currentAssetIndex)
            {
                SetSelected(buttonList[i].GetComponent<RectTransform>());
            }
        }
    }

    /// <summary>
    /// Called by the parent panel after its asset changes. It re-applies the avatar's asset at its
    /// index in the new list. If that name is absent, the entry at the previous index is applied, or
    /// the first entry when the panel has none yet.
    /// </summary>
    public void UpdateAssets()
    {
        assetResource = SceneSingleton<AssetResources>.Instance.GetAssetResource(avatarControlName);
        UpdateCurrentAssetIndex();
        if (currentAssetIndex < 0)
            currentAssetIndex = 0;

        SetAssetToAvatar(assetResource.GetResourceList()[currentAssetIndex] == null ? string.Empty :
            assetResource.GetResourceList()[currentAssetIndex].name);
    }

    public void OnButtonPressed(AssetButton button)
    {
        // The avatar is written before the index is updated, because the index is found by the
        // avatar's asset name.
        SetAssetToAvatar(button.getAssetName());
        UpdateCurrentAssetIndex();
        SetSelected(button.GetComponent<RectTransform>());
    }

    public void SetAssetToAvatar(string asset)
    {
        SceneSingleton<AvatarEditor>.Instance.avatar.SetAsset(avatarControlName, asset);
        SceneSingleton<AssetResources>.Instance.UpdateChildControls(avatarControlName, asset);

        // Each child panel calls SetAssetToAvatar again, so the change spreads through every level
        // below.
        foreach (AssetPanel a in m_childPanels)
            a.UpdateAssets();
    }

    /// <summary>
    /// Moves the marker under the given button, centred on it at unit scale.
    /// </summary>
    public void SetSelected(RectTransform rt)
    {
        selected.gameObject.SetActive(true);
        selected.rectTransform.setParent(rt, true, true, true);
        selected.rectTransform.localPosition = Vector3.zero;
        selected.rectTransform.localScale = Vector3.one;
    }

    public void Update()
    {
        int movePage = 0;
        // GetHighlightedButtonIndex returns 0 when no visible button is highlighted.
        int buttonCheck = GetHighlightedButtonIndex();
        int wantedButton = buttonCheck;

        // The else-if order sets priority. PageDown is checked first, and PageUp only after the
        // left, right and down checks.
        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIPageDown"))
        {
            movePage = 1;
        }
        else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UILeft") && !justHighlighted)
        {
            // Left on the first button of a later page goes to the last slot of the previous page.
            // Left at the start of any other row steps back to the end of the previous row.
            if (buttonCheck == 0 && currentPage > 0)
            {
                movePage = -1;
                wantedButton = maxColumns * maxRows - 1;
            }
            else if (buttonCheck % maxColumns == 0 && buttonCheck > 0)
            {
                wantedButton--;
            }
        }
        else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIRight") && !justHighlighted)
        {
            // Right on the last filled button goes to the first button of the next page. Right at
            // the end of a row steps to the start of the next row.
            if (buttonCheck == buttonCount - 1 && currentPage < numPages - 1)
            {
                movePage = 1;
                wantedButton = 0;
            }
            else if (buttonCheck < buttonCount - 1 && buttonCheck % maxColumns == maxColumns - 1)
            {
                wantedButton++;
            }
        }
        else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIDown") &&
                    buttonCheck / maxColumns == maxRows - 1 && !justHighlighted)
        {
            movePage = 1;
            // With movePage = 1 this subtracts (maxRows-1)*maxColumns. For a 5×4 grid, button 17
            // becomes 2, the same column in the top row of the next page.
            wantedButton += maxColumns * (maxRows - 1) * -(movePage);
        }
        else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIPageUp"))
        {
            movePage = -1;
        }
        else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIUp") && buttonCheck < maxColumns && !justHighlighted)
        {
            movePage = -1;
            // With movePage = -1 this adds 15 on a 5×4 grid, so top-row button 2 becomes 17 in the
            // bottom row of the previous page.
            wantedButton += maxColumns * (maxRows - 1) * -(movePage);
        }

        justHighlighted = false;
        if (movePage != 0)
        {
            int wantedPage = currentPage + movePage;
            // A move past the first or last page is ignored, and the highlight stays where it is.
            if (wantedPage >= 0 && wantedPage < numPages)
            {
                ChangePage(wantedPage);
                // ChangePage has already refilled the buttons, so activeSelf reflects the new
                // page. A hidden target falls back to button 0.
                HightlightButton(buttonList[wantedButton].gameObject.activeSelf ? buttonList[wantedButton].gameObject : buttonList[0].gameObject);
            }
        }
        else if (wantedButton != buttonCheck)
        {
            HightlightButton(buttonList[wantedButton].gameObject.activeSelf ? buttonList[wantedButton].gameObject : buttonList[0].gameObject);
        }
    }

    public int GetHighlightedButtonIndex()
    {
        for (int i = 0; i < buttonList.Count; i++)
        {
            // Hidden buttons are skipped, so a highlight left on a button from an earlier, fuller
            // page counts as index 0.
            if (buttonList[i].gameObject.activeSelf && buttonList[i] == highlightedButton)
            {
                return i;
            }
        }

        return 0;
    }

    public void ChangePage(int wantedPage)
    {
        currentPage = wantedPage;
        UpdatePageMarker();
        UpdateButtons();
    }

    public void UpdatePageMarker()
    {
        m_pageMarker.UpdateMarker(currentPage, numPages);
    }

    public void OnHighlighted(AssetButton b)
    {
        if (highlightedButton != b)
        {
            justHighlighted = true;
        }

        highlightedButton = b;
    }

    public void HightlightButton(GameObject go)
    {
        // Clearing first makes selecting go take effect even when go is already the selected
        // object.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(go);
    }

    /// <summary>
    /// The page marker shows this panel's page state while it is enabled and is hidden when it is
    /// disabled.
    /// </summary>
    public void OnEnable()
    {
        m_pageMarker.UpdateMarker(currentPage, numPages);
    }

    public void OnDisable()
    {
        m_pageMarker.SetVisible(false);
    }
}
