// The tournament (J16) and the story mode (J17), from their menus through their matches (ModesScenes).
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;
using static TestHost;
using DC = StoryDialogManager.StoryDialogCondition;

public class ModesTests
{
	static GameCommon Common { get { return GameCommon.Instance; } }
	static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

	static void Keys(params KeyCode[] keys)
	{
		foreach (KeyCode k in keys) Press(k);
	}

	/// <summary>Each control of the avatar has the data's value.</summary>
	static void AssertShows(AvatarData data, Avatar avatar)
	{
		Assert.All(avatar.GetAvatarData().values, v => Assert.Equal(data.values.Where(w => w.name == v.name).Select(w => w.fValue + w.strValue).Single(), v.fValue + v.strValue));
	}

	static SaveData Saved(int slot, int chapter, int walkthrough, string avatar1, string avatar2, Avatar.eAvatarType type2)
	{
		SaveData save = DataManager.Instance.m_saveData;
		SaveData.SavedSlot s = save.GetSaveSlot(slot);
		s.m_chapterIndex = chapter;
		s.m_walkthoughIndex = walkthrough;
		s.m_avatar1Name = avatar1;
		s.m_avatar2Name = avatar2;
		s.m_avatar2Type = (int)type2;
		save.SaveSlot(slot, s);
		return save;
	}

	static StoryDialogManager.StoryDialog Dialog(int chapter, DC condition, params string[] phrases)
	{
		return new StoryDialogManager.StoryDialog { m_chapterIndex = chapter, m_condition = condition,
			m_phrases = phrases.Select(p => new StoryDialogManager.StoryPhrase { m_text = p, m_avatars = new StoryDialogManager.StoryAvatar[0] }).ToArray() };
	}

	/// <summary>A set to its end as a point ends it; the next set starts as the "EndSet" flow starts it.</summary>
	static void PlaySet(MatchManager m, bool leftWins, int loserPoints)
	{
		m.m_iLeftScore = leftWins ? Common.Points - 1 : loserPoints;
		m.m_iRightScore = leftWins ? loserPoints : Common.Points - 1;
		m.endPoint(leftWins, "", eMatchMessageType.Out);
		if (!m.isEndMatch()) GameObject.Find("EndSet").GetComponentInChildren<EndSetUpdater>().restart();
	}

	[Fact]
	public void TournamentFromSettingsThroughTheBracketToTheWinner()
	{
		TestHost.Reset();
		BootScene.Start();
		ModesScenes.Systems();
		Joystick pad = ReInput.controllers.ConnectJoystick();
		ModesScenes.TournamentMenu menu = ModesScenes.Tournament();
		MenuManager.Instance.BlastTournament();
		TestHost.Frames(1);

		// eleven players need eight teams; back to four teams, eight players at most; then two players in eight teams
		menu.Players.slider.value = 10;
		Assert.Equal(new[] { 11, 8 }, new[] { Common.m_tournamentPlayerCount, Common.m_tournamentTeamCount });
		menu.Teams.slider.value = 0;
		Assert.Equal(new[] { 8, 4 }, new[] { Common.m_tournamentPlayerCount, Common.m_tournamentTeamCount });
		menu.Players.slider.value = 1;
		menu.Teams.slider.value = 1;
		Assert.Equal(new[] { 1, 1 }, new[] { DataManager.Instance.m_saveData.m_tnmtPlayers, DataManager.Instance.m_saveData.m_tnmtTeams });

		// participants on a fresh save: a pick from the grid, a generated one, random picks for the rest
		menu.Machine.changeGlobalState("participants");
		TestHost.Frames(1);
		Keys(KeyCode.RightArrow, KeyCode.Return, KeyCode.R);
		string generated = menu.Names[1].text;
		Keys(KeyCode.Return, KeyCode.Tab, KeyCode.Return);
		List<string> names = Enumerable.Range(0, 16).Select(Common.GetTournamentPlayerName).ToList();
		Assert.Equal(new[] { "Bea", generated }, names.Take(2));
		Assert.Contains(generated, NameGenerator.Instance.m_asMaleNames.Concat(NameGenerator.Instance.m_asFemaleNames));
		Assert.Equal(15, names.Where((n, i) => i != 1).Distinct().Count());
		Assert.True(Common.IsTournament());

		// teams: participant 0, then 3 beside it, the rest seated at random; the draw
		Keys(KeyCode.Return, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return, KeyCode.R);
		int[] seats = Enumerable.Range(0, 16).Select(Common.GetTournamentTeamSlot).ToArray();
		Assert.Equal(new[] { 0, 3 }, seats.Take(2));
		Assert.Equal(Enumerable.Range(0, 16), seats.OrderBy(i => i));
		Press(KeyCode.Return);
		int[] draw = Common.GetTournamentTeamsInDraw();
		Assert.Equal(Enumerable.Range(0, 8), draw.OrderBy(i => i));

		// each match: its teams on the versus screen, where the humans join and confirm; the match to its end; continue:
		// the stage's flow loads the next match, or the winner once the final is played
		ModesScenes.Stage stage = null;
		ModesScenes.RegisterStage("stage", s => stage = s);
		WinScreen win = null;
		ModesScenes.RegisterWin(w => win = w);
		MenuManager.Instance.SetSets(0);
		MenuManager.Instance.SetAITier((float)eAITier.Medium);
		MenuManager.Instance.SetScene("stage");
		MenuManager.Instance.LoadLevel();
		bool[] rightWins = { false, true, false, true, true, false, false };
		float[] reaction = new float[7];
		for (int match = 0; match < 7; match++)
		{
			TestHost.Frames(5);
			int[] slots = Enumerable.Range(0, 4).Select(i => Common.GetTournamentTeamSlot(Common.GetTeamInMatch(match, i / 2) * 2 + i % 2)).ToArray();
			Assert.Equal(slots.Select(i => names[i]), stage.Tournament.m_vsNames.Take(4).Select(t => t.text));
			Assert.Equal(slots.Select(i => names[i]), stage.Court.Players.Select(p => p.PlayerName));
			Assert.Equal(names[slots[2]] + (slots[2] < 2 ? "" : " CPU"), ScoreReport.Instance.players[2].text);
			int humans = slots.Count(i => i < 2);
			Press(KeyCode.Return);
			if (humans == 2) Press(pad, A);
			if (humans > 0) Press(KeyCode.Return);
			if (humans == 2) Press(pad, A);
			Press(KeyCode.Return);
			Assert.True(stage.Flow.getState("normal").isActive());
			Assert.Equal(humans, stage.Court.Players.Count(p => p.m_iPlayerIndex >= 0));
			reaction[match] = stage.Court.Players[3].m_oStats.m_fAIReactionTime.getValue().x;

			MatchManager m = stage.Court.Match;
			PlaySet(m, !rightWins[match], 3);
			m.showEndSetOrMatchMessage();
			InGameUI.Instance.ShowEndGameTNMT();
			Assert.Equal(match < 6, InGameUI.Instance.m_endGameTNMTScreen_BackToMenuButton.activeSelf);
			InGameUI.Instance.ContinuePressed();
		}
		Assert.Equal(rightWins, Common.GetTournamentResults());
		Assert.Equal(new[] { 0, 3, 4, 7, 3, 4, 3 }.Select(i => draw[i]), Common.GetTournamentWinners());
		Assert.Equal(3, Common.GetTournamentRound());	// past the final
		Assert.Equal(reaction[0], reaction[3]);
		Assert.True(reaction[6] < reaction[5] && reaction[5] < reaction[3]);	// each round is harder

		TestHost.Frames(5);
		AssertShows(Common.GetTournamentAvatarData(Common.GetTournamentTeamSlot(draw[3] * 2)), win.m_avatars[0]);
		AssertShows(Common.GetTournamentAvatarData(Common.GetTournamentTeamSlot(draw[3] * 2 + 1)), win.m_avatars[1]);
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
		TestHost.Add<TournamentDrawBehavior>(menu.transform, "draw", typeof(MachineState));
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
	public void StorySlotsNewGamePickFirstChapterAndItsDialogs()
	{
		TestHost.Reset();
		BootScene.Start();
		SaveData save = Saved(1, 3, 1, "Alex", "Bea", Avatar.eAvatarType.GAME);
		Saved(2, 1, 0, "Alex", "Bea", Avatar.eAvatarType.GAME);
		ModesScenes.Systems();
		ModesScenes.StoryMenu menu = ModesScenes.StoryScreens();
		ModesScenes.Stage stage = null;
		ModesScenes.RegisterStage("stage0", st => stage = st, Dialog(0, DC.START, "Hi {[P1]}", "storyTerm"), Dialog(0, DC.WON, "Well done"), Dialog(1, DC.WON, "Next"));
		RewiredManager.Instance.AllowPlayerJoining(true);	// the title screen: the keyboard joins
		Press(KeyCode.Return);
		RewiredManager.Instance.AllowPlayerJoining(false);

		// new or continue per slot; the saved slot's details; delete: kept after no (also once the menu is left and
		// entered again: the old screen's listener goes with it), gone after yes
		Assert.Equal(new[] { "menus and UIs/storyNewGame", "menus and UIs/storyContinue", "menus and UIs/storyContinue" }, menu.Slots.m_buttonsText.Select(t => t.text));
		menu.Slots.SelectedSlot(1);
		Assert.Equal("menus and UIs/storyChapter 3", menu.Slots.m_chapterNumber.text);
		Assert.Equal("Chapter3<color=yellow>   +</color>", menu.Slots.m_chapterTitle.text);
		Assert.Equal(new[] { true, true, true, false }, menu.Slots.m_progressStages.Take(4).Select(g => g.activeSelf));
		menu.Slots.SelectedSlot(2);
		Press(KeyCode.Delete);
		Assert.True(menu.Confirmation.m_screen.activeSelf);
		Press(KeyCode.Escape);
		Assert.False(save.IsNewGame(2));
		LoadingManager.Instance.LoadLevel(Scenes.MAINMENU);
		TestHost.Frames(3);
		menu = ModesScenes.StoryScreens();
		menu.Slots.SelectedSlot(1);
		Press(KeyCode.Delete);
		menu.Yes.onClick.Invoke();
		Assert.True(save.IsNewGame(1));
		menu.Slots.SelectedSlot(2);
		MenuManager.Instance.TriggerEvent("YesPressed");	// another yes, with no delete asked
		Assert.False(save.IsNewGame(2));
		Assert.Equal("menus and UIs/storyNewGame", menu.Slots.m_buttonsText[1].text);

		// a new game: player 1 picks, steps back and picks again, player 2 picks; the first chapter's rules
		menu.Slots.SelectedSlot(0);
		menu.Slots.StartStory(0);
		TestHost.Frames(1);
		Keys(KeyCode.RightArrow, KeyCode.Return, KeyCode.Escape, KeyCode.RightArrow, KeyCode.Return, KeyCode.Return, KeyCode.Return);
		SaveData.SavedSlot slot = save.GetSaveSlot(0);
		Assert.Equal(new[] { "Carlos", "Dana" }, new[] { slot.m_avatar1Name, slot.m_avatar2Name });
		Assert.True(Common.IsStoryMode());
		Assert.Equal(new[] { 1, 10, 0 }, new[] { Common.Sets, Common.Points, (int)Common.GetAIDifficulty() });
		TestHost.Frames(2);
		Assert.Equal("stage0", Scene);
		Assert.Equal(new[] { "Carlos", "Dana", "Story1A", "Story1B" }, stage.Court.Players.Select(p => p.PlayerName));
		Assert.Equal(new[] { 0, -1, -1, -1 }, stage.Court.Players.Select(p => p.m_iPlayerIndex));

		// the START dialog: typed, skipped to its end (the versus screen goes on with the same submit), read, the next phrase, closed
		TMPro.TMP_Text shown = stage.Text.GetComponent<TMPro.TMP_Text>();
		GameObject box = stage.Text.transform.parent.gameObject;
		TestHost.Frames(15);
		Assert.Equal("Hi Carlos", shown.text);
		Assert.InRange(shown.maxVisibleCharacters, 1, 8);
		Press(KeyCode.Return, 2);
		Assert.True(stage.Flow.getState("normal").isActive());
		Assert.True(stage.Text.IsFinished() && shown.maxVisibleCharacters == 9);
		Press(KeyCode.Return, 40);
		Assert.Equal("storyTerm", shown.text);
		Assert.True(stage.Text.IsFinished() && box.activeSelf);
		Press(KeyCode.Return, 2);
		Assert.False(box.activeSelf);

		// won easily: the streak and the adjustment rise, the chapter moves on, the WON dialog plays
		PlaySet(stage.Court.Match, true, 0);
		stage.Court.Match.showEndSetOrMatchMessage();
		slot = save.GetSaveSlot(0);
		Assert.Equal(new[] { 1, 1, 1 }, new[] { slot.m_streak, slot.m_adjustment, slot.m_chapterIndex });
		Assert.True(InGameUI.Instance.m_continueButton.activeSelf && !InGameUI.Instance.m_rematchButton.activeSelf);
		TestHost.Frames(2);
		Assert.True(box.activeSelf);
		Assert.Equal("Well done", shown.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheLastChapterLostThenWonOnARematchLeadsToTheWinSceneAndNewGamePlus()
	{
		TestHost.Reset();
		BootScene.Start();
		SaveData save = Saved(0, 7, 0, "Alex", "Story2A", Avatar.eAvatarType.STORY);
		save.SetMaxLevelCompleted(6);
		ModesScenes.Systems();
		ModesScenes.StoryMenu menu = ModesScenes.StoryScreens();
		ModesScenes.Stage stage = null;
		ModesScenes.RegisterStage("stage7", st => stage = st);
		ModesScenes.RegisterStage("stage1", st => stage = st);
		WinScreen win = null;
		ModesScenes.RegisterWin(w => win = w);
		menu.Slots.StartStory(0);
		TestHost.Frames(5);
		Assert.Equal(new[] { 3, 17 }, new[] { Common.Sets, Common.Points });

		// lost 1-2 at close scores: a losing streak, no adjustment; a rematch won 2-0, the rivals scoring nothing: an easy win
		MatchManager m = stage.Court.Match;
		PlaySet(m, true, 0);
		PlaySet(m, false, 15);
		PlaySet(m, false, 15);
		m.showEndSetOrMatchMessage();
		SaveData.SavedSlot slot = save.GetSaveSlot(0);
		Assert.Equal(new[] { -1, 0, 7 }, new[] { slot.m_streak, slot.m_adjustment, slot.m_chapterIndex });
		Assert.True(InGameUI.Instance.m_rematchButton.activeSelf);
		m.restart();
		PlaySet(m, true, 0);
		PlaySet(m, true, 0);
		m.showEndSetOrMatchMessage();
		slot = save.GetSaveSlot(0);
		Assert.Equal(new[] { 1, 1 }, new[] { slot.m_streak, slot.m_adjustment });
		Assert.False(InGameUI.Instance.m_backToMenuButton.activeSelf);	// the story is over

		// the last chapter's avatars unlocked; new game plus from chapter 1; the win scene shows the slot's avatars
		Assert.Equal(new[] { 1, 1, 7 }, new[] { slot.m_chapterIndex, slot.m_walkthoughIndex, save.m_maxLevelCompleted });
		List<string> names = null;
		List<AvatarData> all = null;
		AvatarManager.Instance.GetAllAvatars(ref all, ref names);
		Assert.Contains("Story7B", names);
		stage.Flow.changeGlobalState("next");
		TestHost.Frames(5);
		Assert.Equal("win", Scene);
		AssertShows(AvatarManager.Instance.GetStoryAvatar("Story2A"), win.m_avatars[1]);
		StoryManager.Instance.Continue();	// the slot continued from the menu
		TestHost.Frames(5);
		Assert.Equal("stage1", Scene);
		Assert.Equal(new[] { 1, 11, 40 }, new[] { Common.Sets, Common.Points, (int)Common.GetAIDifficulty() });	// 25 for the second walkthrough, 10 for chapter 1, 5 for the adjustment
		Assert.Empty(EngineHost.Exceptions);
	}
}
