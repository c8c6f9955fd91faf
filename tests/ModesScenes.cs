// Scenes for the mode tests as the game's hold them: the tournament's menu screens (settings sliders wired
// to MenuManager, participants, teams, draw), the story menu (slots, new-game pick), the story dialog and
// the win scene. The menu parts go into the main menu that AvatarScenes.Boot loads.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class ModesScenes
{
	public static GameObject Go(string name, Transform parent, params Type[] types)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (Type t in types) go.AddComponent(t);	// under an inactive parent, they wake with it
		return go;
	}

	public static T Add<T>(Transform parent, string name, params Type[] more) where T : Component
	{
		return Go(name, parent, more.Concat(new[] { typeof(T) }).ToArray()).GetComponent<T>();
	}

	static Transform[] Ts(Transform parent, string name, int n)
	{
		return Enumerable.Range(0, n).Select(i => Go(name + i, parent).transform).ToArray();
	}

	static GameObject[] Gos(Transform parent, string name, int n)
	{
		return Ts(parent, name, n).Select(t => t.gameObject).ToArray();
	}

	static MachineState State(Transform machine, string name)
	{
		return Add<MachineState>(machine, name);
	}

	static GameObject ContinueText(Transform parent)
	{
		GameObject go = Go("continue", parent);
		Go("button", go.transform, typeof(Button));
		return go;
	}

	static PageMarker Marker(Transform parent)
	{
		PageMarker mk = Add<PageMarker>(parent, "pageMarker");
		mk.pageText = Add<TextMeshProUGUI>(mk.transform, "page");
		mk.m_page = Go("page", mk.transform);
		mk.m_pageUp = Go("up", mk.transform);
		mk.m_pageDown = Go("down", mk.transform);
		return mk;
	}

	/// <summary>A grid button of a pick screen: the avatar's head and its name.</summary>
	static GameObject GridButton(Transform parent)
	{
		GameObject b = Go("avatarButton", parent, typeof(Button));
		AvatarScenes.Rig(b.transform, Avatar.eAvatarType.GAME);
		Add<TextMeshProUGUI>(b.transform, "name");
		return b;
	}

	/// <summary>What every menu screen has about: the main camera and the event system.</summary>
	public static void MenuBasics()
	{
		Go("Main Camera", null, typeof(Camera)).tag = "MainCamera";
		Go("EventSystem", null, typeof(EventSystem));
		MenuManager.Instance.m_oSuperBlastLocalize = Add<BasicLocalize>(TestHost.Inactive("titleScreen").transform, "modeTitle", typeof(TextMeshProUGUI));
	}

	public class TournamentMenu
	{
		public StateMachine Machine;
		public TournamentPlayersSlider Players;
		public TournamentTeamsSlider Teams;
		public Avatar[] Avatars;
		public TextMeshPro[] Names;
		public GameObject SettingsScreen;
	}

	/// <summary>
	/// The tournament screens of the main menu, four teams' worth of participants: a machine with the states
	/// "settings" (the player and team sliders), "participants", "teams" and "draw".
	/// </summary>
	public static TournamentMenu Tournament()
	{
		MenuBasics();
		TournamentMenu t = new TournamentMenu();
		GameObject menu = TestHost.Inactive("TournamentMenu");
		t.Machine = menu.AddComponent<StateMachine>();
		MachineState settings = State(menu.transform, "settings"), picks = State(menu.transform, "participants"),
			seats = State(menu.transform, "teams"), draw = State(menu.transform, "draw");

		// the settings screen: its sliders call MenuManager when they change
		t.SettingsScreen = Go("settingsScreen", settings.transform);
		t.SettingsScreen.SetActive(false);
		t.Players = Add<TournamentPlayersSlider>(t.SettingsScreen.transform, "players", typeof(Slider));
		t.Teams = Add<TournamentTeamsSlider>(t.SettingsScreen.transform, "teams", typeof(Slider));
		foreach (SliderPlus s in new SliderPlus[] { t.Players, t.Teams })
		{
			s.slider = s.GetComponent<Slider>();
			s.slider.wholeNumbers = true;
			s.slider.maxValue = s == t.Players ? 15 : 2;
			s.text = Add<TextMeshProUGUI>(s.transform, "value");
		}
		t.Players.teams = t.Teams;
		t.Teams.players = t.Players;
		t.Players.slider.onValueChanged.AddListener(MenuManager.Instance.SetTournamentPlayerCount);
		t.Teams.slider.onValueChanged.AddListener(MenuManager.Instance.SetTournamentTeamCount);

		CharacterSelectionTournamentBehavior p = picks.gameObject.AddComponent<CharacterSelectionTournamentBehavior>();
		p.sourceButton = GridButton(picks.transform);
		p.buttonDelta = new Vector2(3, -3);
		p.m_maxCols = p.m_maxRows = 2;
		p.marker = Add<TextMeshPro>(picks.transform, "marker");
		p.m_markerInRandom = Go("random", picks.transform).transform;
		p.avatars = t.Avatars = Enumerable.Range(0, 8).Select(i => AvatarScenes.Rig(picks.transform, Avatar.eAvatarType.GAME)).ToArray();
		p.m_animators = Ts(picks.transform, "animator", 8).Select(a => a.gameObject.AddComponent<Animator>()).ToArray();
		p.avatarNamesRoot = Ts(picks.transform, "names", 8);
		t.Names = p.avatarNamesRoot.Select(r => { TextMeshPro n = Add<TextMeshPro>(r, "name"); Add<TextMeshPro>(r, "caption"); return n; }).ToArray();
		p.avatarPos = Go("avatarPos", picks.transform).transform;
		p.namePos = Go("namePos", picks.transform).transform;
		p.avatarSelectedPos8 = Ts(picks.transform, "selected", 8);
		p.nameSelectedPos8 = Ts(picks.transform, "nameSelected", 8);
		p.m_shadows8 = Gos(picks.transform, "shadow", 8);
		p.m_shadows16 = new GameObject[0];
		p.m_bgs8 = Go("bgs8", picks.transform);
		p.m_bgs16 = Go("bgs16", picks.transform);
		p.m_continueText = ContinueText(picks.transform);
		p.m_pageMarker = Marker(picks.transform);
		p.nextState = seats;
		p.prevState = settings;

		TournamentTeamSelectionBehavior s8 = seats.gameObject.AddComponent<TournamentTeamSelectionBehavior>();
		s8.m_players = t.Avatars.Select(a => a.transform).ToArray();
		s8.m_playerNames = p.avatarNamesRoot;
		s8.m_animators = p.m_animators;
		s8.m_playersWaiting8 = Ts(seats.transform, "waiting", 8);
		s8.m_playerNamesWaiting8 = Ts(seats.transform, "nameWaiting", 8);
		s8.m_playersInTeam8 = Ts(seats.transform, "seat", 8);
		s8.m_playerNamesInTeam8 = Ts(seats.transform, "nameSeat", 8);
		s8.m_teams8 = Gos(seats.transform, "team", 4);
		s8.m_shadows8 = Gos(seats.transform, "seatShadow", 8);
		s8.m_teams16 = s8.m_shadows16 = new GameObject[0];
		s8.m_playerMarker = Go("marker", seats.transform).transform;
		s8.m_continueText = ContinueText(seats.transform);
		s8.m_nextState = draw;
		s8.m_prevState = picks;

		draw.gameObject.AddComponent<TournamentDrawBehavior>();
		menu.SetActive(true);
		t.SettingsScreen.SetActive(true);
		return t;
	}

	static object Struct(Type type, params object[] fieldsAndValues)
	{
		object o = Activator.CreateInstance(type);
		for (int i = 0; i < fieldsAndValues.Length; i += 2)
		{
			type.GetField((string)fieldsAndValues[i]).SetValue(o, fieldsAndValues[i + 1]);
		}
		return o;
	}

	/// <summary>
	/// The story as the boot's StoryManager holds it: eight chapters (0 to 7), chapter c played in the stage
	/// "stage" + c against Story{c}A and Story{c}B (chapter 0 against the first pair too), one set of 10 + c points
	/// at difficulty 10 * c; the adjustments step by 5 points.
	/// </summary>
	public static StoryManager Story()
	{
		GameObject holder = TestHost.Inactive("storySystems");
		UnityEngine.Object.DontDestroyOnLoad(holder);
		StoryManager story = holder.AddComponent<StoryManager>();
		Type chapterType = typeof(StoryManager).GetNestedType("StoryChapter", BindingFlags.NonPublic);
		Type sceneType = typeof(StoryManager).GetNestedType("StoryScene", BindingFlags.NonPublic);
		TextAsset[] opponents = AvatarScenes.LoadAvatars("Story");
		Array chapters = Array.CreateInstance(chapterType, 8);
		for (int c = 0; c < 8; c++)
		{
			StoryManager.StoryMatchSettings settings = new StoryManager.StoryMatchSettings { m_sets = 1, m_points = 10 + c,
				m_victoryType = eVictoryType.FixedTop, m_difficulty = 10 * c, m_crowd = eCrowdQuantity.Normal };
			Array scenes = Array.CreateInstance(sceneType, 1);
			int pair = Math.Max(c - 1, 0) * 2;
			scenes.SetValue(Struct(sceneType, "m_sceneName", "match" + c, "m_sceneToLoad", "stage" + c,
				"m_avatarAssets", new[] { opponents[pair], opponents[pair + 1] }, "m_settings", settings), 0);
			chapters.SetValue(Struct(chapterType, "m_chapterName", "Chapter" + c, "m_scenes", scenes), c);
		}
		BootScene.Set(story, "m_storyChapters", chapters);
		BootScene.Set(story, "m_positiveAdjustments", new[] { 5f, 10f });
		BootScene.Set(story, "m_negativeAdjustments", new[] { -5f, -10f });
		holder.SetActive(true);
		return story;
	}

	public class StoryMenu
	{
		public StoryModeScreen Slots;
		public StateMachine Machine;
		public ConfirmationMessage Confirmation;
		public Button Yes;
	}

	/// <summary>
	/// The story screens of the main menu: the slot screen (with the delete confirmation, wired as the menu wires
	/// it) and a machine whose "pick" state, entered on "StoryNewGame", is the new game's pick of two avatars.
	/// </summary>
	public static StoryMenu StoryScreens()
	{
		MenuBasics();
		StoryMenu m = new StoryMenu();
		GameObject ui = TestHost.Inactive("StoryUI");
		StoryModeScreen s = m.Slots = Add<StoryModeScreen>(ui.transform, "slots");
		Transform t = s.transform;
		s.m_buttons = Enumerable.Range(0, 3).Select(i => Add<Button>(t, "slot" + i)).ToArray();
		s.m_buttonsText = s.m_buttons.Select(b => Add<TextMeshProUGUI>(b.transform, "label")).ToArray();
		s.m_iconsNew = Gos(t, "new", 3);
		s.m_iconsContinue = Gos(t, "continue", 3);
		s.m_slotDetailsNew = Go("detailsNew", t);
		s.m_slotDetailsSaved = Go("detailsSaved", t);
		s.m_avatar1 = AvatarScenes.Rig(t, Avatar.eAvatarType.GAME);
		s.m_avatar2 = AvatarScenes.Rig(t, Avatar.eAvatarType.GAME);
		s.m_player1Name = Add<TextMeshProUGUI>(t, "name1");
		s.m_player2Name = Add<TextMeshProUGUI>(t, "name2");
		s.m_chapterNumber = Add<TextMeshProUGUI>(t, "chapter");
		s.m_chapterTitle = Add<TextMeshProUGUI>(t, "title");
		s.m_progressStages = Gos(t, "stage", 7);
		s.m_progressMarker = Go("progress", t).transform;
		s.m_progressMarkerPositions = Ts(t, "progressAt", 7);

		ConfirmationMessage cm = m.Confirmation = Add<ConfirmationMessage>(ui.transform, "ConfirmationMessage");
		cm.m_screen = Go("screen", cm.transform);
		cm.m_screen.SetActive(false);
		cm.m_message = Add<TextMeshProUGUI>(cm.m_screen.transform, "message");
		cm.m_buttonsYesNo = Go("yesNo", cm.m_screen.transform);
		cm.m_buttonsOk = Go("ok", cm.m_screen.transform);
		m.Yes = Add<Button>(cm.m_buttonsYesNo.transform, "yes");
		m.Yes.onClick.AddListener(cm.Accept);
		m.Yes.onClick.AddListener(() => MenuManager.Instance.TriggerEvent("YesPressed"));
		EventManager.Instance.StartListening("ShowConfirmationMessage", () => cm.Show("Delete?"));

		GameObject menu = Go("StoryMenu", ui.transform);
		m.Machine = menu.AddComponent<StateMachine>();
		MachineState slots = State(menu.transform, "slots"), pick = State(menu.transform, "pick");
		EventManager.Instance.StartListening("StoryNewGame", () => m.Machine.changeGlobalState("pick"));
		StoryModeCharacterSelectionBehavior p = pick.gameObject.AddComponent<StoryModeCharacterSelectionBehavior>();
		p.sourceButton = GridButton(pick.transform);
		p.buttonDelta = new Vector2(3, -3);
		p.m_maxCols = p.m_maxRows = 2;
		p.marker = Add<TextMeshPro>(pick.transform, "marker");
		p.m_markerInRandom = Go("random", pick.transform).transform;
		p.prevState = slots;
		p.avatars = Enumerable.Range(0, 2).Select(i => AvatarScenes.Rig(pick.transform, Avatar.eAvatarType.GAME)).ToArray();
		p.m_animators = Ts(pick.transform, "animator", 2).Select(a => a.gameObject.AddComponent<Animator>()).ToArray();
		p.avatarNamesRoot = Ts(pick.transform, "names", 2);
		p.m_avatarNames = p.avatarNamesRoot.Select(r => Add<TextMeshPro>(r, "name")).ToArray();
		p.avatarPos = Go("avatarPos", pick.transform).transform;
		p.namePos = Go("namePos", pick.transform).transform;
		p.m_shadows = Gos(pick.transform, "shadow", 2);
		p.avatarSelectedPos = Ts(pick.transform, "selected", 2);
		p.nameSelectedPos = Ts(pick.transform, "nameSelected", 2);
		p.m_continueText = ContinueText(pick.transform);
		p.m_pageMarker = Marker(pick.transform);
		ui.SetActive(true);
		return m;
	}

	/// <summary>
	/// The story parts of a match scene: StoryUI, the chapters' dialogs (given) and the dialog machine: "closed"
	/// (the box hidden), "dialog" (a phrase: typing, skipped to its end with submit, read until submit).
	/// </summary>
	public static StoryText StoryDialog(params StoryDialogManager.StoryDialog[] dialogs)
	{
		GameObject root = TestHost.Inactive("StoryDialog");
		Add<StoryDialogManager>(root.transform, "StoryDialogManager").m_dialogs = dialogs;
		StoryUI ui = Add<StoryUI>(root.transform, "StoryUI");
		ui.m_remapScreens = Gos(ui.transform, "remap", 2);
		ui.m_remapTexts = Enumerable.Range(0, 2).Select(i => Add<TextMeshProUGUI>(ui.transform, "remapText")).ToArray();
		ui.m_customControllers = Gos(ui.transform, "custom", 2);
		GameObject box = Go("box", ui.transform);
		StoryText text = Add<StoryText>(box.transform, "text", typeof(TextMeshProUGUI));

		ui.m_dialogMachine = Add<StateMachine>(root.transform, "Dialog");
		Transform m = ui.m_dialogMachine.transform;
		MachineState closed = State(m, "closed"), dialog = State(m, "dialog");
		MachineState typing = State(dialog.transform, "typing"), skip = State(dialog.transform, "skip"), read = State(dialog.transform, "read");
		Action<MachineState, bool> Show = (st, on) => { ActivateObject a = st.gameObject.AddComponent<ActivateObject>(); a.m_oObject = box; a.m_bActive = on; };
		Show(closed, false);
		Show(dialog, true);
		dialog.gameObject.AddComponent<StoryDialogBehavior>().m_text = text;
		BootScene.Set(dialog.gameObject.AddComponent<PrepareStoryText>(), "m_text", text);
		dialog.gameObject.AddComponent<StateTransition>().m_oTargetState = closed;
		ActivateStoryText act = typing.gameObject.AddComponent<ActivateStoryText>();
		BootScene.Set(act, "m_text", text);
		act.m_fTime = 0.2f;
		BootScene.Set(skip.gameObject.AddComponent<CompleteStoryText>(), "m_text", text);
		foreach (MachineState st in new[] { typing, skip })
		{
			TransitionOnStoryTextFinished f = st.gameObject.AddComponent<TransitionOnStoryTextFinished>();
			BootScene.Set(f, "m_text", text);
			f.m_oTargetState = read;
		}
		Action<MachineState, MachineState> OnSubmit = (st, to) => { TransitionOnRewiredAction a = st.gameObject.AddComponent<TransitionOnRewiredAction>();
			a.m_sAction = "UISubmit"; a.m_bOnJustPressed = true; a.m_oTargetState = to; };
		OnSubmit(typing, skip);
		OnSubmit(read, dialog);
		root.SetActive(true);
		return text;
	}
}
