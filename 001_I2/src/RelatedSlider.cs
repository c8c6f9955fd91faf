/*
 * Links a master slider to a group of related sliders. Moving the master scales each related
 * slider proportionally toward 1 or toward 0, and moving any related slider resets the master to
 * their average. The ignoreChange flag stops the two listeners from setting each other off.
 */
using UnityEngine;
using UnityEngine.UI;

public class RelatedSlider : MonoBehaviour
{
	public Slider[] relatedSliders;

	private Slider slider;
	private bool ignoreChange;
	private float lastValue;

	public void OnEnable() {
		if (slider == null)
			InitSlider();
		OnRelatedSliderValueChanged();
	}

	private void InitSlider() {
		slider = GetComponent<Slider>();
		lastValue = slider.value;

		slider.onValueChanged.AddListener(a => OnSliderValueChanged());
		foreach (Slider s in relatedSliders)
			s.onValueChanged.AddListener(a => OnRelatedSliderValueChanged());

	}

	public void OnSliderValueChanged() {
		if (ignoreChange)
			return;

		ignoreChange = true;

		float dif = slider.value - lastValue;

		// The change is scaled by the room left: raising the master from 0.5 to 0.75 gives 0.25 /
		// 0.5 = 0.5, so a related slider at 0.2 moves halfway to 1, ending at 0.6.
		if (dif > 0)
			dif /= (1 - lastValue); //Growing
		else if (dif < 0)
			dif /= lastValue; //Decreasing

		foreach (Slider s in relatedSliders) {
			if (dif > 0)
				s.value += (1 - s.value) * dif;
			else
				s.value += s.value * dif;
		}

		lastValue = slider.value;
		ignoreChange = false;
	}

	public void OnRelatedSliderValueChanged() {
		if (ignoreChange)
			return;

		ignoreChange = true;

		//We want to average the total sliders currently active
		slider.value = 0;
		foreach (Slider s in relatedSliders)
			slider.value += s.value / relatedSliders.Length;

		lastValue = slider.value;
		ignoreChange = false;
	}
}
