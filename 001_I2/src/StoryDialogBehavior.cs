using UnityEngine;

// The story dialog's phrase state: each time it is entered it puts the running dialog's next phrase
// (a term, with the players' names as its parameters) on the typewriter text, which the state's
// PrepareStoryText/ActivateStoryText then type. Once no phrase is left the state finishes.
public class StoryDialogBehavior : StateBehavior
{
	public StoryText m_text;

	public override void activate()
	{
		base.activate();

		StoryDialogManager dialogs = SceneSingleton<StoryDialogManager>.Instance;
		if (dialogs.IsDialogFinished())
		{
			m_bJustFinished = true;
			return;
		}
		m_text.SetText(UnityUtils.getTranslationWithParams(dialogs.GetNextPhrase().m_text));
		dialogs.SetNextPhrase();
	}
}
