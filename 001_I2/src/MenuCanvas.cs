/*
 * A menu screen: when it is enabled (or asked to again), its first button gets the EventSystem's
 * selection, so the menu player's input starts on it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuCanvas : MonoBehaviour
{
	public Selectable m_oFirstSelected;		//!< Selected on enable; the first active interactable one below when empty

	public void OnEnable()
	{
		Selectable oFirst = m_oFirstSelected;
		if (oFirst == null)
		{
			foreach (Selectable oSelectable in GetComponentsInChildren<Selectable>())
			{
				if (oSelectable.IsInteractable())
				{
					oFirst = oSelectable;
					break;
				}
			}
		}
		if (oFirst != null)
		{
			oFirst.Select();
		}
	}
}
