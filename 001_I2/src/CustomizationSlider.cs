/*
 * Binds a UI Slider to one float control of the AvatarEditor's avatar in both directions.
 * InitSlider must run first, since it caches the slider that UpdateSliderValue writes to.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Slider = UnityEngine.UI.Slider;

public class CustomizationSlider : MonoBehaviour
{
	public String controlName;

    private Slider slider;
    /// <summary>
    /// Lets UpdateSliderValue set the slider from the avatar without writing back to the avatar or
    /// playing the slider sound.
    /// </summary>
    protected bool ignoreValueChange = false;

	// Use this for initialization
	public void InitSlider()
    {
        slider = GetComponent<Slider>();

        slider.onValueChanged.AddListener(delegate { OnSliderValueChanged(); });

        AvatarEditor.Instance.avatar.OnAvatarLoaded += UpdateSliderValue;
        UpdateSliderValue();
    }

    public virtual void OnSliderValueChanged()
    {
        if (ignoreValueChange) return;

        AvatarEditor.Instance.avatar.SetFloat(controlName, slider.value);
        AudioHelper.PlaySlider();
    }

    public void UpdateSliderValue()
    {
		// An empty control name leaves the slider untouched.
		if (controlName != String.Empty)
		{
			ignoreValueChange = true;
			slider.value = AvatarEditor.Instance.avatar.GetFloat(controlName);
			ignoreValueChange = false;
		}
    }
}
