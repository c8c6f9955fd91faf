/*
 * Customization slider that autosaves the avatar before the base change handling, then tells the
 * avatar editor the gender changed when randomAfterChange is set.
 */
using UnityEngine;

public class GenderSlider : CustomizationSlider {
	public bool randomAfterChange = true;

	void Start() {
		InitSlider();
	}

	public override void OnSliderValueChanged() {
		if (ignoreValueChange)
			return;

		SceneSingleton<AvatarEditor>.Instance.AutoSaveAvatar();
		base.OnSliderValueChanged();
		if (randomAfterChange)
			SceneSingleton<AvatarEditor>.Instance.GenderChanged();
	}
}
