// Quick match setup (J7) through the menu scene's screens, and the pad remap (J6) of the versus screens.
using System.Collections.Generic;
using System.Linq;
using Rewired;
using TMPro;
using UnityEngine;
using Xunit;
using static TestHost;

public class QuickMatchTests
{
	[Fact]
	public void QuickMatchSetup_PadsJoinPickAndSeat_CpusFillTheTeams_ThePicksReachTheMatch()
	{
		TestHost.Reset();
		MenuScene m = MenuScene.Boot();
		GameCommon common = GameCommon.Instance;
		SaveData data = DataManager.Instance.m_saveData;
		MenuManager.Instance.BlastQuickGame();
		EngineHost.RunFrame();
		Assert.Equal(m.Characters, m.Menu.m_oCurrentState);
		Assert.Equal(eGameMode.QuickMatch, common.m_iMode);
		Assert.Equal("titleYSettings", MenuManager.Instance.m_oSuperBlastLocalize.GetComponent<TMP_Text>().text);

		// Two pads join; the first browses the pages (two avatars a page), the second picks a generated avatar, leaves and comes back
		Joystick p1 = ReInput.controllers.ConnectJoystick(), p2 = ReInput.controllers.ConnectJoystick();
		Press(p1, A);
		Press(p2, A);
		Assert.False(m.Visuals.m_cpuMarkers[1].activeSelf);
		Assert.True(m.Visuals.m_cpuMarkers[2].activeSelf);
		Press(p1, RIGHT);
		Assert.Equal("Bea", common.GetAvatarName(0));
		Press(p1, RIGHT);
		Press(p1, LB);
		Assert.Equal("Alex", common.GetAvatarName(0));
		Press(p1, RB);
		Assert.Equal("Carlos", common.GetAvatarName(0));
		Assert.Equal("Carlos", data.m_avatarNames[0]);
		Press(p2, Y);
		Assert.Contains(common.GetAvatarName(1), NameGenerator.Instance.m_asMaleNames.Concat(NameGenerator.Instance.m_asFemaleNames));
		Assert.Equal(-1, common.GetPlayerAvatarIndex(1));
		Press(p2, B);
		Assert.False(RewiredManager.Instance.IsPlayerJoined(1));
		Assert.True(m.Visuals.m_cpuMarkers[1].activeSelf);
		Press(p2, A);
		Assert.True(RewiredManager.Instance.IsPlayerJoined(1));

		// Both ready; player 0 draws the CPUs from the whole catalogue, then picks for CPU 2 itself
		Press(p1, A);
		Press(p2, A);
		string[] catalogue = AvatarScenes.LoadAvatars("Game").Select(t => t.name).ToArray();
		HashSet<string> drawn = new HashSet<string>();	// the last avatar too
		for (int i = 0; i < 100; i++)
		{
			Press(p1, Y);
			drawn.Add(common.GetAvatarName(2));
			drawn.Add(common.GetAvatarName(3));
		}
		Assert.Equal(catalogue, drawn.OrderBy(s => s));
		Press(p1, X);
		for (int i = 0; i < catalogue.Length - 1; i++) Press(p1, LEFT);
		Assert.Equal("Alex", common.GetAvatarName(2));
		Press(p1, A);
		EngineHost.RunFrame();
		Assert.Equal(m.Teams, m.Menu.m_oCurrentState);

		// Teams: players 0 and 1 start on the left; player 1 crosses to the right and the CPUs fill the free seats
		Press(p2, RIGHT);
		Press(p2, RIGHT);
		Press(p1, A);
		Assert.Equal(m.Versus, m.Menu.m_oCurrentState);
		Assert.Equal(new[] { 0, 2, 1, 3 }, new[] { common.GetPlayer(0, 0), common.GetPlayer(0, 1), common.GetPlayer(1, 0), common.GetPlayer(1, 1) });
		Assert.Equal(m.Visuals.m_versusPos[2].position, m.Visuals.m_avatars[1].transform.position);

		Press(p1, A);
		Assert.Equal(m.Stage, m.Menu.m_oCurrentState);
		MenuManager.Instance.SetSets(1f);
		common.m_scenes = new[] { "beach" };
		MenuManager.Instance.SetRandomScene();
		Assert.Equal("beach", common.m_sSceneToLoad);
		MenuManager.Instance.LoadLevel();
		TestHost.Frames(3);

		// The match: joined players are humans, the others CPUs, each with the avatar picked
		Assert.Equal(m.Match.Flow.getState("normal"), m.Match.Flow.m_oCurrentState);
		PlayerEntity[] players = m.Match.Court.Players;
		Assert.Equal(new[] { "Carlos", "Alex", common.GetAvatarName(1), common.GetAvatarName(3) }, players.Select(p => p.PlayerName));
		Assert.Equal(new[] { eTeam.Players, eTeam.AIs, eTeam.Players, eTeam.AIs }, players.Select(p => p.m_iTeam));
		Assert.Equal(new[] { 0, 1 }, new[] { players[0].m_iPlayerIndex, players[2].m_iPlayerIndex });
		Assert.Equal("Alex CPU", ScoreReport.Instance.players[1].text);
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal(common.GetAvatar(common.GetPlayer(i / 2, i % 2)).values.First(v => v.name == "shirt").strValue, players[i].GetComponent<Avatar>().GetAsset("shirt"));
		}

		// The end-of-set screen's Continue plays the next set of the best of three on the same stage
		MatchManager match = m.Match.Court.Match;
		match.m_iLeftScore = common.Points - 1;
		match.endPoint(true, "", eMatchMessageType.Out);
		InGameUI.Instance.ContinuePressed();
		TestHost.Frames(3);
		Assert.Same(match, MatchManager.Instance);
		Assert.Equal(new[] { 0, 0, 1 }, new[] { match.m_iLeftScore, match.m_iRightScore, match.m_iLeftSets });
		Assert.Empty(EngineHost.Exceptions);

		// The save keeps the picks for the next start; a stage loaded with no pad in plays the demo
		TestHost.Frames(60);
		m = MenuScene.Boot();
		MenuManager.Instance.BlastQuickGame();
		EngineHost.RunFrame();
		Assert.Equal(new[] { "Carlos", "Alex" }, new[] { GameCommon.Instance.GetAvatarName(0), GameCommon.Instance.GetAvatarName(2) });
		MenuManager.Instance.SetScene("beach");
		MenuManager.Instance.LoadLevel();
		TestHost.Frames(3);
		Assert.Equal(m.Match.Flow.getState("demo"), m.Match.Flow.m_oCurrentState);
	}

	[Fact]
	public void UnpluggedPadLeavesItsSeat_Player0CancelGoesBack_TwoHumansOnOneSideGetTheCpusOpposite()
	{
		TestHost.Reset();
		MenuScene m = MenuScene.Boot();
		MenuManager.Instance.BlastQuickGame();
		EngineHost.RunFrame();
		Joystick p1 = ReInput.controllers.ConnectJoystick(), p2 = ReInput.controllers.ConnectJoystick(), p3 = ReInput.controllers.ConnectJoystick();
		Press(p1, A);
		Press(p2, A);
		Press(p3, A);
		ReInput.controllers.DisconnectJoystick(p3);
		EngineHost.RunFrame();
		Assert.False(RewiredManager.Instance.IsPlayerJoined(2));
		Assert.True(m.Visuals.m_cpuMarkers[2].activeSelf);
		Press(p1, B);
		Assert.Equal(m.Title, m.Menu.m_oCurrentState);
		Assert.False(m.Visuals.m_avatars[0].gameObject.activeSelf);

		MenuManager.Instance.BlastQuickGame();
		EngineHost.RunFrame();
		Press(p1, A);
		Press(p2, A);
		Press(p1, A);
		EngineHost.RunFrame();
		Press(p1, B);
		Assert.Equal(m.Characters, m.Menu.m_oCurrentState);
		Press(p1, A);
		Press(p2, A);
		Press(p1, A);
		EngineHost.RunFrame();
		foreach (Joystick p in new[] { p1, p1, p2, p2 }) Press(p, RIGHT);
		Press(p1, A);
		GameCommon common = GameCommon.Instance;
		Assert.Equal(new[] { 2, 3, 0, 1 }, new[] { common.GetPlayer(0, 0), common.GetPlayer(0, 1), common.GetPlayer(1, 0), common.GetPlayer(1, 1) });
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>Whether the slot's action is down while the pad holds the button.</summary>
	static bool Answers(Joystick pad, int button, int slot, string action)
	{
		pad.SetButtonValue(button, true);
		EngineHost.RunFrame();
		bool b = RewiredManager.Instance.GetActionDown(slot, action);
		pad.SetButtonValue(button, false);
		EngineHost.RunFrame();
		return b;
	}

	static bool Layout(Joystick pad, int hit, int pass, int alt, int jump)
	{
		return Answers(pad, hit, 0, "hit") && Answers(pad, pass, 0, "pass") && Answers(pad, alt, 0, "alt") && Answers(pad, jump, 0, "jump");
	}

	static void Remap(Joystick pad, params int[] buttons)
	{
		Press(pad, Y);
		foreach (int b in buttons) Press(pad, b);
	}

	static MenuScene Versus()
	{
		MenuScene m = MenuScene.Boot();
		JoinPad();
		GameCommon.Instance.SetTeams(new[,] { { 0, 1 }, { 2, 3 } });
		m.Menu.changeGlobalState(m.Versus);
		return m;
	}

	[Fact]
	public void VersusScreensRemapHitPassAltJump_KeptWhereTheModeKeepsIt_ResetRestoresTheDefaults()
	{
		TestHost.Reset();
		MenuScene m = Versus();
		Joystick pad = ReInput.controllers.Joysticks[0];
		Press(pad, Y);
		Assert.Equal("Hit", m.RemapTexts[0].text);
		Press(pad, A);
		Press(pad, A);		// taken in this pass already: pass is asked again
		Assert.Equal("Pass", m.RemapTexts[0].text);
		foreach (int b in new[] { X, RB, LB }) Press(pad, b);
		Assert.False(m.RemapScreens[0].activeSelf);
		Assert.True(m.Custom[0].activeSelf);
		SaveData data = DataManager.Instance.m_saveData;
		Assert.Equal(new[] { A, X, RB, LB }, new[] { data.m_remapHit[0], data.m_remapPass[0], data.m_remapAlt[0], data.m_remapjump[0] });
		Press(pad, START);	// leads on, and saves
		Assert.Equal(m.Stage, m.Menu.m_oCurrentState);
		Assert.True(Layout(pad, A, X, RB, LB));
		TestHost.Frames(60);

		// Next start: the quick match's remap comes back from the save; UIRandom resets it
		m = Versus();
		pad = ReInput.controllers.Joysticks[0];
		Assert.True(m.Custom[0].activeSelf);
		Press(pad, Y);
		Assert.False(m.Custom[0].activeSelf || DataManager.Instance.m_saveData.m_controllerRemapped[0]);
		Press(pad, START);
		Assert.True(Layout(pad, X, A, B, Y));

		// Story: the remap is the story slot's, and the quick match plays with the defaults
		StateMachine story;
		MachineState storyVersus;
		StoryUI ui = MenuScene.StoryVersus(out story, out storyVersus);
		story.changeGlobalState(storyVersus);
		Remap(pad, RB, LB, A, X);
		Press(pad, START);
		Assert.True(Layout(pad, RB, LB, A, X));
		SaveData.SavedSlot slot = DataManager.Instance.m_saveData.m_savedSlots[0];
		Assert.True(slot.m_controllerRemapped[0]);
		Assert.Equal(new[] { RB, LB, A, X }, new[] { slot.m_remapHit[0], slot.m_remapPass[0], slot.m_remapAlt[0], slot.m_remapjump[0] });
		m.Menu.changeGlobalState(m.Versus);
		Press(pad, START);
		Assert.True(Layout(pad, X, A, B, Y));
		Assert.False(m.Custom[0].activeSelf);
		story.changeGlobalState(storyVersus);
		Assert.True(ui.m_customControllers[0].activeSelf);
		Press(pad, START);
		Assert.True(Layout(pad, RB, LB, A, X));

		// Tournament: the remap is the participant's (participant 0 on seat 0), kept in GameCommon for the next match
		GameCommon common = GameCommon.Instance;
		common.SetTournamentTeamCount(0);
		common.SetTournamentPlayerCount(0);
		List<AvatarData> avatars = null;
		List<string> names = null;
		AvatarManager.Instance.GetAllAvatars(ref avatars, ref names);
		for (int i = 0; i < 8; i++)
		{
			common.SetTournamentAvatar(i, names[i % 4], avatars[i % 4]);
			common.SetTournamentTeamSlot(i, i);
		}
		common.SetTournamentTeamsInDraw(new[] { 0, 1, 2, 3 });
		common.SetGameMode(eGameMode.Tournament);
		MenuManager.Instance.SetScene("beach");
		MenuManager.Instance.LoadLevel();
		TestHost.Frames(3);
		Assert.Equal(m.Match.Flow.getState("tournamentVS"), m.Match.Flow.m_oCurrentState);
		Press(pad, A);		// joins
		Press(pad, A);		// takes the seat
		Remap(pad, LB, RB, X, A);
		Assert.True(common.m_tnmtRemapped[0]);
		Assert.Equal(new[] { LB, RB, X, A }, new[] { common.m_tnmtRemapHit[0], common.m_tnmtRemapPass[0], common.m_tnmtRemapAlt[0], common.m_tnmtRemapJump[0] });
		Press(pad, A);
		Assert.Equal(m.Match.Flow.getState("normal"), m.Match.Flow.m_oCurrentState);
		Assert.True(Layout(pad, LB, RB, X, A));
		m.Match.Flow.changeGlobalState("tournamentVS");
		Press(pad, A);
		Press(pad, A);
		Assert.True(m.Match.Tournament.m_customControllers[0].activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}
}
