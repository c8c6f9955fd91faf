/*
 * Customization slider tagged with a modifier type, whose control name can be set from code.
 */
using UnityEngine;

public class ModifierSlider : CustomizationSlider
{
	public ModifierSliderType modifierSliderType;

	public void SetControlName(string _controlName)
	{
		controlName = _controlName;
	}
}
