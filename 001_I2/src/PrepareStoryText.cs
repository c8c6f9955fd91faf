/*
 * Timed event that, when played, also initializes its story text.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PrepareStoryText : TimedEvent
{
    [SerializeField]
    StoryText m_text;

    public override void play()
    {
        base.play();
        m_text.InitText();
    }
}
