/*
 * Holds the authored story dialogs and moves a cursor, made of a dialog index and a phrase index,
 * through them. ShouldStartDialog, once per LevelStarted call, picks the first START dialog of the
 * current slot's chapter. CheckEndDialog picks a WON dialog of that chapter when the last story
 * match was won, and fires the StartDialog event. Callers then alternate GetNextPhrase and
 * SetNextPhrase until IsDialogFinished.
 */
using UnityEngine;

public class StoryDialogManager : SceneSingleton<StoryDialogManager>
{
	public enum StoryDialogCondition
	{
		START,
		WON,
		LOST
	}


	[System.Serializable]
	public struct StoryAvatar
	{
		public string m_avatar;
		public TextAsset m_avatarAsset;
		public string m_animation;
		public string m_animationHead;

		public bool m_isTalking;
	}

	[System.Serializable]
	public struct StoryPhrase
	{
		public string m_text;
		public StoryAvatar[] m_avatars;
	}

	[System.Serializable]
	public struct StoryDialog
	{
		public string m_name;
		public int m_chapterIndex;
		public StoryDialogCondition m_condition;
		public StoryPhrase[] m_phrases;
	}

	private int m_phraseIndex = 0;
	private int m_dialogIndex = 0;


    public StoryDialog[] m_dialogs;
	private bool m_justStarted = true;
	private int m_chapter = 0;

	/// <summary>
	/// Copies each set avatar asset's name into m_avatar, so an assigned asset overrides the typed
	/// avatar name.
	/// </summary>
	public void Start()
	{
		for( int d=0; d<m_dialogs.Length; d++ ) {
			for( int p=0; p<m_dialogs[d].m_phrases.Length; p++ ) {
				for( int a=0; a<m_dialogs[d].m_phrases[p].m_avatars.Length; a++ ) {
					if( m_dialogs[d].m_phrases[p].m_avatars[a].m_avatarAsset != null ) {
                        m_dialogs[d].m_phrases[p].m_avatars[a].m_avatar = m_dialogs[d].m_phrases[p].m_avatars[a].m_avatarAsset.name;
                    }
				}
			}
		}
	}

	public bool ShouldStartDialog()
	{
		if (m_justStarted)
		{
			m_justStarted = false;

			// The chapter is cached here and reused by CheckEndDialog.
			m_chapter = SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_chapterIndex;

			for (int d = 0; d < m_dialogs.Length; d++)
			{
				if (m_dialogs[d].m_chapterIndex == m_chapter && m_dialogs[d].m_condition == StoryDialogCondition.START)
				{
					m_phraseIndex = 0;
					m_dialogIndex = d;
					return true;
				}
			}
		}

		return false;


	}

	public void CheckEndDialog()
	{
		// Every matching dialog is selected and fires the event in turn, so with several matches
		// the last one stays selected.
		for (int d = 0; d < m_dialogs.Length; d++)
		{
			if (m_dialogs[d].m_chapterIndex == m_chapter && m_dialogs[d].m_condition == StoryDialogCondition.WON &&
				SceneSingleton<StoryManager>.Instance.LastMatchStoryWon())
			{
				m_phraseIndex = 0;
				m_dialogIndex = d;
				SceneSingleton<EventManager>.Instance.TriggerEvent("StartDialog");
			}
		}
	}

    public void SetNextPhrase() {
        m_phraseIndex++;
    }

    public StoryPhrase GetNextPhrase()
    {
        return m_dialogs[m_dialogIndex].m_phrases[m_phraseIndex];
    }

	/// <summary>
	/// Returns the phrase before the current one, or null until SetNextPhrase has been called.
	/// </summary>
	public StoryPhrase? GetLastPhrase()
	{
		if (m_phraseIndex > 0)
			return m_dialogs[m_dialogIndex].m_phrases[m_phraseIndex - 1];

		return null;
	}

    public bool IsDialogFinished()
    {
        if (m_phraseIndex >= m_dialogs[m_dialogIndex].m_phrases.Length)
            return true;
        return false;
    }

	public void LevelStarted()
	{
		m_justStarted = true;
	}
}
