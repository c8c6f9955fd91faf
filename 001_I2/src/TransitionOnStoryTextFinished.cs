/*
 * This transition fires once the referenced StoryText reports that its reveal has finished.
 */
using UnityEngine;

public class TransitionOnStoryTextFinished : StateTransition
{
    [SerializeField]
    StoryText m_text;

    public override bool update()
    {
        return m_text.IsFinished();
    }
}
