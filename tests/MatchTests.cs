// Match jobs on the court scene (CourtScene): serve, aim, hits and block (J9),
// touch rules and scoring (J10), ball flight (J11).
using System;
using Rewired;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the court scene frame by frame to check serving, aiming, hits and blocks, touch faults,
/// scoring, serve rotation, set victory rules, ball flight, bounces and the ball's shadow. Most
/// tests build the scene through Rally, which skips the serve and places the ball, then move
/// players and the ball and trigger a player state through CourtScene.Act or the Hit helper. Time
/// advances through EngineHost.RunFrame, either for a fixed count or through FramesUntil a
/// condition holds. Results are read back from the match manager, the ball and each player's ball
/// target. Players that must not react are made humans on pad index 3 by Still.
/// </summary>
public class MatchTests : IDisposable
{
	/// <summary>
	/// xUnit builds a fresh instance per test and disposes it afterwards, so an exception recorded
	/// inside any frame fails the test here even when all its asserts passed.
	/// </summary>
	public void Dispose()
	{
		Assert.Empty(EngineHost.Exceptions);	// nothing thrown inside the frames
	}

	// The player's HitBall as its "hit" state plays it, aimed at _vTarget instead of where the stick points; the ball leaves from above the player
	internal static void Hit(PlayerEntity _oPlayer, Vector3 _vTarget, float _fFlyTime = 1.5f)
	{
		// The ball is moved before each play, so chained Hit calls do not depend on where the
		// previous shot left the ball.
		GameBox.m_oBall.transform.position = _oPlayer.transform.position + Vector3.up * 2f;
		_oPlayer.m_oBallTarget.transform.position = _vTarget;
		_oPlayer.m_oBallTarget.m_fFlyTime = _fFlyTime;
		// The HitBall component of the hit state is played directly, in the same call, with no
		// frame run in between.
		_oPlayer.getState("hit").GetComponent<HitBall>().play();
	}

	/// <summary>
	/// The condition is checked before every frame, so one already true runs no frame. On reaching
	/// _iMax it returns silently, leaving the caller's next asserts to catch a condition that never
	/// came.
	/// </summary>
	internal static void FramesUntil(Func<bool> _bDone, int _iMax = 600)
	{
		for (int i = 0; i < _iMax && !_bDone(); i++) EngineHost.RunFrame();
	}

	/// <summary>The court with the serve taken away from the hand: the server just plays, the ball rests at _vBall.</summary>
	internal static CourtScene Rally(Vector3 _vBall, Action<CourtScene> _configure = null)
	{
		CourtScene c = CourtScene.Load(_configure);
		// Forcing the server into the playing state ends the serve; the ball is placed only
		// afterwards.
		c.Server.changeGameState("playing", true);
		c.Ball.transform.position = _vBall;
		return c;
	}

	/// <summary>
	/// Tests pair index 0 with the pad joined by TestHost.JoinPad.
	/// </summary>
	internal static void Human(PlayerEntity _oPlayer, int _iIndex)
	{
		_oPlayer.m_iTeam = eTeam.Players;
		_oPlayer.m_iPlayerIndex = _iIndex;
	}

	// Players that stand still (humans whose pad is not in), so no AI plays the ball back
	internal static void Still(params PlayerEntity[] _aoPlayers)
	{
		foreach (PlayerEntity p in _aoPlayers) Human(p, 3);
	}

	/// <summary>
	/// Freezes both right-side players, the side that receives shots aimed at positive x. Its
	/// signature fits the configure callback taken by Rally and Load.
	/// </summary>
	static void RightStill(CourtScene _c)
	{
		Still(_c.Players[2], _c.Players[3]);
	}

	//-----------------------------------------------------------
	// J9

	[Fact]
	public void TheServerHoldsTheBallAndItsServeGoesIntoTheOtherCourt()
	{
		CourtScene c = CourtScene.Load(s => { Human(s.Players[3], 0); Still(s.Players[0], s.Players[1]); });
		Joystick oPad = TestHost.JoinPad();
		EngineHost.RunFrame();
		Transform oHand = c.Server.transform.Find("hand");
		// Before any input the ball sits exactly at the server's hand.
		Assert.Equal(oHand.position, c.Ball.transform.position);

		oPad.SetButtonValue(4, true);	// hit: toss, then the hard serve when the ball comes down
		EngineHost.RunFrame();
		oPad.SetButtonValue(4, false);
		// Waits for the ball to cross x = 0 into the left court, then checks the server is the
		// last toucher and the landing is predicted on the left.
		FramesUntil(() => c.Ball.transform.position.x < 0f);
		Assert.Same(c.Server, c.Match.m_oLastPlayer);
		Assert.Equal(eActiveZone.Left, c.Ball.m_iPredictedZone);
		FramesUntil(() => c.Match.m_bEndPoint.getValue());
		// The left court spans x from -8 to 0, so the serve landed in and gives the right side its
		// first point.
		Assert.InRange(c.Ball.transform.position.x, -8f, 0f);
		Assert.Equal(1, c.Match.m_iRightScore);
	}

	/// <summary>
	/// The cases imply a target centred at (4.5, 0, 0), moved 3 along x by stick X and 3 along z by
	/// stick Y: full right gives x 7.5, and -0.7 on both axes already gives the full 1.5 and -3.
	/// </summary>
	[Theory]
	[InlineData(0f, 1f, 4.5f, 3f)]
	[InlineData(1f, 0f, 7.5f, 0f)]
	[InlineData(-0.7f, -0.7f, 1.5f, -3f)]
	public void SetTargetWithStickAimsWhereTheStickPoints(float _fX, float _fY, float _fTargetX, float _fTargetZ)
	{
		CourtScene c = Rally(new Vector3(-3f, 2f, 0f), s => Human(s.Players[0], 0));
		Joystick oPad = TestHost.JoinPad();
		oPad.SetAxisValue(0, _fX);
		oPad.SetAxisValue(1, _fY);
		// One frame runs so the stick values are read before the hit.
		EngineHost.RunFrame();
		CourtScene.Act(c.Players[0], "hit");
		Assert.Equal(new Vector3(_fTargetX, 0f, _fTargetZ), c.Players[0].m_oBallTarget.transform.position);
	}

	[Theory]
	[InlineData("hit")]
	[InlineData("specialShot")]
	[InlineData("airHit")]
	public void HitsSendTheBallToTheTarget(string _sHit)
	{
		CourtScene c = Rally(new Vector3(-0.8f, 3.3f, 0.3f), s => { Human(s.Players[0], 0); RightStill(s); });
		c.Players[0].transform.position = new Vector3(-1f, 0f, 0f);
		CourtScene.Act(c.Players[0], _sHit);
		Assert.True(c.Ball.getState("move").isActive());
		Vector3 vTarget = c.CurrentTarget.position;
		// With no stick input, every hit kind aims at the same point in the right court.
		Assert.Equal(new Vector3(4.5f, 0f, 0f), vTarget);
		FramesUntil(() => c.Ball.m_bGrounded);
		// Only the ground-plane distance counts, through toVector2xz, and it must stay within 0.7.
		Assert.InRange((c.Ball.transform.position - vTarget).toVector2xz().magnitude, 0f, 0.7f);
	}

	[Theory]
	[InlineData(0.2f, true)]
	[InlineData(1.2f, false)]
	public void ASmashWithTheBallCloseToTheShouldersIsASuperSmash(float _fDistance, bool _bSuper)
	{
		// The ball sits _fDistance above shoulder height: 0.2 counts as close, 1.2 does not.
		CourtScene c = Rally(new Vector3(-3f, CourtScene.SHOULDERS + _fDistance, 0f), s => Human(s.Players[0], 0));
		c.Players[0].transform.position = new Vector3(-3f, 0f, 0f);
		CourtScene.Act(c.Players[0], "airHit");
		Assert.Equal(_bSuper, c.Fire.activeSelf);
		// A super smash both shows the fire object and leaves the ball faster than 21; a normal
		// smash does neither.
		Assert.Equal(_bSuper, c.Ball.m_vVelocity.magnitude > 21f);
		Assert.Equal(0f, Time.timeScale);	// the hit freezes the game a moment
	}

	[Theory]
	[InlineData(0.6f, 0.9f, 1f, 3f)]		// a good block sends it back into the attackers' court
	[InlineData(0f, 0.1f, -3f, -1f)]		// a poor one drops it on the blocker's side
	public void BlockReturnsTheBallFromTheNet(float _fSkillMin, float _fSkillMax, float _fMinX, float _fMaxX)
	{
		CourtScene c = Rally(new Vector3(0.3f, 2.6f, 0f));
		PlayerEntity p = c.Players[0];
		p.m_oStats.m_vBlockSkillRange.setValue(new Vector2(_fSkillMin, _fSkillMax));
		p.transform.position = new Vector3(-0.5f, 0f, 0f);
		c.Ball.m_vVelocity = new Vector3(-10f, -1f, 0f);
		CourtScene.Act(p, "block");
		// The window pads the expected range by 0.5 each side: a good block lands between 0.5 and
		// 3.5, a poor one between -3.5 and -0.5.
		Assert.InRange(p.m_oBallTarget.m_vGroundHitPosition.x, _fMinX - 0.5f, _fMaxX + 0.5f);
		Assert.True(c.Match.m_bComesFromBlock);
		// A block sets the from-block flag and leaves no touches left in the zone.
		Assert.Equal(0, c.Match.m_iZoneHitsLeft);
	}

	[Theory]
	[InlineData(-3f, 1.5f, false, true)]	// in reach
	[InlineData(-3f, 3f, false, false)]		// too far
	[InlineData(-3f, 1.5f, true, false)]	// the point is over
	[InlineData(-0.5f, 1.2f, false, false)]	// low behind the net
	public void TransitionOnBallAtDistanceFiresOnlyWhenTheBallIsInReach(float _fPlayerX, float _fBallY, bool _bPointOver, bool _bHits)
	{
		CourtScene c = Rally(new Vector3(0.3f, 1.2f, 0f));
		PlayerEntity p = c.Players[0];
		p.transform.position = new Vector3(_fPlayerX, 0f, 0f);
		// A player away from the net gets the ball 0.3 in front at the case height. In the net
		// case the ball stays at x = 0.3, just past the net from a player at -0.5.
		if (_fPlayerX < -1f) c.Ball.transform.position = new Vector3(_fPlayerX + 0.3f, _fBallY, 0f);
		c.Match.m_bEndPoint.setValue(_bPointOver);
		CourtScene.Act(p, "tryHit");
		EngineHost.RunFrame();
		// A hit makes the player the last toucher and leaves tryHit; a miss keeps tryHit active.
		Assert.Equal(_bHits, c.Match.m_oLastPlayer == p);
		Assert.Equal(!_bHits, p.getState("tryHit").isActive());
	}

	[Fact]
	public void APassStaysOnThePassersSide()
	{
		CourtScene c = Rally(new Vector3(5f, 2f, 0f));
		c.Ball.m_iZone = eActiveZone.Right;
		c.Players[2].transform.position = new Vector3(5f, 0f, 1f);
		CourtScene.Act(c.Players[2], "pass");
		// With the player at x 5, (5 + 1.5) / 2 = 3.25 puts the authored point at x 1.5, so both
		// ends of the pass stay in the right court.
		Assert.Equal(3.25f, c.Players[2].m_oBallTarget.transform.position.x, 3);	// half way between the player and the authored point
	}

	[Fact]
	public void TheHitAnimationRunsIntoItsAutomaticFollowUps()
	{
		CourtScene c = Rally(new Vector3(-3f, 2f, 0f), s => Human(s.Players[0], 0));
		Animation oAnimation = c.Players[0].GetComponentInChildren<Animation>();
		CourtScene.Act(c.Players[0], "hit");
		TestHost.Frames(23);	// 0.38 s: the hit clip (0.5 s, 0.1 s blend into the next) still plays
		Assert.True(oAnimation.IsPlaying("hit"));
		// By 27 frames, about 0.45 s, the follow-up hitEnd plays, and by 48 frames idle.
		TestHost.Frames(4);
		Assert.True(oAnimation.IsPlaying("hitEnd"));
		TestHost.Frames(21);
		Assert.True(oAnimation.IsPlaying("idle"));
		// a clip asked for drops the follow-up still pending
		CourtScene.Act(c.Players[0], "hit");
		TestHost.Frames(5);
		// Idle is asked for while hitEnd is still pending; idle must still be playing 30 frames
		// later.
		c.Players[0].GetComponentInChildren<ActionPlayerAnimationController>().play("idle");
		TestHost.Frames(30);
		Assert.True(oAnimation.IsPlaying("idle"));
	}

	//-----------------------------------------------------------
	// J10

	[Fact]
	public void TheBallGroundedInTheRightCourtGivesTheLeftAPoint()
	{
		CourtScene c = Rally(new Vector3(-3f, 2f, 0f), RightStill);
		Hit(c.Players[0], new Vector3(6.5f, 0f, 0f));
		FramesUntil(() => c.Match.m_bEndPoint.getValue());
		Assert.True(c.Ball.transform.position.x > 0f);
		Assert.Equal(1, c.Match.m_iLeftScore);
		Assert.Equal("1", c.Match.m_oLeftScore.text);
		// The end-point component takes over from the game component when the point ends.
		Assert.True(c.EndPoint.enabled);
		Assert.False(c.Game.enabled);
	}

	/// <summary>
	/// Only NetInvasion is committed by the right side, so it alone gives the left the point.
	/// </summary>
	public enum Fault { Out, NetAntenna, FourTouches, SamePlayer, NetInvasion }

	[Theory]
	[InlineData(Fault.Out, false)]
	[InlineData(Fault.NetAntenna, false)]
	[InlineData(Fault.FourTouches, false)]
	[InlineData(Fault.SamePlayer, false)]
	[InlineData(Fault.NetInvasion, true)]
	public void AFaultGivesThePointToTheOtherSide(Fault _eFault, bool _bLeftWins)
	{
		// No frame runs between chained Hit calls, so the touches are counted from the successive
		// plays alone.
		CourtScene c = Rally(Vector3.zero);
		PlayerEntity[] p = c.Players;
		Vector3 vLeftCourt = new Vector3(-3f, 0f, 1f);
		switch (_eFault)
		{
			case Fault.Out:
				// x 10.5 lies beyond the right court, so the left's shot is out.
				Hit(p[0], new Vector3(10.5f, 0f, 0f));
				break;
			case Fault.NetAntenna:
				// From z 7 the shot crosses the net line far to the side.
				p[0].transform.position = new Vector3(-1f, 0f, 7f);
				Hit(p[0], new Vector3(3f, 0f, 3f));
				break;
			case Fault.FourTouches:
				// The right's shot comes first, so the left's touch count starts with a ball
				// arriving from the other court.
				Hit(p[3], new Vector3(-4f, 0f, 0f));
				Hit(p[0], vLeftCourt);
				Hit(p[1], vLeftCourt);
				Hit(p[0], vLeftCourt);
				Hit(p[1], vLeftCourt);
				break;
			case Fault.SamePlayer:
				Hit(p[3], new Vector3(-4f, 0f, 0f));
				Hit(p[0], vLeftCourt);
				Hit(p[0], vLeftCourt);
				break;
			case Fault.NetInvasion:
				Hit(p[3], new Vector3(-4f, 0f, 0f));
				Hit(p[0], vLeftCourt);
				Hit(p[2], new Vector3(-4f, 0f, 0f));	// reaches over the net for a ball still on the left
				break;
		}
		FramesUntil(() => c.Match.m_bEndPoint.getValue());
		Assert.Equal(_bLeftWins ? 1 : 0, c.Match.m_iLeftScore);
		Assert.Equal(_bLeftWins ? 0 : 1, c.Match.m_iRightScore);
	}

	[Fact]
	public void ALostServeRotatesTheServingPlayer()
	{
		CourtScene c = CourtScene.Load();
		MatchManager m = c.Match;
		Assert.Same(m.m_aoTeamRight[1], c.Server);
		// The first argument names the winner, true for the left. NextPoint applies the new
		// server.
		m.endPoint(true, "", eMatchMessageType.Out);
		c.NextPoint();
		Assert.Same(m.m_aoTeamLeft[1], c.Server);
		m.endPoint(true, "", eMatchMessageType.Out);
		c.NextPoint();
		Assert.Same(m.m_aoTeamLeft[1], c.Server);		// a won serve keeps the server
		m.endPoint(false, "", eMatchMessageType.Out);
		c.NextPoint();
		// Each team alternates its own two players when it wins the serve back: index 1 serves
		// first, then index 0, on both sides.
		Assert.Same(m.m_aoTeamRight[0], c.Server);
		m.endPoint(true, "", eMatchMessageType.Out);
		c.NextPoint();
		Assert.Same(m.m_aoTeamLeft[0], c.Server);
	}

	[Theory]
	[InlineData(eVictoryType.DifferenceOfTwo, 0, 1)]
	[InlineData(eVictoryType.FixedTop, 1, 1)]
	public void DifferenceOfTwoNeedsATwoPointLeadWhileFixedTopEndsAtThePoints(eVictoryType _eType, int _iSetsAt11, int _iSetsAt12)
	{
		CourtScene c = CourtScene.Load(s => { GameCommon.Instance.Points = 11; GameCommon.Instance.VictoryType = _eType; });
		MatchManager m = c.Match;
		m.m_iLeftScore = 10;
		m.m_iRightScore = 10;
		// At 10-10 with 11 points, this point makes 11-10. Difference of two needs 12-10 for the
		// set, while fixed top ends the set at 11.
		m.endPoint(true, "", eMatchMessageType.Out);
		Assert.Equal(_iSetsAt11, m.m_iLeftSets);
		if (_iSetsAt11 == 0)
		{
			c.NextPoint();
			m.endPoint(true, "", eMatchMessageType.Out);
		}
		Assert.Equal(_iSetsAt12, m.m_iLeftSets);
		// Winning a set enables the end-of-set component.
		Assert.True(c.EndSet.enabled);
	}

	//-----------------------------------------------------------
	// J11

	[Fact]
	public void ParabolaCalculatorPredictsAShot()
	{
		// No scene is loaded here, so the host is reset before a bare ball object is built.
		TestHost.Reset();
		ParabolaCalculator p = new GameObject("ball").AddComponent<ParabolaCalculator>();
		p.transform.position = new Vector3(0f, 2f, 0f);
		p.setPredictionSteps(30);
		p.shot(new Vector3(6f, 0f, 1f), 1f, Vector3.zero, true);
		// A 1 s flight over 20 steps of 0.05 s ends at step index 19, which must lie within 0.3 of
		// the target.
		Assert.InRange((p.getPredictedTrajectoryPoints()[19] - new Vector3(6f, 0f, 1f)).magnitude, 0f, 0.3f);	// after 20 steps of 0.05 s
		// shot only predicts; the transform moves on the next fixedUpdate.
		Assert.Equal(new Vector3(0f, 2f, 0f), p.transform.position);
		p.fixedUpdate();
		Assert.True(p.transform.position.x > 0f);
	}

	[Fact]
	public void UpdateBallBouncesBouncesTheBallAndStopsIt()
	{
		CourtScene c = Rally(new Vector3(3f, 1.5f, 0f), RightStill);
		Hit(c.Players[2], new Vector3(4f, 0f, 0f));	// a short touch that falls on the right
		FramesUntil(() => c.Ball.m_bGrounded);
		EngineHost.RunFrame();
		// One frame after grounding the ball rises again, so it bounced.
		Assert.True(c.Ball.m_vVelocity.y > 0f);
		FramesUntil(() => c.Ball.getState("idle").isActive());
		// FramesUntil returns silently on timeout, so reaching idle is asserted separately.
		Assert.True(c.Ball.getState("idle").isActive());
		Assert.Equal(1, c.Match.m_iLeftScore + c.Match.m_iRightScore);	// one point for all the bounces
	}

	[Fact]
	public void UpdateEntityShadowFollowsTheBallsHeight()
	{
		CourtScene c = Rally(new Vector3(3f, 6f, 0f));
		// The ball is put in its move state so the shadow updates each frame.
		c.Ball.changeGlobalState("move");
		EngineHost.RunFrame();
		Vector3 vHigh = c.Shadow.localScale;
		c.Ball.transform.position = new Vector3(3f, 0.3f, 0f);
		// Zero velocity keeps the ball at 0.3 during the frame that measures the low shadow.
		c.Ball.m_vVelocity = Vector3.zero;
		EngineHost.RunFrame();
		// Compared to one decimal: about 0.4 wide at height 6, and full size with alpha 0.8 at
		// height 0.3.
		Assert.Equal(0.4f, vHigh.x, 1);
		Assert.Equal(1f, c.Shadow.localScale.x, 1);
		Assert.Equal(0.8f, c.Shadow.GetComponent<MeshRenderer>().material.color.a, 1);
	}
}
