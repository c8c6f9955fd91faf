/*
 * Turns the resolution list into unique width-by-height labels and lets a slider step through
 * them. The slider starts on the resolution stored in save data and shows the chosen label in a
 * text field.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.Events;

public class ResolutionsSlider : MonoBehaviour
{
    public Slider m_slider;
    public TextMeshProUGUI m_text;

    public List<string> m_texts = new List<string>();

    private bool m_justEnabled = true;

    public void Awake()
    {
        m_slider.minValue = 0f;

        int index = 0;
        int curWidth = SceneSingleton<DataManager>.Instance.m_saveData.m_resolutionWidth;
        int curHeight = SceneSingleton<DataManager>.Instance.m_saveData.m_resolutionHeight;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        List<Resolution> resolutions = SceneSingleton<DataManager>.Instance.GetResolutions();
        for (int i = 0; i < resolutions.Count; ++i)
        {
            Resolution res = resolutions[i];
            sb.Length = 0;
            sb.Append(res.width);
            sb.Append("x");
            sb.Append(res.height);

            // Entries repeating an earlier width and height are skipped, so the slider value
            // indexes m_texts, not resolutions. If the saved size is not found, the slider starts
            // at 0.
            if (!m_texts.Contains(sb.ToString()))
            {
                m_texts.Add(sb.ToString());

                if(res.width == curWidth && res.height == curHeight)
                {
                    index = m_texts.Count - 1;
                }
            }
        }

        m_slider.maxValue = m_texts.Count - 1;

        // The listener is added before the value is set, so setting the value below can already
        // update the label.
        m_slider.onValueChanged.AddListener((float value) => { OnSliderValueChanged(); });
        m_slider.value = index;
    }

    private void OnEnable()
    {
        // Invoking the event by hand refreshes the label even when the value did not change, and
        // m_justEnabled keeps that refresh silent.
        m_justEnabled = true;
        m_slider.onValueChanged.Invoke(m_slider.value);
        SceneSingleton<EventManager>.Instance.StartListening("ApplyGraphicsOptions", ApplyResolution);
    }

    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance.StopListening("ApplyGraphicsOptions", ApplyResolution);
    }

    // The options menu's apply (MenuManager.ApplyGraphicsOptions) sets the chosen resolution.
    private void ApplyResolution()
    {
        SceneSingleton<DataManager>.Instance.m_saveData.SetResolutionIndex((int)m_slider.value, Screen.fullScreen);
    }

    public void OnSliderValueChanged()
    {
        m_text.text = m_texts[(int)m_slider.value];
        // Only the first change after enabling is silent; later moves play the move sound.
        if (m_justEnabled)
        {
            m_justEnabled = false;
        }
        else
        {
            AudioHelper.PlayUIMove();
        }
    }
}
