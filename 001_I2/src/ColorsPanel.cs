/*
 * Builds a grid of color buttons from a reference button, one per color allowed for a single
 * avatar control, and writes the chosen color to the AvatarEditor's avatar. A marker image is
 * moved over the button that matches the avatar's current color whenever the panel is enabled or
 * an avatar loads. Update adds gamepad wrapping between grid rows and a button that copies the
 * highlighted color to extra controls listed in m_tintOthers. InitColorsPanel must run before the
 * panel is enabled, because the color lookup reads allowedColors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ColorsPanel : MonoBehaviour
{
    public Button referenceButton;
    public string avatarControlName;
    public Image selected;

    private Color[] allowedColors;
    public string[] m_tintOthers;
    private Color selectedColor;

    private List<Button> buttons = new List<Button>();

    public Vector2 gap = new Vector2(100, -100);
    public int maxCols = 5;

    private Button highlightedButton;

    /// <summary>
    /// Set when the highlight changes, so the left/right wrapping skips the same frame the normal
    /// UI navigation already moved.
    /// </summary>
    private bool justHighlighted = false;
    
    void Start()
    {
    }

    public void InitColorsPanel()
    {
        AvatarEditor.Instance.avatar.OnAvatarLoaded += UpdateCurrentColor;

        int cont = 0;
        allowedColors = SceneSingleton<AssetResources>.Instance.GetAllowedColors(avatarControlName);
        foreach (Color c in allowedColors)
        {
            Button button = Instantiate(referenceButton, referenceButton.transform.parent);
            
            button.GetComponent<Image>().color = c;
            button.onClick.AddListener(() => OnButtonPressed(c, button));

            // Lays buttons out row by row: with maxCols 5 and gap (100, -100), button 7 lands at
            // column 2, row 1, offset (200, -100) from the reference.
            Vector3 gapc = new Vector3((cont % maxCols) * gap.x, (cont / maxCols) * gap.y);
            button.transform.localPosition = referenceButton.transform.localPosition + gapc;
            buttons.Add(button);
            ++cont;
        }
        // The reference only serves as a template and is hidden; buttons[i] matches
        // allowedColors[i].
        referenceButton.gameObject.SetActive(false);
    }

    public void UpdateCurrentColor()
    {
        selectedColor = GetColor(); // get current color of control
        for (int i = 0; i < allowedColors.Length; i++)
        {
            var v = (selectedColor - allowedColors[i]);
            // Matches on RGB distance alone, so alpha is ignored; when nothing matches, the marker
            // stays where it was.
            if (new Vector3(v.r, v.g, v.b).magnitude < .01f)
            {
                SetSelected(buttons[i].transform);
                break;
            }
        }
    }
    
    public void OnEnable()
    {
        UpdateCurrentColor();
    }

	
	public void OnButtonPressed(Color color, Button b = null)
	{
		AvatarEditor.Instance.avatar.SetColor(avatarControlName, color);

	    if (b != null)
        {
		    SetSelected(b.transform);
        }

		selectedColor = color;
	}
    
    public void RandomColor()
    {
        var rnd = UnityEngine.Random.Range(0, allowedColors.Length);
        OnButtonPressed(allowedColors[rnd], buttons.Count > rnd ? buttons[rnd] : null);
    }

    public Color GetRandomColor()
    {
        var rnd         = UnityEngine.Random.Range(0, allowedColors.Length);
        return allowedColors[rnd];
    }

    public Color GetColor()
    {
        return AvatarEditor.Instance.avatar.GetColor(avatarControlName);
    }

    public void SetColor(Color color)
    {
        OnButtonPressed(color);
    }
    

    public void SetSelected(Transform t)
    {
        selected.transform.position = t.position;
    }

    public void Update()
    {
        var selectedIdx = GetHighlightedButtonIndex();
        var newIdx      = selectedIdx;
        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UILeft") && !justHighlighted)
        {
            // At the first column, left steps back one index to the last button of the previous
            // row: with maxCols 5, index 5 goes to 4.
            if (selectedIdx % maxCols == 0 && selectedIdx > 0)
            {
                --newIdx;
            }
        } else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIRight") && !justHighlighted)
        {
            // At the last column, right steps to the first button of the next row, unless it is
            // already the last button.
            if (selectedIdx < buttons.Count - 1 && selectedIdx % maxCols == maxCols - 1)
            {
                ++newIdx;
            }
        }
        justHighlighted = false;
        if (newIdx != selectedIdx)
        {
            // Falls back to the first button when the target is inactive.
            HightlightButton(buttons[newIdx].gameObject.activeSelf ? buttons[newIdx].gameObject : buttons[0].gameObject);
        }

        // Confirms the highlighted color on the panel's own control, then tints each extra control
        // with it.
        if (this.m_tintOthers != null && this.m_tintOthers.Length > 0 && SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIDelete"))
        {
            if (highlightedButton != null && highlightedButton.GetComponent<Image>() != null)
            {
                this.OnButtonPressed(highlightedButton.GetComponent<Image>().color, highlightedButton);
            }
            for (int i = 0; i < m_tintOthers.Length; i++)
            {
                AvatarEditor.Instance.avatar.SetColor(m_tintOthers[i], this.selectedColor);
            }

            AudioHelper.PlayUISelect();
        }
    }

    public int GetHighlightedButtonIndex()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            if (buttons[i].gameObject.activeSelf && buttons[i] == highlightedButton)
            {
                return i;
            }
        }
        // Returns 0 when no active button is highlighted, so navigation starts from the first
        // button.
        return 0;
    }
    public void OnHighlighted(Button b)
    {
        if (highlightedButton != b)
        {
            justHighlighted = true;
        }
       
        highlightedButton = b;
    }

    public void HightlightButton(GameObject go)
    {
        // Clearing first makes the EventSystem re-run selection even if the same object was
        // already selected.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(go);
    }
}
