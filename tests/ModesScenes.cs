// Scenes for the mode tests as the game's hold them: the tournament's and the story's menu screens (put into
// the main menu that BootScene.Start loads), the story manager kept across scenes, the stage scene (the court
// of CourtScene with the modes' parts, where quick matches are played too) and the win scene.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static TestHost;

public static class ModesScenes
{
	/// <summary>A pick screen (2 by 2 grid) with the parts Fill can't make: the grid's button (an avatar's head and its name), the continue button.</summary>
	static T PickScreen<T>(MachineState state, int players) where T : StateBehavior
	{
		T screen = state.gameObject.AddComponent<T>();
		GameObject b = Child(screen.transform, "avatarButton", typeof(Button)), go = Child(screen.transform, "continue");
		AvatarScenes.Rig(b.transform, Avatar.eAvatarType.GAME);
		Text(b.transform, "name");
		Child(go.transform, "button", typeof(Button));
		Set(screen, "sourceButton", b);
		Set(screen, "m_continueText", go);
		Set(screen, "buttonDelta", new Vector2(3, -3));
		Set(screen, "m_maxCols", 2);
		Set(screen, "m_maxRows", 2);
		return Fill(screen, players);
	}

	public class TournamentMenu
	{
		public StateMachine Machine;
		public TournamentPlayersSlider Players;
		public TournamentTeamsSlider Teams;
		public TextMeshPro[] Names;
	}

	/// <summary>
	/// The tournament screens, eight teams' worth of participants: a machine with the states "settings" (the
	/// player and team sliders, wired to MenuManager), "participants", "teams" and "draw".
	/// </summary>
	public static TournamentMenu Tournament()
	{
		TournamentMenu t = new TournamentMenu();
		GameObject menu = Inactive("TournamentMenu");
		MachineState[] s = Machine("machine", menu.transform, "settings", "participants", "teams", "draw");
		t.Machine = s[0].GetComponentInParent<StateMachine>();
		t.Players = Add<TournamentPlayersSlider>(s[0].transform, "players", typeof(Slider));
		t.Teams = Add<TournamentTeamsSlider>(s[0].transform, "teams", typeof(Slider));
		foreach (SliderPlus sp in new SliderPlus[] { t.Players, t.Teams })
		{
			sp.slider = sp.GetComponent<Slider>();
			sp.slider.wholeNumbers = true;
			sp.slider.maxValue = sp == t.Players ? 15 : 2;
			sp.text = Text(sp.transform, "value");
		}
		t.Players.teams = t.Teams;
		t.Teams.players = t.Players;
		t.Players.slider.onValueChanged.AddListener(MenuManager.Instance.SetTournamentPlayerCount);
		t.Teams.slider.onValueChanged.AddListener(MenuManager.Instance.SetTournamentTeamCount);

		CharacterSelectionTournamentBehavior p = PickScreen<CharacterSelectionTournamentBehavior>(s[1], 16);
		t.Names = p.avatarNamesRoot.Select(r => { TextMeshPro n = Add<TextMeshPro>(r, "name"); Add<TextMeshPro>(r, "caption"); return n; }).ToArray();
		p.prevState = s[0];
		p.nextState = s[2];
		// the teams screen moves the participants' avatars and names to the seats
		TournamentTeamSelectionBehavior seats = s[2].gameObject.AddComponent<TournamentTeamSelectionBehavior>();
		seats.m_players = p.avatars.Select(a => a.transform).ToArray();
		seats.m_playerNames = p.avatarNamesRoot;
		seats.m_animators = p.m_animators;
		seats.m_continueText = p.m_continueText;
		Fill(seats, 16).m_prevState = s[1];
		seats.m_nextState = s[3];
		s[3].gameObject.AddComponent<TournamentDrawBehavior>();
		menu.SetActive(true);
		return t;
	}

	public class StoryMenu
	{
		public StoryModeScreen Slots;
		public ConfirmationMessage Confirmation;
		public Button Yes;
	}

	/// <summary>
	/// The story screens: the slot screen with the delete confirmation (its yes says "YesPressed"), and a machine
	/// whose "pick" state, entered on "StoryNewGame", is the new game's pick of two avatars.
	/// </summary>
	public static StoryMenu StoryScreens()
	{
		StoryMenu m = new StoryMenu();
		GameObject ui = Inactive("StoryUI");
		m.Slots = Add<StoryModeScreen>(ui.transform, "slots");
		m.Slots.m_progressStages = Enumerable.Range(0, 7).Select(i => Child(ui.transform, "stage" + i)).ToArray();
		Fill(m.Slots, 3);
		m.Confirmation = BootScene.Confirmation(ui.transform, out m.Yes);

		MachineState[] s = Machine("StoryMenu", ui.transform, "slots", "pick");
		Listen(ui.transform, "StoryNewGame", () => s[0].GetComponentInParent<StateMachine>().changeGlobalState("pick"));
		PickScreen<StoryModeCharacterSelectionBehavior>(s[1], 2).prevState = s[0];
		ui.SetActive(true);
		return m;
	}

	static object Struct(Type type, params object[] fieldsAndValues)
	{
		object o = Activator.CreateInstance(type);
		for (int i = 0; i < fieldsAndValues.Length; i += 2) type.GetField((string)fieldsAndValues[i]).SetValue(o, fieldsAndValues[i + 1]);
		return o;
	}

	/// <summary>
	/// The manager the modes add to the boot's: StoryManager with eight chapters (0 to 7): chapter
	/// c in the stage "stage" + c against Story{c}A and Story{c}B (chapter 0 the first pair too), one set (three in
	/// the last) of 10 + c points at difficulty 10 * c; the adjustments step by 5 points.
	/// </summary>
	public static void Systems()
	{
		GameObject holder = Inactive("modeSystems");
		UnityEngine.Object.DontDestroyOnLoad(holder);
		StoryManager story = holder.AddComponent<StoryManager>();
		Type chapterType = typeof(StoryManager).GetNestedType("StoryChapter", BindingFlags.NonPublic);
		Type sceneType = typeof(StoryManager).GetNestedType("StoryScene", BindingFlags.NonPublic);
		TextAsset[] opponents = AvatarScenes.LoadAvatars("Story");
		Array chapters = Array.CreateInstance(chapterType, 8);
		for (int c = 0; c < 8; c++)
		{
			StoryManager.StoryMatchSettings rules = new StoryManager.StoryMatchSettings { m_sets = c == 7 ? 3 : 1, m_points = 10 + c,
				m_victoryType = eVictoryType.FixedTop, m_difficulty = 10 * c };
			Array scenes = Array.CreateInstance(sceneType, 1);
			int pair = Math.Max(c - 1, 0) * 2;
			scenes.SetValue(Struct(sceneType, "m_sceneToLoad", "stage" + c, "m_avatarAssets", new[] { opponents[pair], opponents[pair + 1] }, "m_settings", rules), 0);
			chapters.SetValue(Struct(chapterType, "m_chapterName", "Chapter" + c, "m_scenes", scenes), c);
		}
		Set(story, "m_storyChapters", chapters);
		Set(story, "m_positiveAdjustments", new[] { 5f, 10f });
		Set(story, "m_negativeAdjustments", new[] { -5f, -10f });
		holder.SetActive(true);
	}

	public class Stage
	{
		public CourtScene Court;
		public StateMachine Flow;
		public TournamentUI Tournament;
		public StoryText Text;
	}

	/// <summary>
	/// A stage scene: the court (CourtScene) with an avatar on each player, the tournament's versus screen
	/// (TournamentUI), the story's parts and the flow machine: its "check" state (CheckJoinedPlayers) sends the
	/// match to "normal", to "demo" with no pad in, or to its mode's versus screen, which leads to "normal"; its
	/// "next" state (StoryModeNextScene) loads a story's next scene and nothing here leads to it: a test enters it;
	/// in a tournament the TNMT end screen's continue leads to "tournamentNext" (TournamentNextScene).
	/// The story's dialog machine: "closed" (the box hidden), "dialog" (a phrase: typing, skipped to its end with
	/// submit, read until submit).
	/// </summary>
	public static void RegisterStage(string name, Action<Stage> loaded, params StoryDialogManager.StoryDialog[] dialogs)
	{
		EngineHost.RegisterScene(name, () =>
		{
			Stage st = new Stage { Court = new CourtScene() };
			st.Court.build();
			foreach (PlayerEntity p in st.Court.Players) p.gameObject.AddComponent<Avatar>().controlList = AvatarScenes.Rig(p.transform, Avatar.eAvatarType.GAME).controlList;
			st.Tournament = Fill(Add<TournamentUI>(null, "TournamentUI"), 16);

			MachineState[] f = Machine("Flow", null, "check", "tournamentVS", "storyVS", "normal", "demo", "next", "tournamentNext");
			st.Flow = f[0].GetComponentInParent<StateMachine>();
			CheckJoinedPlayers c = f[0].gameObject.AddComponent<CheckJoinedPlayers>();
			c.m_oTargetStateNormal = f[3];
			c.m_oTargetStateDemo = f[4];
			c.m_oTargetStateTournament = f[1];
			c.m_oTargetStateStory = f[2];
			f[1].gameObject.AddComponent<AllowPlayerJoins>();
			f[1].gameObject.AddComponent<TournamentVSBehavior>().m_nextState = f[3];
			f[2].gameObject.AddComponent<StoryVSBehavior>().m_nextState = f[3];
			f[5].gameObject.AddComponent<StoryModeNextScene>();
			f[6].gameObject.AddComponent<TournamentNextScene>();
			Listen(f[6].transform, "ContinuePressed", () => { if (InGameUI.Instance.m_endGameTNMTScreen.activeSelf) st.Flow.changeGlobalState(f[6]); });

			Add<StoryDialogManager>(null, "StoryDialogManager").m_dialogs = dialogs;
			StoryUI ui = Fill(Add<StoryUI>(null, "StoryUI"), 2);
			GameObject box = Child(ui.transform, "box");
			StoryText text = st.Text = Add<StoryText>(box.transform, "text", typeof(TextMeshProUGUI));
			MachineState[] d = Machine("Dialog", null, "closed", "dialog");
			ui.m_dialogMachine = d[0].GetComponentInParent<StateMachine>();
			MachineState typing = Add<MachineState>(d[1].transform, "typing"), skip = Add<MachineState>(d[1].transform, "skip"), read = Add<MachineState>(d[1].transform, "read");
			Func<Component, Component> Text = x => { Set(x, "m_text", text); return x; };
			Action<MachineState, bool> Show = (s, on) => { ActivateObject a = s.gameObject.AddComponent<ActivateObject>(); a.m_oObject = box; a.m_bActive = on; };
			Action<MachineState, MachineState> OnSubmit = (s, to) => { TransitionOnRewiredAction a = s.gameObject.AddComponent<TransitionOnRewiredAction>(); a.m_sAction = "UISubmit"; a.m_oTargetState = to; };
			Show(d[0], false);
			Show(d[1], true);
			d[1].gameObject.AddComponent<StoryDialogBehavior>().m_text = text;
			Text(d[1].gameObject.AddComponent<PrepareStoryText>());
			d[1].gameObject.AddComponent<StateTransition>().m_oTargetState = d[0];
			((TimedEvent)Text(typing.gameObject.AddComponent<ActivateStoryText>())).m_fTime = 0.2f;
			Text(skip.gameObject.AddComponent<CompleteStoryText>());
			((StateTransition)Text(typing.gameObject.AddComponent<TransitionOnStoryTextFinished>())).m_oTargetState = read;
			((StateTransition)Text(skip.gameObject.AddComponent<TransitionOnStoryTextFinished>())).m_oTargetState = read;
			OnSubmit(typing, skip);
			OnSubmit(read, d[1]);
			loaded(st);
		});
	}

	/// <summary>The win scene: its machine's state shows the winners on two avatars (WinScreen).</summary>
	public static void RegisterWin(Action<WinScreen> loaded)
	{
		EngineHost.RegisterScene("win", () => loaded(Fill(Machine("Win", null, "win")[0].gameObject.AddComponent<WinScreen>(), 2)));
	}
}
