// Match jobs on the court scene (CourtScene), part two: the set-up and the flow between points, sets and
// matches (J8), the AI (J12), the HUD and scoreboard (J13), drop-in (J14), super blast (J15), the tutorial (J18).
using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TestHost;

public class MatchFlowTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test and disposes it afterwards. Every test in this
	/// class therefore also fails if the engine host caught an exception during it.
	/// </summary>
	public void Dispose()
	{
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>The quick-match picks the menu leaves in GameCommon (teams 0,1 against 2,3, avatars "N0".."N3") and the players' avatars.</summary>
	static void Picks(CourtScene _c)
	{
		// Each row of the matrix is one side: players 0 and 1 on the left, 2 and 3 on the right.
		GameCommon.Instance.SetTeams(new int[,] { { 0, 1 }, { 2, 3 } });
		for (int i = 0; i < 4; i++)
		{
			GameCommon.Instance.SetAvatar(i, "N" + i, new AvatarData { values = new Avatar.ControlValue[0] });
			// Each player object gets its own Avatar with an empty control list.
			Avatar oAvatar = _c.Players[i].gameObject.AddComponent<Avatar>();
			oAvatar.controlList = new List<Avatar.CustomizationControl>();
			oAvatar.avatarType = Avatar.eAvatarType.CROWD;
		}
	}

	/// <summary>The match flow's first state: CheckJoinedPlayers sets who plays.</summary>
	static void CheckPlayers()
	{
		// The CheckJoinedPlayers component goes on the first state returned. The frame that
		// follows lets that state run.
		TestHost.Machine("Flow", null, "check")[0].gameObject.AddComponent<CheckJoinedPlayers>();
		EngineHost.RunFrame();
	}

	static bool[] Machines(CourtScene _c)
	{
		// The flags are in the order Game, EndPoint, EndSet, which the assertions read as triples.
		return new[] { _c.Game.enabled, _c.EndPoint.enabled, _c.EndSet.enabled };
	}

	static float Smart(PlayerEntity _oPlayer)
	{
		// The smart-target probability is the stat the tests read to tell which difficulty a
		// player was given.
		return _oPlayer.m_oStats.m_fSmartTargetProbability.getValue();
	}

	static bool Trying(PlayerEntity _oPlayer)
	{
		PlayerActions a = _oPlayer.m_oActions;
		// True when any of the pass, hit or alt attempts is active, that is, while the player is
		// going for the ball.
		return a.m_oTryPass.isActive() || a.m_oTryHit.isActive() || a.m_oTryAlt.isActive();
	}

	//-----------------------------------------------------------
	// J8

	[Fact]
	public void MatchSetUpThenPointsSetsAndMatchesHandOverThroughTheFlowMachinesUntilTheMainMenu()
	{
		TestHost.Reset();
		BootScene.Start();
		CourtScene c = CourtScene.Register();
		// With 3 sets and 11 points, two won sets end the match, as the second set below shows.
		GameCommon.Instance.Sets = 3;
		GameCommon.Instance.Points = 11;
		LoadingManager.Instance.LoadLevel("match");
		TestHost.Frames(3);
		MatchManager m = c.Match;
		Assert.Equal(new[] { c.Players[0], c.Players[1] }, m.m_aoTeamLeft);	// InitializeMatch, then ResetNewPoint
		Assert.Equal(new[] { c.Players[2], c.Players[3] }, m.m_aoTeamRight);
		Assert.Same(c.Net, m.m_oNet);
		Assert.Same(c.Ball, GameBox.m_oBall);
		Assert.Same(c.CurrentTarget, GameBox.m_oCurrentTarget);
		Assert.Equal(0.4f, Smart(c.Players[0]), 3);	// Medium tier (difficulty 40)
		// The first server is the right team's second player, standing at x = 9.8.
		Assert.Same(m.m_aoTeamRight[1], c.Server);
		Assert.Equal(new Vector3(9.8f, 0f, 0f), c.Server.transform.position);

		// The first argument gives the point to the left side: after it, the serve passes to the
		// left team's second player.
		m.endPoint(true, "", eMatchMessageType.Out);		// a point: "EndPoint" pauses, then hands the next serve to "Game"
		Assert.Equal(new[] { false, true, false }, Machines(c));
		// The pause lasts POINT_PAUSE seconds at 60 frames a second, plus two frames of slack.
		TestHost.Frames((int)(CourtScene.POINT_PAUSE * 60f) + 2);
		Assert.Equal(new[] { true, false, false }, Machines(c));
		Assert.Same(m.m_aoTeamLeft[1], c.Server);
		Assert.True(c.Server.m_oStateTakeout.isActive());
		Assert.Equal(new Vector3(-9.8f, 0f, 0f), c.Server.transform.position);
		Assert.Equal(new Vector3(-4f, 0f, 2f), m.m_aoTeamLeft[0].transform.position);
		Assert.Equal(new Vector3(5f, 0f, -2f), m.m_aoTeamRight[0].transform.position);
		Assert.Equal(new Vector3(5f, 0f, 2f), m.m_aoTeamRight[1].transform.position);
		Assert.True(m.m_aoTeamRight[0].m_oStatePlaying.isActive());

		// At 10 of 11 points, one more left point reaches 11 and ends the set.
		m.m_iLeftScore = 10;								// a set: "EndSet" waits for the end-of-set screen's button
		m.endPoint(true, "", eMatchMessageType.Out);
		Assert.Equal(new[] { false, false, true }, Machines(c));
		Assert.False(m.isEndMatch());
		// ContinuePressed returns to Game at once. It clears both scores and credits the set to
		// the left.
		InGameUI.Instance.ContinuePressed();
		Assert.Equal(new[] { true, false, false }, Machines(c));
		Assert.Equal(new[] { 0, 0, 1 }, new[] { m.m_iLeftScore, m.m_iRightScore, m.m_iLeftSets });

		// A second won set ends the match.
		m.m_iLeftScore = 10;								// the match, and a rematch from nothing
		m.endPoint(true, "", eMatchMessageType.Out);
		Assert.True(m.isEndMatch());
		Assert.Equal(2, m.m_iLeftSets);
		Assert.Equal(ePlayerMood.Win, c.Players[0].m_iMood);
		Assert.Equal(ePlayerMood.Lost, c.Players[2].m_iMood);
		Assert.True(c.Players[2].getState("endMatch").isActive());
		// Ending the match records one match played in the save data.
		Assert.Equal(1, DataManager.Instance.m_saveData.m_matchesPlayed);
		// A rematch zeroes all four counters, and the scoreboard shows "-" in the first set's
		// cell.
		InGameUI.Instance.RematchPressed();
		Assert.Equal(new[] { true, false, false }, Machines(c));
		Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { m.m_iLeftScore, m.m_iRightScore, m.m_iLeftSets, m.m_iRightSets });
		Assert.Equal("-", ScoreReport.Instance.scoresTeam1[0].text);

		// All AIs play a long set, an alt shot wherever they may: after a lob (its force pulls the ball down) the next serve is hit from the hand
		GameCommon.Instance.Points = 21;
		foreach (PlayerEntity p in c.Players) p.m_oStats.m_fAIShotAlt.setValue(1f);
		MatchTests.FramesUntil(() => c.Ball.m_vForce.y < 0f, 60 * 300);
		MatchTests.FramesUntil(() => m.m_bEndPoint.getValue(), 60 * 60);
		MatchTests.FramesUntil(() => c.Server.getState("serveHit").isActive(), 60 * 10);
		Assert.True(c.Server.getState("serveHit").isActive());
		// One frame after the hit-from-the-hand serve, the ball must be between 2 and 5 high. It
		// must also be aimed at the side of x = 0 opposite the server.
		TestHost.Frames(1);
		Assert.InRange(c.Ball.transform.position.y, 2f, 5f);
		Assert.True(m.m_oLastBallTarget.m_vGroundHitPosition.x * c.Server.transform.position.x < 0f);	// over to the other side

		// Back to the menu, the top tier chosen there, the stage built anew: the AI's serves clear the net and the receivers play them first
		InGameUI.Instance.LoadMainMenu();
		TestHost.Frames(3);
		Assert.Equal(Scenes.MAINMENU, SceneManager.GetActiveScene().name);
		MenuManager.Instance.SetAITier((float)eAITier.UltraHard);
		// The scene is registered again before the load, so c refers to the newly built stage.
		c = CourtScene.Register();
		LoadingManager.Instance.LoadLevel("match");
		TestHost.Frames(3);
		for (int i = 0; i < 3; i++)
		{
			PlayerEntity oServer = c.Server;
			// Each round waits for the server to touch the ball. It then waits for the next touch
			// or the end of the point, and that touch must come from a player in the other zone.
			MatchTests.FramesUntil(() => c.Match.m_oLastPlayer == oServer, 60 * 10);
			MatchTests.FramesUntil(() => c.Match.m_oLastPlayer != oServer || c.Match.m_bEndPoint.getValue(), 60 * 10);
			Assert.NotEqual(oServer.m_iZone, c.Match.m_oLastPlayer.m_iZone);
			// The point winners alternate (left on even rounds) so the serve changes hands between
			// rounds.
			c.Match.endPoint(i % 2 == 0, "", eMatchMessageType.Out);
			TestHost.Frames((int)(CourtScene.POINT_PAUSE * 60f) + 2);
		}

		// A rematch at the end of that match (the first stage's handlers went with it)
		c.Match.m_iLeftSets = 1;
		c.Match.m_iLeftScore = GameCommon.Instance.Points - 1;
		c.Match.endPoint(true, "", eMatchMessageType.Out);
		Assert.True(c.Match.isEndMatch());
		InGameUI.Instance.RematchPressed();
		Assert.Equal(new[] { true, false, false }, Machines(c));
		Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { c.Match.m_iLeftScore, c.Match.m_iRightScore, c.Match.m_iLeftSets, c.Match.m_iRightSets });
	}

	//-----------------------------------------------------------
	// J12

	[Fact]
	public void AITierManagerBlendsTheTiersAndAHumansPartnerGetsThePartnerDifficulty()
	{
		// The difficulty and the picks are set inside the load callback, before the scene starts.
		CourtScene c = CourtScene.Load(s => { GameCommon.Instance.SetDifficulty(45f); Picks(s); });
		TestHost.JoinPad();
		// The partner curve maps 0..100 linearly onto 0..50. A human at 45 therefore gets a
		// partner at 45 × 50 / 100 = 22.5, read as 0.225.
		AITierManager.Instance.m_oPlayerPartnersDifficulty = AnimationCurve.Linear(0f, 0f, 100f, 50f);
		CheckPlayers();
		// The joined pad made player 0 human, with index 0.
		Assert.Equal(0, c.Players[0].m_iPlayerIndex);
		Assert.Equal(0.45f, Smart(c.Players[2]), 3);		// tiers 4 and 5, half and half
		Vector2 vReaction = c.Players[3].m_oStats.m_fAIReactionTime.getValue();
		Assert.Equal(0.32f, vReaction.x, 3);
		Assert.Equal(0.42f, vReaction.y, 3);
		Assert.Equal(0.225f, Smart(c.Players[1]), 3);		// the partner plays at 22.5
		// Applying 100 directly bypasses the curve.
		AITierManager.Instance.applyAIDifficulty(c.Players[2], 100f);
		Assert.Equal(1f, Smart(c.Players[2]), 3);		// the maximum plays the top tier
	}

	[Fact]
	public void TheFastestReceiverRunsToTheBallAndPlaysItWhileItsPartnerTakesItsFormationSpot()
	{
		CourtScene c = MatchTests.Rally(Vector3.zero, s => MatchTests.Still(s.Players[2], s.Players[3]));
		MatchManager m = c.Match;
		// The ball is sent to the left side, where player 0 is expected to become the active
		// player.
		MatchTests.Hit(c.Players[2], new Vector3(-3f, 0f, 2.5f));
		Assert.Same(c.Players[0], m.m_oActivePlayer);
		MatchTests.FramesUntil(() => m.m_oLastPlayer != c.Players[2]);
		Assert.Same(c.Players[0], m.m_oLastPlayer);
		// One hit is left on the zone after player 0's touch.
		Assert.Equal(1, m.m_iZoneHitsLeft);
		// Player 1 must end up within 1.6 of its formation spot at (-4, 0, -2).
		Assert.InRange(c.Players[1].transform.position.distanceXZ(new Vector3(-4f, 0f, -2f)), 0f, 1.6f);
	}

	[Fact]
	public void ABallThatMayHitTheNetSendsTheQuickestPlayerOfEachTeamToTheNet()
	{
		CourtScene c = MatchTests.Rally(Vector3.zero);
		// Player 0 is moved close to the net before the ball comes back.
		c.Players[0].transform.position = new Vector3(-1f, 0f, 0f);
		MatchTests.Hit(c.Players[2], new Vector3(-3f, 0f, 0f));
		MatchTests.Hit(c.Players[0], new Vector3(3f, 0f, 0f), 1f);	// it crosses just over the net's top
		Assert.Equal(eActiveZone.MaybeNet, c.Match.m_iPredictedZone);
		Assert.True(c.Match.m_oWaitingHitNet.enabled);
		// The waiting state names player 1 as the left side's runner and player 2 as the right
		// side's.
		Assert.Same(c.Players[1], c.Match.m_oWaitingHitNet.m_oLeft);
		Assert.Same(c.Players[2], c.Match.m_oWaitingHitNet.m_oRight);
		// Player 2's AI timed transition is pointed at its move action.
		Assert.Same(c.Players[2].m_oActions.m_oMove, c.Players[2].m_oAIMoveTimedTransition.m_oTargetState);
	}

	[Theory]
	[InlineData(2f, 7.5f)]		// opponents at the net: deep to the side
	[InlineData(7f, 1.5f)]		// opponents at the back: short
	public void AnAISmartShotAimsWhereTheOpponentsAreSlowest(float _fOpponentsX, float _fTargetX)
	{
		CourtScene c = MatchTests.Rally(new Vector3(-5f, 2f, 2f));
		// A smart-target probability of 1 makes the shot always a smart one.
		c.Players[0].m_oStats.m_fSmartTargetProbability.setValue(1f);
		c.Players[2].transform.position = new Vector3(_fOpponentsX, 0f, -2f);
		c.Players[3].transform.position = new Vector3(_fOpponentsX, 0f, 2f);
		CourtScene.Act(c.Players[0], "hit");
		// Opponents at x = 2 draw a target at 7.5, and opponents at x = 7 draw one at 1.5.
		Assert.Equal(new Vector3(_fTargetX, 0f, 0f), c.Players[0].m_oBallTarget.transform.position);
	}

	[Fact]
	public void RecheckActiveHandsTheBallToTheAIPartnerWhenTheHumanFallsBehind()
	{
		CourtScene c = MatchTests.Rally(Vector3.zero, s => { MatchTests.Human(s.Players[0], 0); MatchTests.Still(s.Players[2], s.Players[3]); });
		TestHost.JoinPad();
		MatchTests.Hit(c.Players[2], new Vector3(-3f, 0f, 2f));
		Assert.Same(c.Players[0], c.Match.m_oActivePlayer);
		// Teleporting the human far from the ball must make the manager re-check within 90 frames
		// and hand the ball to player 1.
		c.Players[0].transform.position = new Vector3(-7f, 0f, -3.5f);	// the human runs away
		MatchTests.FramesUntil(() => c.Match.m_oActivePlayer != c.Players[0], 90);
		Assert.Same(c.Players[1], c.Match.m_oActivePlayer);
		MatchTests.FramesUntil(() => Trying(c.Players[1]));
		// The AI partner must start its attempt within 0.2 of the dive hit position.
		Assert.InRange(c.Players[1].transform.position.distanceXZ(c.Match.m_oLastBallTarget.m_vDiveHitPosition), 0f, 0.2f);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AOnePlayerTeamHandsTheControlToThePartnerOnTheSecondTouch(bool _bControlledBy1)
	{
		CourtScene c = MatchTests.Rally(Vector3.zero, s =>
		{
			// This flag decides which player the pad's index moves to when the partner takes the
			// second touch.
			GameCommon.Instance.m_bLeftControlledBy1 = _bControlledBy1;
			MatchTests.Human(s.Players[0], 0);
			MatchTests.Still(s.Players[2], s.Players[3]);
		});
		TestHost.JoinPad();
		MatchTests.Hit(c.Players[2], new Vector3(-4f, 0f, 2f));
		MatchTests.Hit(c.Players[0], new Vector3(-2f, 0f, -1f));		// the human's pass goes to the AI partner
		Assert.Same(c.Players[1], c.Match.m_oActivePlayer);
		// With the flag set, player 1 takes index 0 and player 0 drops to -1. Without it, player 0
		// keeps index 0 and player 1 stays an AI.
		Assert.Equal(_bControlledBy1 ? new[] { -1, 0 } : new[] { 0, -1 }, new[] { c.Players[0].m_iPlayerIndex, c.Players[1].m_iPlayerIndex });
		Assert.Equal(_bControlledBy1 ? eTeam.Players : eTeam.AIs, c.Players[1].m_iTeam);
		Assert.Equal(!_bControlledBy1, c.Players[1].m_oActions.m_oWaitReaction.isActive());	// an AI partner goes for it itself
	}

	//-----------------------------------------------------------
	// J13

	[Fact]
	public void InGameUIQueuesTheMessagesAndScoreReportKeepsTheSetsTotalsAndStreaks()
	{
		CourtScene c = CourtScene.Load(s => { GameCommon.Instance.Sets = 3; GameCommon.Instance.Points = 11; GameCommon.Instance.SetGameModeQuickMatch(); });
		MatchManager m = c.Match;
		InGameUI ui = InGameUI.Instance;
		ScoreReport r = ScoreReport.Instance;
		// The helper looks a message up by its type. Array.Find returns null when no message has
		// that type.
		Func<eMatchMessageType, InGameUI.InGameMessage> message = t => Array.Find(ui.m_inGameMessages, x => x.m_messageType == t);

		// Left already has one of the two sets it needs. The point takes its score from 9 to 10,
		// which is match point.
		m.m_iLeftSets = 1;
		m.m_iLeftScore = 9;
		m.endPoint(true, "Out!", eMatchMessageType.Out);	// the referee's call, and behind it the match point
		Assert.True(message(eMatchMessageType.Out).m_gameObject.activeSelf);
		Assert.Equal("Out!", message(eMatchMessageType.Out).m_text.text);
		Assert.False(message(eMatchMessageType.ImportantPoint).m_gameObject.activeSelf);
		Assert.True(ui.m_keptMessage.m_gameObject.activeSelf);
		// After 65 frames the queued match-point message is showing.
		TestHost.Frames(65);
		Assert.True(message(eMatchMessageType.ImportantPoint).m_gameObject.activeSelf);
		Assert.Equal("gameplay/pointMatch", message(eMatchMessageType.ImportantPoint).m_text.text);

		// From 10-0, the next left point gives 11-0, which wins the second set and the match.
		c.NextPoint();
		m.endPoint(true, "", eMatchMessageType.Out);		// 11-0: set and match
		Assert.Equal(new[] { "11", "2", "0", "1", "(1)", "(0)" }, new[] { r.scoresTeam1[1].text, r.totals[0].text, r.totals[1].text,
			r.m_matches[0].text, r.m_streaks[0].text, r.m_streaks[1].text });
		// The second set's cell reads 11 in the win colour. GetScores holds the same value at set
		// 1, team 0.
		Assert.Equal(r.m_colorWin, r.scoresTeam1[1].color);
		Assert.Equal(11, r.GetScores()[1, 0]);

		// Each screen shows the score screen along with its own menu. Showing the end-set screen
		// leaves the pause and end-game menus hidden.
		ui.ShowPause();
		Assert.True(ui.m_pauseMenu.activeSelf && r.scoreScreen.activeSelf);
		ui.HidePause();
		ui.ShowEndGame();
		Assert.True(ui.m_endGameMenu.activeSelf && r.scoreScreen.activeSelf && ui.m_background.activeSelf);
		ui.HideEndGame();
		ui.ShowEndSet();
		Assert.True(ui.m_endSetScreen.activeSelf && r.scoreScreen.activeSelf);
		Assert.False(ui.m_pauseMenu.activeSelf || ui.m_endGameMenu.activeSelf);
	}

	[Fact]
	public void TitleChartShowsTheHintsItIsGivenAndHidesTheOthers()
	{
		TestHost.Reset();
		// The translation lets the term "menus/accept" resolve to "Accept".
		I2.Loc.LocalizationManager.AddTranslation(I2.Loc.LocalizationManager.CurrentLanguage, "menus/accept", "Accept");
		TitleChart oChart = TestHost.Inactive("titleChart").AddComponent<TitleChart>();
		// Each label is a child object with TextMeshPro text and a BasicLocalize whose term is the
		// object's name.
		Func<string, BasicLocalize> label = n =>
		{
			GameObject go = TestHost.Child(oChart.transform, n);
			go.AddComponent<TextMeshProUGUI>();
			BasicLocalize l = go.AddComponent<BasicLocalize>();
			l.m_sTerm = n;
			return l;
		};
		foreach (string sHint in new[] { "cancel", "accept", "top", "left", "stick" })
		{
			// The chart's icon and text fields are set by name, for example m_acceptIcon and
			// m_acceptText.
			TestHost.Set(oChart, "m_" + sHint + "Icon", TestHost.Child(oChart.transform, sHint + "Icon"));
			TestHost.Set(oChart, "m_" + sHint + "Text", label(sHint + "Text"));
		}
		BasicLocalize oAccept = label("screenAccept");		// a screen's hint
		oAccept.m_sCategory = "menus";
		oAccept.m_sTerm = "accept";
		oChart.gameObject.SetActive(true);
		// Setting accept from the screen's hint makes the chart's accept text show the translated
		// term. Passing null for cancel hides both its icon and its text.
		oChart.SetAccept(oAccept);
		oChart.SetCancel(null);
		Assert.True(oChart.transform.Find("acceptIcon").gameObject.activeSelf);
		Assert.Equal("Accept", oChart.transform.Find("acceptText").GetComponent<TMP_Text>().text);
		Assert.False(oChart.transform.Find("cancelIcon").gameObject.activeSelf);
		Assert.False(oChart.transform.Find("cancelText").gameObject.activeSelf);
	}

	//-----------------------------------------------------------
	// J14

	[Fact]
	public void ANewPadPicksAnAIPlayerWithLeftAndRightAndTakesItOver()
	{
		CourtScene c = CourtScene.Load(Picks);
		// The first pad takes player 0. The partner curve is set only after CheckPlayers, so it
		// matters only for the drop-in below.
		TestHost.JoinPad();
		CheckPlayers();
		AITierManager.Instance.m_oPlayerPartnersDifficulty = AnimationCurve.Linear(0f, 0f, 100f, 50f);
		// The scene's drop-in machine: a pad that joins during the match goes to its NewPlayerJoins state
		StateMachine oDropIn = new GameObject("DropIn").AddComponent<StateMachine>();
		MachineState oPlaying = TestHost.Add<MachineState>(oDropIn.transform, "playing");
		NewPlayerJoins oJoins = TestHost.Add<NewPlayerJoins>(oDropIn.transform, "join", typeof(MachineState));
		oJoins.m_oNextState = oPlaying;
		oJoins.m_oSelector = new GameObject("selector").transform;
		// A second pad joins, and the machine is sent straight to the join state.
		Joystick oPad = TestHost.JoinPad();
		oDropIn.changeGlobalState("join");
		// The selector starts on player 1, the first AI from the left.
		Assert.Equal(c.Players[1].transform.position, oJoins.m_oSelector.position);	// the AIs from the left of the screen
		// Two presses to the right move the selector through player 2 to player 3. Left then
		// returns it to player 2, and A confirms.
		Press(oPad, RIGHT);
		Press(oPad, RIGHT);
		Assert.Equal(c.Players[3].transform.position, oJoins.m_oSelector.position);
		Press(oPad, LEFT);
		Press(oPad, A);
		Assert.Equal(new[] { eTeam.Players, eTeam.AIs }, new[] { c.Players[2].m_iTeam, c.Players[3].m_iTeam });
		Assert.Equal(1, c.Players[2].m_iPlayerIndex);
		// 0.2 is what the curve gives for a difficulty of 40: 40 × 50 / 100 = 20.
		Assert.Equal(0.2f, Smart(c.Players[3]), 3);			// the partner of a human now
		Assert.Equal("N2", ScoreReport.Instance.players[2].text);
		// The scoreboard adds " CPU" to the name of an AI.
		Assert.Equal("N3 CPU", ScoreReport.Instance.players[3].text);
		Assert.True(oPlaying.isActive());
	}

	//-----------------------------------------------------------
	// J15

	[Theory]
	[InlineData(eSuperBlastElement.Chicken, AchievementType.CHICKEN_BALL)]
	[InlineData(eSuperBlastElement.Bomb, AchievementType.BOMBASTIC)]
	[InlineData(eSuperBlastElement.IcyFloor, AchievementType.COOL_AND_COOL)]
	[InlineData(eSuperBlastElement.Exhaustion, AchievementType.BAD_SHAPE)]
	[InlineData(eSuperBlastElement.Max2Touches, AchievementType.STRICT_REFEREE)]
	public void EachBlastElementWorksThroughTheRulesThatReadItAndEarnsItsAchievement(eSuperBlastElement _eElement, AchievementType _eAchievement)
	{
		// The match is Super Blast with only the element under test, one set of 11, and opponents
		// that stay still.
		CourtScene c = MatchTests.Rally(Vector3.zero, s =>
		{
			GameCommon.Instance.SetGameModeSuperBlast();
			GameCommon.Instance.m_aiSuperBlastElements.Add(_eElement);
			GameCommon.Instance.Sets = 1;
			GameCommon.Instance.Points = 11;
			MatchTests.Still(s.Players[2], s.Players[3]);
		});
		MatchManager m = c.Match;
		PlayerEntity[] p = c.Players;
		// The element component is looked up by the enum's value.
		SuperBlastElement oElement = SuperBlastManager.Instance.m_aoElements[(int)_eElement];
		switch (_eElement)
		{
			case eSuperBlastElement.Chicken:		// a while after a hit the ball jumps: it lands farther, and no touch counts
				((SuperBlastChicken)oElement).m_fJumpProbability = 1f;
				MatchTests.Hit(p[0], new Vector3(4f, 0f, 0f));
				float fLanding = m.m_oLastBallTarget.m_vGroundHitPosition.x;
				TestHost.Frames(60);
				Assert.InRange(m.m_oLastBallTarget.m_vGroundHitPosition.x, fLanding + 0.5f, 20f);
				Assert.Equal(1, m.m_iZoneHitsLeft);
				MatchTests.FramesUntil(() => m.m_bEndPoint.getValue());
				Assert.Equal(1, m.m_iLeftScore);
				break;
			case eSuperBlastElement.Bomb:			// a point won while the bomb is about to explode is worth three
				((SuperBlastBomb)oElement).m_oBombBallUpdate.m_vFuseTime = new Vector2(3.5f, 3.5f);
				SuperBlastManager.Instance.resetPoint();
				MatchTests.Hit(p[0], new Vector3(5f, 0f, 0f));
				MatchTests.FramesUntil(() => m.m_bEndPoint.getValue());
				Assert.Equal(3, m.m_iLeftScore);
				break;
			case eSuperBlastElement.IcyFloor:		// an AI on the icy floor slides on past the ball
				Vector3 vStart = p[0].transform.position;
				MatchTests.Hit(p[2], new Vector3(-3f, 0f, 2.5f));
				// The player must travel 1 to 2 beyond the distance to the ball's dive position by
				// the time it tries to play it.
				float fToBall = vStart.distanceXZ(m.m_oLastBallTarget.m_vDiveHitPosition);
				MatchTests.FramesUntil(() => Trying(p[0]));
				Assert.InRange(vStart.distanceXZ(p[0].transform.position), fToBall + 1f, fToBall + 2f);
				break;
			case eSuperBlastElement.Exhaustion:		// each hit slows the hitter down until the next point
				float fSpeed = p[0].m_oStats.m_fMoveSpeed;
				MatchTests.Hit(p[0], new Vector3(-3f, 0f, 0f));
				MatchTests.Hit(p[1], new Vector3(-3f, 0f, 0f));
				MatchTests.Hit(p[0], new Vector3(4f, 0f, 0f));
				// Two hits by player 0 leave it at 0.8 of its starting speed. The next point
				// restores the full speed.
				Assert.Equal(0.8f * fSpeed, p[0].m_oStats.m_fMoveSpeed, 3);
				m.endPoint(true, "", eMatchMessageType.Out);
				c.NextPoint();
				Assert.Equal(fSpeed, p[0].m_oStats.m_fMoveSpeed);
				break;
			case eSuperBlastElement.Max2Touches:	// a third touch on a side is a fault
				// Player 3 sends the ball over. Player 0, player 1 and player 0 again then make
				// three touches on the left, so the right side scores.
				MatchTests.Hit(p[3], new Vector3(-4f, 0f, 0f));
				MatchTests.Hit(p[0], new Vector3(-3f, 0f, 0f));
				MatchTests.Hit(p[1], new Vector3(-3f, 0f, 0f));
				MatchTests.Hit(p[0], new Vector3(-3f, 0f, 0f));
				Assert.Equal(1, m.m_iRightScore);
				// The fault's text is shown through the message of type FourHits.
				Assert.Equal("gameplay/fault3Hits", Array.Find(InGameUI.Instance.m_inGameMessages, x => x.m_messageType == eMatchMessageType.FourHits).m_text.text);
				break;
		}

		// The achievement list is replaced by a single entry with id 7 of the element's type.
		// Winning the match must then record id 7 and count one blast match.
		AchievementsManager.Instance.m_achievements = new[] { new Achievement { m_id = 7, m_achievementType = _eAchievement } };
		c.NextPoint();
		// At 10-0, one more left point ends the one-set match.
		m.m_iLeftScore = 10;
		m.m_iRightScore = 0;
		m.endPoint(true, "", eMatchMessageType.Out);
		Assert.True(m.isEndMatch());
		Assert.Contains(7, DataManager.Instance.m_saveData.m_achievementsCompleted);
		Assert.Equal(1, DataManager.Instance.m_saveData.m_blastMatches);
	}

	[Fact]
	public void TheBlastMenusButtonsChooseTheElementsTheMatchHasOn()
	{
		TestHost.Reset();
		MenuScene m = MenuScene.Boot();
		GameCommon.Instance.SetGameModeSuperBlast();
		m.Menu.changeGlobalState(m.Blast);
		EngineHost.RunFrame();
		Button[] buttons = m.Blast.GetComponentsInChildren<Button>();
		// Bomb is clicked twice, so it ends unselected. Only the icy floor carries into the loaded
		// match, both as a flag and as the only enabled element.
		buttons[(int)eSuperBlastElement.Bomb].onClick.Invoke();
		buttons[(int)eSuperBlastElement.IcyFloor].onClick.Invoke();
		buttons[(int)eSuperBlastElement.Bomb].onClick.Invoke();	// taken back
		MenuManager.Instance.BlastQuickGame();
		MenuManager.Instance.SetScene("beach");
		MenuManager.Instance.LoadLevel();
		TestHost.Frames(3);
		Assert.Equal(new[] { false, false, true, false, false }, SuperBlastManager.Instance.m_abFlags);
		Assert.Equal(new[] { false, false, true, false, false }, SuperBlastManager.Instance.m_aoElements.Select(e => e.enabled));
		Assert.Empty(EngineHost.Exceptions);
	}

	//-----------------------------------------------------------
	// J18

	[Fact]
	public void TheTutorialWaitsForAPadPlacesPlayerAndBallAndEndsTheAimOnceTheStickHeldItsOctant()
	{
		StateMachine oTutorial = null;
		Transform oTarget = null;
		CourtScene c = CourtScene.Load(s =>
		{
			s.Game.enabled = false;							// no points here: the tutorial's machine gives the lessons
			MachineState oBallMove = s.Ball.getState("move");
			// DestroyImmediate removes the net collision at once, before the tutorial's version is
			// added to the same state.
			UnityEngine.Object.DestroyImmediate(oBallMove.GetComponent<BallVsNetCollision>());
			oBallMove.gameObject.AddComponent<TutorialBallVSNetCollision>();
			PlayerEntity p = s.Players[0];
			oTutorial = new GameObject("TutorialManager").AddComponent<TutorialManager>();
			MachineState oJoin = TestHost.Add<MachineState>(oTutorial.transform, "join");
			MachineState oServe = TestHost.Add<MachineState>(oTutorial.transform, "serve");
			MachineState oAim = TestHost.Add<MachineState>(oTutorial.transform, "aim");
			MachineState oDone = TestHost.Add<MachineState>(oTutorial.transform, "done");
			// The join state waits for the player's pad, then its transition moves on to serve.
			oJoin.gameObject.AddComponent<TutorialPlayerJoin>().m_oPlayer = p;
			oJoin.gameObject.AddComponent<StateTransition>().m_oTargetState = oServe;
			oServe.gameObject.AddComponent<InitializeTutorial>();
			TutorialSetPlayerState oState = oServe.gameObject.AddComponent<TutorialSetPlayerState>();
			oState.m_oPlayer = p;
			oState.m_sState = "playing";
			// This is asserted below: player 0 is put on the players' team with index 0 and in its
			// playing state.
			oState.m_bPlayerOrAI = true;
			TutorialSetPlayerHere oHere = oServe.gameObject.AddComponent<TutorialSetPlayerHere>();
			oHere.m_oPlayer = p;
			oHere.m_iTeam = eActiveZone.Left;
			oHere.m_oPosition = new FENVERIXTransform { m_oT = TestHost.Child(oServe.transform, "spot").transform };
			oHere.m_oPosition.m_oT.position = new Vector3(-2f, 0f, 1f);
			TutorialSetBallState oBall = oServe.gameObject.AddComponent<TutorialSetBallState>();
			oBall.m_bMove = true;
			// The ball starts at (-2, 1.5, 1) moving toward the net at +x.
			oBall.m_vVelocity = new Vector3(6f, 1f, 0f);
			oBall.m_oPosition = TestHost.Child(oServe.transform, "ballSpot").transform;
			oBall.m_oPosition.position = new Vector3(-2f, 1.5f, 1f);
			// The serve lesson lasts 1 s before the aim lesson.
			TransitionTimed oTimed = oServe.gameObject.AddComponent<TransitionTimed>();
			oTimed.m_fTime = 1f;
			oTimed.m_oTargetState = oAim;
			TutorialUpdateTargetZone oZone = oAim.gameObject.AddComponent<TutorialUpdateTargetZone>();
			oZone.m_oPlayer = p;
			oZone.m_oTarget = new GameObject("target");
			// The stick has to stay in the right octant for 0.5 s before the aim lesson ends.
			oZone.m_iTargetOctant = eZoneOctant.Right;
			oZone.m_fTime = 0.5f;
			oTarget = oZone.m_oTarget.transform;
			oAim.gameObject.AddComponent<StateTransition>().m_oTargetState = oDone;
		});
		// Ten frames without a pad leave the tutorial waiting in join.
		TestHost.Frames(10);
		Assert.True(oTutorial.getState("join").isActive());
		Joystick oPad = TestHost.JoinPad();
		EngineHost.RunFrame();
		Assert.True(oTutorial.getState("serve").isActive());
		PlayerEntity p0 = c.Players[0];
		Assert.Equal(new Vector3(-2f, 0f, 1f), p0.transform.position);
		Assert.True(p0.m_iTeam == eTeam.Players && p0.m_iPlayerIndex == 0 && p0.m_oStatePlaying.isActive());
		Assert.True(c.Ball.getState("move").isActive());
		// The net sends the ball back: its x velocity turns negative, and it stays between -0.6
		// and 0.
		MatchTests.FramesUntil(() => c.Ball.m_vVelocity.x < 0f, 60);	// it bounces back off the net
		Assert.InRange(c.Ball.transform.position.x, -0.6f, 0f);

		// Axis 0 at 1 holds the stick fully to the right.
		oPad.SetAxisValue(0, 1f);
		MatchTests.FramesUntil(() => oTutorial.getState("aim").isActive(), 90);
		// 25 frames is about 0.42 s at 60 frames a second, short of the 0.5 s hold, so aim is
		// still active. Ten more frames pass 0.5 s.
		TestHost.Frames(25);
		Assert.True(oTutorial.getState("aim").isActive());
		// While the stick is held in the right octant, the target is placed at (7.5, 0, 0).
		Assert.Equal(new Vector3(7.5f, 0f, 0f), oTarget.position);
		TestHost.Frames(10);
		Assert.True(oTutorial.getState("done").isActive());
	}
}
