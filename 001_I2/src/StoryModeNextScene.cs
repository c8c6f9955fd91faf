/*
 * When played, loads the "win" level if StoryManager's story-completed flag was set, otherwise
 * continues the story; IsLastStage clears that flag as it reads it.
 */
using UnityEngine;

public class StoryModeNextScene : TimedEvent
{
	public override void play()
	{
		base.play();

        if (StoryManager.Instance.IsLastStage())
        {
            LoadingManager.Instance.LoadLevel("win");
        }
        else
            StoryManager.Instance.Continue();
	}
}
