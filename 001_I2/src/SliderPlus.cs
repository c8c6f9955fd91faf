/*
 * A menu slider with a text that shows its value. Awake hooks OnSliderValueChanged to the slider,
 * once; OnEnable shows the current value (m_justEnabled marks that refresh, so subclasses can
 * tell it from a change the player made).
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SliderPlus : MonoBehaviour
{
	public Slider slider;
	public TextMeshProUGUI text;

	protected bool m_justEnabled;

	protected virtual void Awake()
	{
		slider.onValueChanged.AddListener(onValueChanged);
	}

	void onValueChanged(float _fValue)
	{
		OnSliderValueChanged();
	}

	public virtual void OnEnable()
	{
		m_justEnabled = true;
		OnSliderValueChanged();
		m_justEnabled = false;
	}

	public virtual void OnSliderValueChanged()
	{
		text.text = slider.value.ToString();
	}
}
