using UnityEngine;
using TMPro;

// The story mode's versus screen parts, one per player: the remap screen, its text and the custom controller mark.
public class StoryUI : SceneSingleton<StoryUI>
{
	public GameObject[] m_remapScreens;
	public TextMeshProUGUI[] m_remapTexts;
	public GameObject[] m_customControllers;
}
