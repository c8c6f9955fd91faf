// The main menu's quick match screens as the game's menu scene holds them: the four menu avatars
// (MenuVisuals), the menu machine with the character selection, team and versus states, the menu
// flow's "QuickGame" event leading to the character selection, and the pads that play on them. A stage
// scene (the court, CheckJoinedPlayers, the tournament's versus screen) and the story's versus screen.
using System.Linq;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuScene
{
	// Pad buttons (InputSettings.json): A submits and passes, B cancels, X deletes and hits, Y randoms and jumps
	public const int A = 2, B = 3, X = 4, Y = 5, LB = 6, RB = 7, START = 9, LEFT = 12, RIGHT = 13;

	public StateMachine Menu;
	public MachineState Title, Characters, Teams, Versus, Stage;
	public MenuVisuals Visuals;
	public BasicLocalize Settings;
	public GameObject[] RemapScreens, Custom;
	public TextMeshProUGUI[] RemapTexts;
	public CourtScene Court;
	public StateMachine Flow;
	public MachineState Normal, Demo, Tournament;
	public TournamentUI TournamentUI;

	/// <summary>Boots the game (base systems and the avatar catalogue, AvatarScenes) and goes back to this main menu.</summary>
	public static MenuScene Boot()
	{
		AvatarScenes.Boot();
		MenuScene m = new MenuScene();
		EngineHost.RegisterScene(Scenes.MAINMENU, m.build);
		EngineHost.RegisterScene("beach", m.buildStage);
		LoadingManager.Instance.LoadLevel(Scenes.MAINMENU);
		TestHost.Frames(3);
		return m;
	}

	/// <summary>Presses and releases a pad button, a frame each.</summary>
	public static void Press(Joystick pad, int button)
	{
		pad.SetButtonValue(button, true);
		EngineHost.RunFrame();
		pad.SetButtonValue(button, false);
		EngineHost.RunFrame();
	}

	/// <summary>Whether the slot's action is down while the pad holds the button.</summary>
	public static bool Answers(Joystick pad, int button, int slot, string action)
	{
		pad.SetButtonValue(button, true);
		EngineHost.RunFrame();
		bool b = RewiredManager.Instance.GetActionDown(slot, action);
		pad.SetButtonValue(button, false);
		EngineHost.RunFrame();
		return b;
	}

	/// <summary>A pad plugged in that joins (A) as the next player.</summary>
	public static Joystick JoinPad()
	{
		Joystick pad = ReInput.controllers.ConnectJoystick();
		RewiredManager.Instance.AllowPlayerJoining(true);
		Press(pad, A);
		RewiredManager.Instance.AllowPlayerJoining(false);
		return pad;
	}

	static T[] Many<T>(Transform parent, string name, int count = 4) where T : Component
	{
		return Enumerable.Range(0, count).Select(i => TestHost.Child(parent, name + i).AddComponent<T>()).ToArray();
	}

	static GameObject[] Objects(Transform parent, string name, int count = 4)
	{
		return Many<Transform>(parent, name, count).Select(t => t.gameObject).ToArray();
	}

	static T Screen<T>(Transform menu, string name, out MachineState state) where T : StateBehavior
	{
		GameObject go = TestHost.Child(menu, name);
		state = go.AddComponent<MachineState>();
		return go.AddComponent<T>();
	}

	/// <summary>What the story's versus screen needs for the remap: the story manager on save slot 0, StoryUI's parts, a machine holding the screen.</summary>
	public static StoryUI StoryVersus(out StateMachine machine, out MachineState versus)
	{
		new GameObject("StoryManager").AddComponent<StoryManager>().SetSlot(0);
		StoryUI ui = new GameObject("StoryUI").AddComponent<StoryUI>();
		ui.m_remapScreens = Objects(ui.transform, "remap");
		ui.m_remapTexts = ui.m_remapScreens.Select(g => g.AddComponent<TextMeshProUGUI>()).ToArray();
		ui.m_customControllers = Objects(ui.transform, "custom");
		GameObject story = TestHost.Inactive("Story");
		machine = story.AddComponent<StateMachine>();
		MachineState idle = TestHost.Child(story.transform, "idle").AddComponent<MachineState>();
		Screen<StoryVSBehavior>(story.transform, "versus", out versus).m_nextState = idle;
		story.SetActive(true);
		EngineHost.RunFrame();
		return ui;
	}

	/// <summary>A stage: the court (CourtScene) with avatars on its players, and the match flow's first state checking who plays.</summary>
	void buildStage()
	{
		Court = new CourtScene();
		Court.build();
		foreach (PlayerEntity p in Court.Players)
		{
			p.gameObject.AddComponent<Avatar>().controlList = AvatarScenes.Rig(p.transform, Avatar.eAvatarType.GAME).controlList;
		}
		Flow = new GameObject("Flow").AddComponent<StateMachine>();
		GameObject first = TestHost.Child(Flow.transform, "check");
		first.AddComponent<MachineState>();
		CheckJoinedPlayers check = first.AddComponent<CheckJoinedPlayers>();
		check.m_oTargetStateNormal = Normal = TestHost.Child(Flow.transform, "normal").AddComponent<MachineState>();
		check.m_oTargetStateDemo = Demo = TestHost.Child(Flow.transform, "demo").AddComponent<MachineState>();

		// A tournament match starts on its versus screen, where the pads join again
		TournamentUI = new GameObject("TournamentUI").AddComponent<TournamentUI>();
		Transform ui = TournamentUI.transform;
		TournamentUI.m_vsScreen = TestHost.Child(ui, "vs");
		TournamentUI.m_vsContinueButton = TestHost.Child(ui, "continue");
		TournamentUI.m_vsNames = Many<TextMeshProUGUI>(ui, "name");
		TournamentUI.m_controllerIcons = Objects(ui, "icon", 16);
		TournamentUI.m_controllerHighlights = Objects(ui, "highlight", 16);
		TournamentUI.m_confirmedMarks = Objects(ui, "confirmed");
		TournamentUI.m_customControllers = Objects(ui, "custom");
		TournamentUI.m_remapScreens = Objects(ui, "remap");
		TournamentUI.m_remapTexts = TournamentUI.m_remapScreens.Select(g => g.AddComponent<TextMeshProUGUI>()).ToArray();
		check.m_oTargetStateTournament = Tournament = TestHost.Child(Flow.transform, "tournamentVS").AddComponent<MachineState>();
		Tournament.gameObject.AddComponent<TournamentVSBehavior>().m_nextState = Normal;
		Tournament.gameObject.AddComponent<AllowPlayerJoins>();
	}

	void build()
	{
		new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
		GameObject canvas = new GameObject("Canvas");
		MenuManager manager = new GameObject("MenuManager").AddComponent<MenuManager>();
		GameObject title = TestHost.Child(canvas.transform, "settingsTitle");
		title.AddComponent<TextMeshProUGUI>();
		title.SetActive(false);
		manager.m_oSuperBlastLocalize = Settings = title.AddComponent<BasicLocalize>();
		Settings.m_sTerm = "settings";
		title.SetActive(true);

		Visuals = new GameObject("MenuVisuals").AddComponent<MenuVisuals>();
		Visuals.m_avatars = Enumerable.Range(0, 4).Select(i => AvatarScenes.Rig(Visuals.transform, Avatar.eAvatarType.GAME)).ToArray();
		Visuals.m_characterSelectionPos = Many<Transform>(Visuals.transform, "select");
		Visuals.m_teamCenterPos = Many<Transform>(Visuals.transform, "center");
		Visuals.m_teamPos = Many<Transform>(Visuals.transform, "seat");
		Visuals.m_versusPos = Many<Transform>(Visuals.transform, "versus");
		Visuals.m_cpuMarkers = Objects(Visuals.transform, "cpu");
		for (int i = 0; i < 4; i++)
		{
			Visuals.m_teamPos[i].position = new Vector3(i, 1, 0);
			Visuals.m_versusPos[i].position = new Vector3(i, 2, 0);
		}

		Transform menu = new GameObject("Menu").transform;
		Menu = menu.gameObject.AddComponent<StateMachine>();
		Title = TestHost.Child(menu, "title").AddComponent<MachineState>();

		CharacterSelectionBehavior cs = Screen<CharacterSelectionBehavior>(menu, "characters", out Characters);
		cs.m_maxCols = 2;
		cs.m_maxRows = 1;
		cs.m_sourceButton = TestHost.Child(canvas.transform, "avatarButton");
		TestHost.Child(cs.m_sourceButton.transform, "name").AddComponent<TextMeshProUGUI>();
		AvatarScenes.Rig(cs.m_sourceButton.transform, Avatar.eAvatarType.GAME);
		cs.m_buttonDelta = new Vector2(1, -1);
		cs.m_playerDelta = 3;
		cs.m_markers = Many<RectTransform>(canvas.transform, "marker");
		cs.m_joinTexts = Many<TextMeshProUGUI>(canvas.transform, "join");
		cs.m_readyTexts = Many<TextMeshProUGUI>(canvas.transform, "ready");
		cs.m_pressAToContinueTexts = Many<TextMeshProUGUI>(canvas.transform, "pressA");
		cs.m_markerInRandom = TestHost.Child(canvas.transform, "random").transform;
		cs.m_otherCharactersText = TestHost.Child(canvas.transform, "others").AddComponent<TextMeshProUGUI>();
		cs.m_pageMarker = Many<Transform>(canvas.transform, "pages").Select(t =>
		{
			PageMarker p = t.gameObject.AddComponent<PageMarker>();
			p.pageText = t.gameObject.AddComponent<TextMeshProUGUI>();
			p.m_page = TestHost.Child(t, "page");
			p.m_pageUp = TestHost.Child(t, "up");
			p.m_pageDown = TestHost.Child(t, "down");
			return p;
		}).ToArray();
		cs.m_idleAnim = "idle";
		cs.m_joinedAnim = "joined";
		cs.m_selectedAnim = "selected";
		cs.m_allSelectedAnim = "allSelected";

		TeamSelection teams = Screen<TeamSelection>(menu, "teams", out Teams);
		BootScene.Set(teams, "m_silhouettes", Objects(canvas.transform, "silhouette"));

		VSScreenBehavior vs = Screen<VSScreenBehavior>(menu, "versus", out Versus);
		vs.m_playerPos = Many<Transform>(canvas.transform, "vsPos");
		vs.m_playerPicture = Many<Transform>(canvas.transform, "vsPicture");
		vs.m_button = TestHost.Child(canvas.transform, "vsContinue").AddComponent<Button>();
		vs.m_remapScreens = RemapScreens = Objects(canvas.transform, "remap");
		vs.m_remapTexts = RemapTexts = RemapScreens.Select(g => g.AddComponent<TextMeshProUGUI>()).ToArray();
		vs.m_customControllers = Custom = Objects(canvas.transform, "custom");
		foreach (GameObject g in RemapScreens.Concat(Custom)) g.SetActive(false);

		Stage = TestHost.Child(menu, "stage").AddComponent<MachineState>();
		cs.m_prevState = cs.m_blastState = Title;
		cs.m_nextState = Teams;
		teams.m_previousState = Characters;
		teams.m_nextState = Versus;
		vs.m_nextState = Stage;

		// The menu flow: the quick match button's event opens the character selection
		EventManager.Instance.StartListening("QuickGame", () => Menu.changeGlobalState(Characters));
	}
}
