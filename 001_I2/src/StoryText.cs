/*
 * Reveals a TMP_Text one character at a time. SetText or InitText hides every character, and
 * ActivateText starts Update, which shows characters by elapsed time until all are visible and
 * then disables the component. Complete, which also runs on disable, shows the whole text at once.
 * IsFinished reports when the reveal has ended, and TransitionOnStoryTextFinished polls it.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using TMPro;

public class StoryText : MonoBehaviour {
    public float m_normalDelay = 0.05f;

    /// <summary>
    /// Cached pointer to the text component.
    /// </summary>
    private TMP_Text m_text;

    int m_currentVisibleCharacters;
    int m_characterCount;
    float m_elapsedTime = 0;
    bool m_finished = false;

    bool m_enabled = false;

    // Awake is called when the script instance is being loaded.
    public void Awake()
    {
        m_text = GetComponent<TMP_Text>();
    }

    public void SetText(string text)
    {
        m_text.text = text;
        InitText();
    }

    public void InitText()
    {
        m_characterCount = m_text.textInfo.characterCount;
        m_currentVisibleCharacters = 0;
        m_text.maxVisibleCharacters = 0;
        m_elapsedTime = 0;
        m_finished = false;
        m_enabled = false;
    }

    public void ActivateText()
    {
        InitText();
        m_enabled = true;
        enabled = true;
    }
    
    public void Update()
    {
        if (m_enabled)
        {
            m_elapsedTime += Time.deltaTime;
            // The count comes from total elapsed time, not from per-frame steps, so a slow frame
            // reveals several characters at once: with a delay of 0.05, 0.12 s gives 2 characters.
            m_currentVisibleCharacters = (int)(m_elapsedTime / m_normalDelay);

            if (m_currentVisibleCharacters >= m_characterCount)
            {
                m_currentVisibleCharacters = m_characterCount;
                m_finished = true;

                enabled = false;
            }

            m_text.maxVisibleCharacters = m_currentVisibleCharacters;
        }
    }

    //Called when gameobject is not active, instead of ondestroy as it may  go to nirvana
    public void OnDisable()
    {
        Complete(); 
    }

    public void Complete()
    {
        m_text.maxVisibleCharacters = m_characterCount;

        // When the GameObject is deactivated mid-reveal, enabled is still true here, so the reveal
        // is marked finished and the component is switched off.
        if (enabled)
        {
            enabled = false;
            m_finished = true;
        }
    }

    public bool IsFinished()
    {
        return m_finished;
    }
}
