// The tournament (J16) and the story mode (J17), from their menus through their matches.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ModesTests
{
	static GameCommon Common { get { return GameCommon.Instance; } }

	static void Press(KeyCode key, int frames = 1)
	{
		Input.PressKey(key);
		TestHost.Frames(1);
		Input.ReleaseKey(key);
		TestHost.Frames(frames);
	}

	[Fact]
	public void TournamentFromSettingsThroughTheBracketToTheWinner()
	{
		TestHost.Reset();
		AvatarScenes.Boot();
		DataManager.Instance.m_saveData.SetMaxLevelCompleted(2);	// four story avatars unlocked: eight avatars in all
		AvatarManager.Instance.UpdateAvatarLists();
		ModesScenes.TournamentMenu menu = ModesScenes.Tournament();
		MenuManager.Instance.BlastTournament();
		TestHost.Frames(1);

		// eleven players need eight teams; back to four teams, eight players at most
		menu.Players.slider.value = 10;
		Assert.Equal(new[] { 11, 8 }, new[] { Common.m_tournamentPlayerCount, Common.m_tournamentTeamCount });
		menu.Teams.slider.value = 0;
		Assert.Equal(new[] { 8, 4 }, new[] { Common.m_tournamentPlayerCount, Common.m_tournamentTeamCount });
		menu.Players.slider.value = 1;
		Assert.Equal("2", menu.Players.text.text);
		Assert.Equal(new[] { 1, 0 }, new[] { DataManager.Instance.m_saveData.m_tnmtPlayers, DataManager.Instance.m_saveData.m_tnmtTeams });

		// participants: a pick from the grid, a generated one, then random picks for the rest
		menu.Machine.changeGlobalState("participants");
		TestHost.Frames(1);
		Press(KeyCode.RightArrow);
		Press(KeyCode.Return);
		Press(KeyCode.R);
		string generated = menu.Names[1].text;
		Press(KeyCode.Return);
		Press(KeyCode.Tab);
		Press(KeyCode.Return);
		List<string> names = Enumerable.Range(0, 8).Select(Common.GetTournamentPlayerName).ToList();
		Assert.Equal("Story1B", names[0]);
		Assert.Contains(generated, NameGenerator.Instance.m_asMaleNames.Concat(NameGenerator.Instance.m_asFemaleNames));
		Assert.Equal(generated, names[1]);
		Assert.Equal(7, names.Where((n, i) => i != 1).Distinct().Count());
		Assert.True(Common.IsTournament());

		// teams: participant 0, then 3 beside it; the rest seated at random
		Press(KeyCode.Return);
		Press(KeyCode.RightArrow);
		Press(KeyCode.RightArrow);
		Press(KeyCode.Return);
		Press(KeyCode.R);
		int[] seats = Enumerable.Range(0, 8).Select(Common.GetTournamentTeamSlot).ToArray();
		Assert.Equal(new[] { 0, 3 }, seats.Take(2));
		Assert.Equal(Enumerable.Range(0, 8), seats.OrderBy(i => i));
		Press(KeyCode.Return);
		Assert.Equal(Enumerable.Range(0, 4), Common.GetTournamentTeamsInDraw().OrderBy(i => i));
		Assert.Empty(Common.GetTournamentResults());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheDrawPairsAnyTwoOfEightTeamsOnceInSeven()
	{
		TestHost.Reset();
		BootScene.Start();
		MenuManager.Instance.SetTournamentTeamCount(1);
		GameObject menu = TestHost.Inactive("menu");
		StateMachine machine = menu.AddComponent<StateMachine>();
		TestHost.Child(menu.transform, "draw").AddComponent<MachineState>().gameObject.AddComponent<TournamentDrawBehavior>();
		menu.SetActive(true);
		int meetings = 0;
		for (int i = 0; i < 600; i++)
		{
			machine.changeGlobalState("draw");
			meetings += Common.GetIndexOfTeamInDraw(0) / 2 == Common.GetIndexOfTeamInDraw(1) / 2 ? 1 : 0;
		}
		Assert.InRange(meetings, 50, 125);	// 86 expected
	}

	[Fact]
	public void StorySlotsNewGamePickAndFirstChapter()
	{
		TestHost.Reset();
		AvatarScenes.Boot();
		SaveData save = DataManager.Instance.m_saveData;
		SaveData.SavedSlot saved = save.GetSaveSlot(1);
		saved.m_chapterIndex = 3;
		saved.m_walkthoughIndex = 1;
		saved.m_avatar1Name = "Alex";
		saved.m_avatar2Name = "Bea";
		save.SaveSlot(1, saved);
		StoryManager story = ModesScenes.Story();
		ModesScenes.StoryMenu menu = ModesScenes.StoryScreens();
		StoryText text = null;
		EngineHost.RegisterScene("stage0", () => text = ModesScenes.StoryDialog(Dialog(0, StoryDialogManager.StoryDialogCondition.START, "Hi {[P1]}", "storyTerm"),
			Dialog(0, StoryDialogManager.StoryDialogCondition.WON, "Well done")));
		RewiredManager.Instance.AllowPlayerJoining(true);	// the title screen: the keyboard joins
		Press(KeyCode.Return);
		RewiredManager.Instance.AllowPlayerJoining(false);

		// new or continue per slot; the saved slot's details
		Assert.Equal(new[] { "menus and UIs/storyNewGame", "menus and UIs/storyContinue", "menus and UIs/storyNewGame" }, menu.Slots.m_buttonsText.Select(t => t.text));
		Assert.True(menu.Slots.m_iconsContinue[1].activeSelf && !menu.Slots.m_iconsNew[1].activeSelf);
		menu.Slots.SelectedSlot(1);
		Assert.Equal("menus and UIs/storyChapter 3", menu.Slots.m_chapterNumber.text);
		Assert.Equal("Chapter3<color=yellow>   +</color>", menu.Slots.m_chapterTitle.text);
		Assert.Equal(new[] { true, true, true, false }, menu.Slots.m_progressStages.Take(4).Select(g => g.activeSelf));

		// delete: kept after no, gone after yes
		Press(KeyCode.Delete);
		Assert.True(menu.Confirmation.m_screen.activeSelf);
		Press(KeyCode.Escape);
		Assert.False(save.IsNewGame(1));
		Press(KeyCode.Delete);
		menu.Yes.onClick.Invoke();
		Assert.True(save.IsNewGame(1));
		Assert.Equal("menus and UIs/storyNewGame", menu.Slots.m_buttonsText[1].text);

		// a new game: player 1 picks, steps back and picks again, player 2 picks; then the first chapter
		menu.Slots.SelectedSlot(0);
		menu.Slots.StartStory(0);
		TestHost.Frames(1);
		Press(KeyCode.RightArrow);
		Press(KeyCode.Return);
		Press(KeyCode.Escape);
		Press(KeyCode.RightArrow);
		Press(KeyCode.Return);
		Press(KeyCode.Return);
		Press(KeyCode.Return, 3);
		SaveData.SavedSlot slot = save.GetSaveSlot(0);
		Assert.Equal(new[] { "Carlos", "Dana" }, new[] { slot.m_avatar1Name, slot.m_avatar2Name });
		Assert.True(Common.IsStoryMode());
		Assert.Equal(new[] { 1, 10 }, new[] { Common.Sets, Common.Points });
		Assert.Equal(eVictoryType.FixedTop, Common.VictoryType);
		Assert.Equal(0f, Common.GetAIDifficulty());
		Assert.Equal("stage0", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

		// the chapter's START dialog: typed, skipped to its end, read; the next phrase; closed
		GameObject box = text.transform.parent.gameObject;
		TestHost.Frames(15);
		Assert.True(box.activeSelf);
		Assert.Equal("Hi Carlos", text.GetComponent<TMPro.TMP_Text>().text);
		Assert.InRange(text.GetComponent<TMPro.TMP_Text>().maxVisibleCharacters, 1, 8);
		Press(KeyCode.Return, 2);
		Assert.True(text.IsFinished());
		Assert.Equal(9, text.GetComponent<TMPro.TMP_Text>().maxVisibleCharacters);
		Press(KeyCode.Return, 40);
		Assert.Equal("storyTerm", text.GetComponent<TMPro.TMP_Text>().text);
		Assert.True(text.IsFinished());
		Press(KeyCode.Return, 2);
		Assert.False(box.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	static StoryDialogManager.StoryDialog Dialog(int chapter, StoryDialogManager.StoryDialogCondition condition, params string[] phrases)
	{
		return new StoryDialogManager.StoryDialog { m_chapterIndex = chapter, m_condition = condition,
			m_phrases = phrases.Select(p => new StoryDialogManager.StoryPhrase { m_text = p, m_avatars = new StoryDialogManager.StoryAvatar[0] }).ToArray() };
	}
}
