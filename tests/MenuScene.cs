// The main menu's quick match screens as the game's menu scene holds them: the four menu avatars
// (MenuVisuals), the menu machine with the super blast, character selection, team and versus states and the
// menu flow's "QuickGame" event leading to the character selection; the stage (ModesScenes) the quick match
// is played on, and the story's versus screen.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuScene
{
	public StateMachine Menu;
	public MachineState Title, Blast, Characters, Teams, Versus, Stage;
	public MenuVisuals Visuals;
	public GameObject[] RemapScreens, Custom;
	public TextMeshProUGUI[] RemapTexts;
	public ModesScenes.Stage Match;

	/// <summary>Boots the game (BootScene) into this main menu, with the stage "beach" registered.</summary>
	public static MenuScene Boot()
	{
		MenuScene m = new MenuScene();
		BootScene.Start(m.build);
		ModesScenes.RegisterStage("beach", s => m.Match = s);
		return m;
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
		StoryUI ui = TestHost.Fill(TestHost.Add<StoryUI>(null, "StoryUI"), 4);
		GameObject story = TestHost.Inactive("Story");
		machine = story.AddComponent<StateMachine>();
		MachineState idle = TestHost.Add<MachineState>(story.transform, "idle");
		Screen<StoryVSBehavior>(story.transform, "versus", out versus).m_nextState = idle;
		story.SetActive(true);
		EngineHost.RunFrame();
		return ui;
	}

	void build()
	{
		Visuals = TestHost.Fill(TestHost.Add<MenuVisuals>(null, "MenuVisuals"), 4);
		for (int i = 0; i < 4; i++)
		{
			Visuals.m_teamPos[i].position = new Vector3(i, 1, 0);
			Visuals.m_versusPos[i].position = new Vector3(i, 2, 0);
		}

		Transform menu = new GameObject("Menu").transform;
		Menu = menu.gameObject.AddComponent<StateMachine>();
		Title = TestHost.Add<MachineState>(menu, "title");

		// The super blast menu: a button per element, wired to MenuManager with its BlastCategory
		Blast = TestHost.Add<MachineState>(menu, "blast");
		for (eSuperBlastElement e = 0; e < eSuperBlastElement.total; e++)
		{
			BlastCategory category = TestHost.Add<BlastCategory>(Blast.transform, e.ToString(), typeof(Button));
			category.m_SuperBlastElement = e;
			category.GetComponent<Button>().onClick.AddListener(() => MenuManager.Instance.ToggleBlastElement(category));
		}

		CharacterSelectionBehavior cs = Screen<CharacterSelectionBehavior>(menu, "characters", out Characters);
		cs.m_maxCols = 2;
		cs.m_maxRows = 1;
		cs.m_sourceButton = TestHost.Child(cs.transform, "avatarButton");
		TestHost.Text(cs.m_sourceButton.transform, "name");
		AvatarScenes.Rig(cs.m_sourceButton.transform, Avatar.eAvatarType.GAME);
		cs.m_buttonDelta = new Vector2(1, -1);
		cs.m_playerDelta = 3;
		cs.m_idleAnim = "idle";
		cs.m_joinedAnim = "joined";
		cs.m_selectedAnim = "selected";
		cs.m_allSelectedAnim = "allSelected";
		TestHost.Fill(cs, 4);

		TeamSelection teams = Screen<TeamSelection>(menu, "teams", out Teams);
		TestHost.Set(teams, "m_silhouettes", Enumerable.Range(0, 4).Select(i => TestHost.Child(teams.transform, "silhouette")).ToArray());

		VSScreenBehavior vs = TestHost.Fill(Screen<VSScreenBehavior>(menu, "versus", out Versus), 4);
		RemapScreens = vs.m_remapScreens;
		RemapTexts = vs.m_remapTexts;
		Custom = vs.m_customControllers;
		foreach (GameObject g in RemapScreens.Concat(Custom)) g.SetActive(false);

		Stage = TestHost.Add<MachineState>(menu, "stage");
		cs.m_prevState = Title;
		cs.m_blastState = Blast;
		cs.m_nextState = Teams;
		teams.m_previousState = Characters;
		teams.m_nextState = Versus;
		vs.m_nextState = Stage;

		// The menu flow: the quick match button's event opens the character selection
		EventManager.Instance.StartListening("QuickGame", () => Menu.changeGlobalState(Characters));
	}
}
