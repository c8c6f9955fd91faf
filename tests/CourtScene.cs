// The match scene as the game's would hold it, for the match tests: the court loaded as a scene of the
// booted game (EngineHost.RegisterScene): the net with its line points and collision box, the ball and
// its states, four players and their state machines, the MatchManager with its positions, the HUD parts it feeds, and the "Game", "EndPoint" and "EndSet" machines.
// Load() wakes it all: the MatchManager's first state plays InitializeMatch and the "Game" machine's first
// state plays ResetNewPoint, so the first point is set up once Load returns.
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// A new instance is made by each Register and filled in by build when the "match" scene loads;
/// until then its fields are null.
/// </summary>
public class CourtScene
{
	/// <summary>
	/// MatchManager's field size is 2 × 9 by 2 × 4, so 18 by 8.
	/// </summary>
	public const float HALF_LENGTH = 9f, HALF_WIDTH = 4f;		// the court: x in [-9, 9] (net at x = 0), z in [-4, 4]
	/// <summary>
	/// The time the "EndPoint" machine waits in pointEnded before handBack.
	/// </summary>
	public const float POINT_PAUSE = 2f;					// seconds between a point and the next serve
	/// <summary>
	/// HAND_HEIGHT is the hand's local y and the ball's takeout y; SERVE_HEIGHT goes to
	/// AutoHitServe; TORSO_HEIGHT and HIT_RANGE go to the try states; SHOULDERS is the torso height
	/// of the hard serve and the smash.
	/// </summary>
	public const float HAND_HEIGHT = 2.7f, SERVE_HEIGHT = 2.3f, TORSO_HEIGHT = 1.2f, HIT_RANGE = 1.2f, SHOULDERS = 1.6f;

	public MatchManager Match;
	public BallEntity Ball;
	public PlayerEntity[] Players = new PlayerEntity[4];		// 0 and 1 play on the left (x < 0), 2 and 3 on the right
	public NetData Net;
	public StateMachine Game, EndPoint, EndSet;
	public Transform CurrentTarget, Shadow;
	public GameObject Fire;

	/// <summary>
	/// A fresh game booted into the main menu (BootScene), then the match scene loaded. _configure runs at the end of the
	/// scene's build, before anything in it wakes (set players human, the rules, ...).
	/// </summary>
	public static CourtScene Load(Action<CourtScene> _configure = null)
	{
		TestHost.Reset();
		BootScene.Start();
		CourtScene c = Register(_configure);
		// Loading builds the scene: the registered action runs build, then _configure.
		EngineHost.LoadSceneNow("match");
		return c;
	}

	/// <summary>Registers the match scene with the running engine (e.g. a booted game), to be built when it loads.</summary>
	public static CourtScene Register(Action<CourtScene> _configure = null)
	{
		CourtScene c = new CourtScene();
		// Only the builder is stored here; it runs when "match" loads, so Register can be used
		// with a game already booted.
		EngineHost.RegisterScene("match", () =>
		{
			c.build();
			if (_configure != null) _configure(c);
		});
		return c;
	}

	/// <summary>Ends the "EndPoint" pause and starts the next point (the "EndPoint" machine does it after POINT_PAUSE).</summary>
	public void NextPoint()
	{
		// handBack's SceneCall runs this after POINT_PAUSE; a test can call it directly to skip
		// the wait.
		StatesManager.Instance.SetMachineEnabled("EndPoint", false);
		StatesManager.Instance.SetMachineEnabled("Game", true);
	}

	public PlayerEntity Server { get { return Match.m_oServingPlayer; } }

	/// <summary>Puts the player into one of its states (e.g. "hit", "tryPass", "block") as the game's changeAction does.</summary>
	public static void Act(PlayerEntity _oPlayer, string _sState)
	{
		// The state is looked up by its object name, the name state() gave it.
		_oPlayer.changeAction(_oPlayer.getState(_sState), true);
	}

	//-----------------------------------------------------------
	// The scene

	public void build()
	{
		buildNet();
		buildBall();
		CurrentTarget = new GameObject("currentTarget").transform;
		for (int i = 0; i < 4; i++)
		{
			Players[i] = buildPlayer(i);
		}
		buildMatchManager();
		buildSceneManagers();
		buildFlowMachines();
		new GameObject("camera3D").AddComponent<Camera>().transform.position = new Vector3(0f, 6f, -20f);
	}

	void buildNet()
	{
		GameObject oNet = new GameObject("net");
		// There are 16 line points named "1" to "16": the eight of one half are used twice,
		// negated in x for the left half (i < 8).
		Net = oNet.AddComponent<NetData>();
		// The lines of each half, from the net round the court and back to the net
		Vector2[] avHalf = { new Vector2(0.05f, HALF_WIDTH), new Vector2(4f, HALF_WIDTH), new Vector2(HALF_LENGTH, HALF_WIDTH),
			new Vector2(HALF_LENGTH, 1.5f), new Vector2(HALF_LENGTH, -1.5f), new Vector2(HALF_LENGTH, -HALF_WIDTH),
			new Vector2(4f, -HALF_WIDTH), new Vector2(0.05f, -HALF_WIDTH) };
		for (int i = 0; i < 16; i++)
		{
			Vector2 v = avHalf[i % 8];
			// For example i = 0 is "1" at (-0.05, 0, 4) and i = 8 is "9" at (0.05, 0, 4); 0.05
			// keeps the points off the net plane at x = 0.
			TestHost.Child(oNet.transform, (i + 1).ToString()).transform.position = new Vector3(i < 8 ? -v.x : v.x, 0f, v.y);
		}
		GameObject oBox = TestHost.Child(oNet.transform, "box");
		oBox.AddComponent<BoxCollider>();
		// The net box is put on the scene-collision layer; the top cylinder is a separate child.
		oBox.layer = LayerManager.SCENE_COLLISIONS_LAYER;
		Net.m_oBoxCollider = oBox.transform;
		Net.m_oTopCylinderCollider = TestHost.Child(oNet.transform, "top").transform;
	}

	void buildBall()
	{
		GameObject oBall = new GameObject("ball");
		Ball = oBall.AddComponent<BallEntity>();
		Ball.m_fMass = 2f;
		Ball.m_fFriction = 0.5f;
		Ball.m_oVisual = TestHost.Child(oBall.transform, "visual").transform;
		Fire = TestHost.Child(oBall.transform, "fire");
		// The fire child starts off and is handed to the ball as its fire effect.
		Fire.SetActive(false);
		Ball.m_oFireEffect = Fire;
		Ball.m_oSpecialShotEffect = TestHost.Add<ParticleSystem>(oBall.transform, "specialShot");
		Shadow = TestHost.Child(oBall.transform, "shadow").transform;
		MeshRenderer oShadowRenderer = Shadow.gameObject.AddComponent<MeshRenderer>();
		oShadowRenderer.sharedMaterial = new Material((Shader)null);

		MachineState oIdle = state(oBall.transform, "idle");
		add<SetEntityForce>(oIdle).m_oEntity = new FENVERIXComponentBaseEntity { m_iType = eReferenceType.Parents };	// a lob's force ends with the point
		MachineState oMove = state(oBall.transform, "move");
		add<MoveEntityInAir>(oMove);
		add<BallVsNetCollision>(oMove);
		UpdateEntityShadow oShadow = add<UpdateEntityShadow>(oMove);
		oShadow.m_oShadow = Shadow;
		oShadow.m_oRenderer = oShadowRenderer;
		// The shadow is given height 0.3 to 6, scale 1 to 0.4 and opacity 0.8 to 0.2 as paired
		// ranges.
		oShadow.m_vHeightRange = new Vector2(0.3f, 6f);
		oShadow.m_vScaleRange = new Vector2(1f, 0.4f);
		oShadow.m_vOpacityRange = new Vector2(0.8f, 0.2f);
		UpdateBallBounces oBounces = add<UpdateBallBounces>(oMove);
		// When the bounces stop, the ball goes to idle; bounce and end-point reactions sit on
		// their own children of the move state.
		oBounces.m_oStopped = oIdle;
		oBounces.m_oBounceEvents = TestHost.Child(oMove.transform, "bounce").transform;
		oBounces.m_oBounceEvents.gameObject.AddComponent<BounceEntity>();
		oBounces.m_oEndPointEvents = TestHost.Child(oMove.transform, "endPoint").transform;
		oBounces.m_oEndPointEvents.gameObject.AddComponent<EndPointOnBallGrounded>();
	}

	PlayerEntity buildPlayer(int _i)
	{
		// Players 0 and 1 get the left zone, 2 and 3 the right.
		bool bLeft = _i < 2;
		GameObject oP = new GameObject("player" + _i);
		PlayerEntity p = oP.AddComponent<PlayerEntity>();
		PlayerActions a = oP.AddComponent<PlayerActions>();
		p.m_iZone = bLeft ? eActiveZone.Left : eActiveZone.Right;
		p.PlayerName = "P" + _i;
		p.m_oStats.m_vBlockSkillRange.setValue(new Vector2(0.6f, 0.9f));
		p.m_oBallTarget = new GameObject("ballTarget" + _i).AddComponent<BallTarget>();
		GameObject oCharacter = TestHost.Child(oP.transform, "character");
		// Each player gets its own white skin material instead of sharing one.
		Material oSkin = new Material((Shader)null);
		oSkin.color = Color.white;
		oCharacter.AddComponent<SkinnedMeshRenderer>().sharedMaterial = oSkin;
		Transform oHand = TestHost.Child(oP.transform, "hand").transform;
		oHand.localPosition = new Vector3(0.3f, HAND_HEIGHT, 0f);

		MachineState oRoot = state(oP.transform, "player");
		// Parallel: the game, actions and ai regions under the root run side by side.
		oRoot.m_bParallel = true;
		// Animations: each played on demand (PlayAction) or after the clip before it (automatic entries)
		Animation oAnimation = oCharacter.AddComponent<Animation>();
		foreach (string sClip in new[] { "idle", "hit", "hitEnd" })
		{
			// idle lasts 1 s and the others 0.5 s; the automatic entries chain hit to hitEnd to
			// idle with 0.1 s blends.
			oAnimation.AddClip(new AnimationClip { length = sClip == "idle" ? 1f : 0.5f }, sClip);
		}
		ActionPlayerAnimationController oAnimations = add<ActionPlayerAnimationController>(oRoot);
		oAnimations.m_oAnimation = oAnimation;
		oAnimations.m_sInitialAnimation = "idle";
		oAnimations.m_aoAnimationEntries = new System.Collections.Generic.List<AnimationControllerEntry> {
			new AnimationControllerEntry { m_iType = eAnimationTransition.Automatic, m_sFrom = "hit", m_sTo = "hitEnd", m_fBlendTime = 0.1f },
			new AnimationControllerEntry { m_iType = eAnimationTransition.Automatic, m_sFrom = "hitEnd", m_sTo = "idle", m_fBlendTime = 0.1f } };

		// Game region: serve, playing, end of match
		p.m_oStatesParent = state(oRoot.transform, "game");
		p.m_oStatePlaying = state(p.m_oStatesParent.transform, "playing");
		// Playing is the initial substate, so a player starts in playing and not in the serve.
		p.m_oStatesParent.m_oInitialSubState = p.m_oStatePlaying;
		p.m_oStateTakeout = state(p.m_oStatesParent.transform, "serve");
		state(p.m_oStatesParent.transform, "endMatch");
		// Serve flow: takeout goes to toss on the "hit" action or after 1 s, toss goes to
		// serveHit, and serveHit returns to playing after 0.3 s.
		MachineState oTakeout = state(p.m_oStateTakeout.transform, "takeout");
		MachineState oToss = state(p.m_oStateTakeout.transform, "toss");
		MachineState oServeHit = state(p.m_oStateTakeout.transform, "serveHit");
		add<PrepareToServe>(oTakeout);
		add<AttachBallToHand>(oTakeout).m_oBallTransform = oHand;
		onAction(oTakeout, "hit", oToss);
		timed(oTakeout, 1f, oToss);
		ImpulseEntity oToss1 = add<ImpulseEntity>(oToss);
		// The toss finds the ball by its object name "ball", pushes it straight up with force 5
		// and puts it in its "move" state.
		oToss1.m_oTarget = new FENVERIXComponentBaseEntity { m_iType = eReferenceType.Name, m_sName = "ball" };
		oToss1.m_oDirection = new FENVERIXVector3(Vector3.up);
		oToss1.m_fForce = 5f;
		oToss1.m_sGlobalState = "move";
		AutoHitServe oAuto = add<AutoHitServe>(oToss);
		oAuto.m_oTorsoHeight = new FENVERIXFloat(SERVE_HEIGHT);
		// AutoHitServe is handed the toss's own 1 s transition to serveHit.
		oAuto.m_oTimed = timed(oToss, 1f, oServeHit);
		SetTargetWithStick oServeAim = add<SetTargetWithStick>(oServeHit);
		oServeAim.m_fMoveBackwards = 1f;
		ServeHit oServe = add<ServeHit>(oServeHit);
		oServe.m_oDrop = new FENVERIXBool(false);
		oServe.m_oRegularEvents = TestHost.Child(oServeHit.transform, "regular").transform;
		HitBallHardServe oHard = oServe.m_oRegularEvents.gameObject.AddComponent<HitBallHardServe>();
		oHard.m_oSetTargetWithStick = oServeAim;
		// The hard serve has three speed bands, short 9–9.5, mid 12.5–13 and far 14–14.5, plus an
		// added super speed of 0–1.
		oHard.m_vRegularSpeedRangeShort = range(9f, 9.5f);
		oHard.m_vRegularSpeedRangeMid = range(12.5f, 13f);
		oHard.m_vRegularSpeedRangeFar = range(14f, 14.5f);
		oHard.m_vAddedSuperSpeedRange = range(0f, 1f);
		oHard.m_fTorsoHeight = new FENVERIXFloat(SHOULDERS);
		oHard.m_fAirHitRange = new FENVERIXFloat(HIT_RANGE);
		oServe.m_oDropEvents = TestHost.Child(oServeHit.transform, "drop").transform;
		oServe.m_oDropEvents.gameObject.AddComponent<SetTargetWithStickServe>().m_fBaseFlyTime = 1.6f;
		oServe.m_oDropEvents.gameObject.AddComponent<HitBall>();
		timed(oServeHit, 0.3f, p.m_oStatePlaying);

		// Actions region (PlayerActions): waiting, moving, trying a hit, the hits
		MachineState oActions = state(oRoot.transform, "actions");
		a.m_oWait = state(oActions.transform, "wait");
		// An infinite time with no target means wait never leaves by timer.
		timed(a.m_oWait, float.PositiveInfinity, null);
		a.m_oWaitReaction = state(oActions.transform, "waitReaction");
		// Also infinite, so it never fires unless its time is changed through the reference kept
		// on the player.
		p.m_oAIMoveTimedTransition = timed(a.m_oWaitReaction, float.PositiveInfinity, null);
		a.m_oMove = state(oActions.transform, "move");
		// move has an infinite timer too, so it does not fall back to wait by itself.
		timed(a.m_oMove, float.PositiveInfinity, a.m_oWait);
		add<MoveTransformWithVector2>(a.m_oMove);

		// Each hit state returns to wait after 0.4 s.
		a.m_oHit = hitState(oActions, "hit", a.m_oWait);
		PlayAction oHitAnimation = add<PlayAction>(a.m_oHit);
		oHitAnimation.m_oActionPlayer = new FENVERIXComponentActionPlayerBase { m_iType = eReferenceType.Parents };
		oHitAnimation.m_sName = "hit";
		SetTargetWithStick oAim = add<SetTargetWithStick>(a.m_oHit);
		oAim.m_bCheckNearNet = true;
		// The hit's timing is varied by up to 0.05 s either way.
		add<HitBall>(a.m_oHit).m_vTimeDeviation = new Vector2(-0.05f, 0.05f);

		a.m_oSpecialShot = hitState(oActions, "specialShot", a.m_oWait);
		add<SetTargetWithStick>(a.m_oSpecialShot);
		add<HitBallAtGivenSpeed>(a.m_oSpecialShot).m_vRegularSpeedRange = range(15f, 16f);

		a.m_oPass = hitState(oActions, "pass", a.m_oWait);
		SetBallTargetData oPassTarget = add<SetBallTargetData>(a.m_oPass);
		oPassTarget.m_vPositionFromCenter = new Vector3(-1.5f, 0f, 0f);
		oPassTarget.m_fXPlayerOrPos = 0.5f;
		oPassTarget.m_fZPlayerOrPos = 0.5f;
		// The curve is flat: a fly time of 1.6 s for any x from -8 to 8.
		add<SetAltTarget>(a.m_oPass).m_oFlyTimeInX = AnimationCurve.Linear(-8f, 1.6f, 8f, 1.6f);
		add<HitBall>(a.m_oPass);

		a.m_oAlt = hitState(oActions, "alt", a.m_oWait);
		add<SetAltTargetWithStick>(a.m_oAlt);
		add<HitBall>(a.m_oAlt);

		a.m_oAir = state(oActions.transform, "air");
		a.m_oAirHit = hitState(oActions, "airHit", a.m_oWait);
		// air goes to airHit only through this infinite transition, kept on the player like the
		// wait one.
		p.m_oAIAirTimedTransition = timed(a.m_oAir, float.PositiveInfinity, a.m_oAirHit);
		SetTargetWithStick oSmashAim = add<SetTargetWithStick>(a.m_oAirHit);
		HitBallSmash oSmash = add<HitBallSmash>(a.m_oAirHit);
		oSmash.m_oSetTargetWithStick = oSmashAim;
		oSmash.m_vRegularSpeedRangeShort = range(16f, 17f);
		oSmash.m_vRegularSpeedRangeMid = range(18f, 19f);
		oSmash.m_vRegularSpeedRangeFar = range(20f, 21f);
		// Smash speeds run above the serve's: 16–17, 18–19 and 20–21, plus 4–8 super speed.
		oSmash.m_vAddedSuperSpeedRange = range(4f, 8f);
		oSmash.m_fTorsoHeight = new FENVERIXFloat(SHOULDERS);
		oSmash.m_fSuperHitDistance = new FENVERIXFloat(0.5f);
		oSmash.m_fSuperHitDistanceBallPerfect = new FENVERIXFloat(0.8f);
		oSmash.m_oSmash = TestHost.Child(a.m_oAirHit.transform, "smash").transform;
		oSmash.m_oSuperSmash = TestHost.Child(a.m_oAirHit.transform, "superSmash").transform;

		MachineState oBlock = hitState(oActions, "block", a.m_oWait);
		HitBallBlock oBlockHit = add<HitBallBlock>(oBlock);
		oBlockHit.m_vSuccessNetDistance = new Vector2(1f, 3f);
		oBlockHit.m_vSuccessErrorZRange = new Vector2(0.5f, 2f);
		oBlockHit.m_vSuccessFlyTime = new Vector2(0.6f, 1f);
		// The fail net distances are negative, the success ones positive.
		oBlockHit.m_vFailNetDistance = new Vector2(-1f, -3f);
		oBlockHit.m_vFailErrorZRange = new Vector2(1f, 3f);
		oBlockHit.m_vFailFlyTime = new Vector2(0.8f, 1.2f);

		// Each try state leads to its hit through a TransitionOnBallAtDistance set with
		// TORSO_HEIGHT and HIT_RANGE.
		a.m_oTryHit = tryState(oActions, "tryHit", a.m_oHit);
		a.m_oTryPass = tryState(oActions, "tryPass", a.m_oPass);
		a.m_oTryAlt = tryState(oActions, "tryAlt", a.m_oAlt);
		// Both AI blocker states are left empty.
		a.m_oAIBlocker = state(oActions.transform, "aiBlocker");
		a.m_oAIBlockerSupport = state(oActions.transform, "aiBlockerSupport");

		// AI region
		MachineState oAI = state(oRoot.transform, "ai");
		p.m_oAIStateIdle = state(oAI.transform, "aiIdle");

		// Positions: player 0 at (-5, 0, 2), 1 at (-5, 0, -2), 2 at (5, 0, 2) and 3 at (5, 0, -2).
		oP.transform.position = new Vector3(bLeft ? -5f : 5f, 0f, _i % 2 == 0 ? 2f : -2f);
		return p;
	}

	MachineState hitState(MachineState _oParent, string _sName, MachineState _oThen)
	{
		MachineState oState = state(_oParent.transform, _sName);
		timed(oState, 0.4f, _oThen);
		return oState;
	}

	MachineState tryState(MachineState _oParent, string _sName, MachineState _oHit)
	{
		MachineState oState = state(_oParent.transform, _sName);
		TransitionOnBallAtDistance oReach = add<TransitionOnBallAtDistance>(oState);
		oReach.m_fTorsoHeight = new FENVERIXFloat(TORSO_HEIGHT);
		oReach.m_fHitRange = new FENVERIXFloat(HIT_RANGE);
		oReach.m_oTargetState = _oHit;
		return oState;
	}

	void buildMatchManager()
	{
		GameObject oM = new GameObject("MatchManager");
		Match = oM.AddComponent<MatchManager>();
		Match.m_vFieldSize = new Vector2(2f * HALF_LENGTH, 2f * HALF_WIDTH);
		Match.m_vBallBounds = new Vector2(12f, 8f);
		Match.m_bEndPoint = new FENVERIXBool();
		// Linear from 0 at speed 0 to 1 at speed 20, so speed 10 gives 0.5; the block curve
		// reaches 1 only at 30.
		Match.m_oSpeedToMultiplier = AnimationCurve.Linear(0f, 0f, 20f, 1f);
		Match.m_oBlockSpeedToMultiplier = AnimationCurve.Linear(0f, 0f, 30f, 1f);
		Match.m_vSpeedErrorRange = new Vector2(1f, 1f);
		// x = -9.8 is just behind the left baseline at -9; the ball's takeout spot is at hand
		// height.
		Match.m_oTakeoutPos = point(oM, "takeoutPos", -9.8f, 0f, 0f);
		Match.m_oBallTakeoutPos = point(oM, "ballTakeoutPos", -9.5f, HAND_HEIGHT, 0f);
		// A formation has two children named "0" and "1", one position for each player of a side.
		Match.m_oAttack2Pos = formation(oM, "attack2Pos", new Vector3(-4f, 0f, 2f), new Vector3(-4f, 0f, -2f));
		Match.m_oDefend2PosFront0 = formation(oM, "defend2PosFront0", new Vector3(-5f, 0f, 2f), new Vector3(-5f, 0f, -2f));
		Match.m_oDefend2PosFront1 = formation(oM, "defend2PosFront1", new Vector3(-1.5f, 0f, 1f), new Vector3(-5f, 0f, -1.5f));
		// The net corners are at x = ±0.5 and z = ±5.5, past the sidelines at ±4.
		Match.m_oTopLeftNetCorner = point(oM, "topLeftNetCorner", -0.5f, 0f, 5.5f).transform;
		Match.m_oBottomLeftNetCorner = point(oM, "bottomLeftNetCorner", -0.5f, 0f, -5.5f).transform;
		Match.m_oTopRightNetCorner = point(oM, "topRightNetCorner", 0.5f, 0f, 5.5f).transform;
		Match.m_oBottomRightNetCorner = point(oM, "bottomRightNetCorner", 0.5f, 0f, -5.5f).transform;
		Match.m_oBallMark = new GameObject("ballMark").transform;
		GameObject oActiveMark = new GameObject("activeMark");
		Match.m_oSetActivaMarkAt = oActiveMark.AddComponent<SetAtTransform>();
		// The active mark's SetAtTransform targets its own transform.
		Match.m_oSetActivaMarkAt.m_oT.m_oT = oActiveMark.transform;
		Match.m_oWaitingHitNet = TestHost.Add<WaitingHitNet>(oM.transform, "waitingHitNet");
		Match.m_oLeftScore = text(oM, "leftScore");
		Match.m_oRightScore = text(oM, "rightScore");
		Match.m_oLeftSets = text(oM, "leftSets");
		Match.m_oRightSets = text(oM, "rightSets");
		// The manager's only state runs InitializeMatch.
		state(oM.transform, "init").gameObject.AddComponent<InitializeMatch>();
	}

	void buildSceneManagers()
	{
		GameObject oTiers = new GameObject("AITierManager");
		AITierManager oTierManager = oTiers.AddComponent<AITierManager>();
		// The linear curve maps 0 to 0 and 100 to 100.
		oTierManager.m_oPlayerPartnersDifficulty = AnimationCurve.Linear(0f, 0f, 100f, 100f);
		oTierManager.m_aoDifficultyTiers = new AITier[11];
		for (int i = 0; i <= 10; i++)
		{
			AITier t = TestHost.Add<AITier>(oTiers.transform, "tier" + i);
			float f = i / 10f;	// the harder, the quicker and the smarter
			// With f = i / 10, tier 0 reacts in 0.5–0.6 s with a position-error probability of
			// 0.5, and tier 10 in 0.1–0.2 s with 0; the net reaction is 0.1 s later.
			t.m_vReactionTimeRange = new Vector2(0.5f - 0.4f * f, 0.6f - 0.4f * f);
			t.m_vReactionNetTimeRange = t.m_vReactionTimeRange + Vector2.one * 0.1f;
			t.m_fPositionErrorProbability = 0.5f - 0.5f * f;
			t.m_fPositionWrongRadius = 1.5f;
			t.m_fPositionRightRadius = 0.3f;
			t.m_fAltShotProbability = 0.2f;
			t.m_fSmartTargetProbability = t.m_fNearNetSmartHitProbability = f;
			t.m_vEarlyHit12 = new Vector2(0.1f, 0.3f) * f;
			t.m_fBlockDefendingProbability = 0.5f * f;
			oTierManager.m_aoDifficultyTiers[i] = t;
		}

		GameObject oBlast = new GameObject("SuperBlastManager");
		oBlast.AddComponent<SuperBlastManager>();
		TestHost.Add<SuperBlastChicken>(oBlast.transform, "chicken");
		TestHost.Add<SuperBlastBomb>(oBlast.transform, "bomb");
		TestHost.Add<SuperBlastIcyFloor>(oBlast.transform, "icyFloor");
		TestHost.Add<SuperBlastExhaustion>(oBlast.transform, "exhaustion");
		TestHost.Add<SuperBlastMax2Touches>(oBlast.transform, "max2Touches");

		// An empty seat array: the crowd has nowhere to sit.
		new GameObject("CrowdManager").AddComponent<CrowdManager>().m_aoSeats = new Transform[0];
		new GameObject("stage").AddComponent<StageData>();

		TestHost.Fill(TestHost.Add<ScoreReport>(null, "ScoreReport"), 5);

		GameObject oUI = new GameObject("InGameUI");
		InGameUI oGameUI = TestHost.Fill(oUI.AddComponent<InGameUI>(), 0);
		// The end-of-set, end-of-game, tournament, pause and background screens start inactive.
		foreach (GameObject oScreen in new[] { oGameUI.m_endSetScreen, oGameUI.m_endGameMenu, oGameUI.m_endGameTNMTScreen, oGameUI.m_pauseMenu, oGameUI.m_background }) oScreen.SetActive(false);
		Array aeTypes = Enum.GetValues(typeof(eMatchMessageType));
		// One message per eMatchMessageType value, in the order Enum.GetValues gives.
		oGameUI.m_inGameMessages = new InGameUI.InGameMessage[aeTypes.Length];
		for (int i = 0; i < aeTypes.Length; i++)
		{
			oGameUI.m_inGameMessages[i] = message(oUI, "message" + aeTypes.GetValue(i), (eMatchMessageType)aeTypes.GetValue(i));
		}
		oGameUI.m_keptMessage = message(oUI, "keptMessage", eMatchMessageType.ImportantPoint);
	}

	/// <summary>
	/// "Game" plays a point (ResetNewPoint, then play with the net checker and the human/AI rechecks); "EndPoint" and "EndSet"
	/// start off: after a point "EndPoint" pauses, then hands the next point back to "Game"; after a set "EndSet" waits for a button.
	/// </summary>
	void buildFlowMachines()
	{
		Game = new GameObject("Game").AddComponent<StateMachine>();
		MachineState oReset = state(Game.transform, "reset");
		add<ResetNewPoint>(oReset);
		MachineState oPlay = state(Game.transform, "play");
		// A 0 s transition from reset to play.
		timed(oReset, 0f, oPlay);
		add<OutOfNetChecker>(oPlay);
		// One RecheckActive for each team.
		add<RecheckActive>(oPlay).m_iTeam = eActiveZone.Left;
		add<RecheckActive>(oPlay).m_iTeam = eActiveZone.Right;

		EndPoint = new GameObject("EndPoint").AddComponent<StateMachine>();
		MachineState oPointEnded = state(EndPoint.transform, "pointEnded");
		MachineState oHandBack = state(EndPoint.transform, "handBack");
		timed(oPointEnded, POINT_PAUSE, oHandBack);
		add<SceneCall>(oHandBack).m_oCall = NextPoint;
		// EndPoint and EndSet start disabled, and NextPoint turns EndPoint off again before
		// turning Game on.
		EndPoint.enabled = false;

		// The end-of-set and end-of-match screens' buttons (InGameUI's events): the next set, a rematch, the main menu
		EndSet = new GameObject("EndSet").AddComponent<StateMachine>();
		EndSetUpdater oUpdater = state(EndSet.transform, "setEnded").gameObject.AddComponent<EndSetUpdater>();
		EndGameMenu oMenu = add<EndGameMenu>(oUpdater);
		EndSet.enabled = false;
		// The end-screen events are listened for on EndSet: Continue restarts the updater, Rematch
		// restarts the match and then the updater, and BackToMenu goes to the menu.
		TestHost.Listen(EndSet.transform, "ContinuePressed", oUpdater.restart);
		TestHost.Listen(EndSet.transform, "RematchPressed", () => { Match.restart(); oUpdater.restart(); });
		TestHost.Listen(EndSet.transform, "BackToMenuPressed", oMenu.BackToMenu);
	}

	/// <summary>Stands in for the scene's PlayMaker action that calls a method when its state starts.</summary>
	public class SceneCall : TimedEvent
	{
		/// <summary>
		/// Must be set before the state plays; if it is null, play throws NullReferenceException.
		/// </summary>
		public Action m_oCall;

		public override void play()
		{
			// The base play runs first, then the stored call.
			base.play();
			m_oCall();
		}
	}

	//-----------------------------------------------------------
	// Small builders

	static T add<T>(Component _oOn) where T : Component
	{
		// The component goes on the given component's GameObject.
		return _oOn.gameObject.AddComponent<T>();
	}

	static FENVERIXVector2 range(float _fMin, float _fMax)
	{
		// The min and max become x and y of the wrapped Vector2.
		return new FENVERIXVector2(new Vector2(_fMin, _fMax));
	}

	static MachineState state(Transform _oParent, string _sName)
	{
		// A state's name is its object name, which getState in Act looks up.
		return TestHost.Add<MachineState>(_oParent, _sName);
	}

	static TransitionTimed timed(MachineState _oState, float _fTime, MachineState _oTarget)
	{
		TransitionTimed oTimed = add<TransitionTimed>(_oState);
		oTimed.m_fTime = _fTime;
		oTimed.m_oTargetState = _oTarget;
		return oTimed;
	}

	static void onAction(MachineState _oState, string _sAction, MachineState _oTarget)
	{
		// The transition fires on the named Rewired action.
		TransitionOnRewiredAction oPress = add<TransitionOnRewiredAction>(_oState);
		oPress.m_sAction = _sAction;
		oPress.m_oTargetState = _oTarget;
	}

	static GameObject point(GameObject _oParent, string _sName, float _fX, float _fY, float _fZ)
	{
		GameObject go = TestHost.Child(_oParent.transform, _sName);
		// This sets the world position, not the local one.
		go.transform.position = new Vector3(_fX, _fY, _fZ);
		return go;
	}

	static GameObject formation(GameObject _oParent, string _sName, Vector3 _v0, Vector3 _v1)
	{
		GameObject go = TestHost.Child(_oParent.transform, _sName);
		// Both slots are set by world position.
		TestHost.Child(go.transform, "0").transform.position = _v0;
		TestHost.Child(go.transform, "1").transform.position = _v1;
		return go;
	}

	static TextMeshPro text(GameObject _oParent, string _sName)
	{
		return TestHost.Add<TextMeshPro>(_oParent.transform, _sName);
	}

	static InGameUI.InGameMessage message(GameObject _oParent, string _sName, eMatchMessageType _eType)
	{
		GameObject go = TestHost.Child(_oParent.transform, _sName);
		go.AddComponent<Animator>();
		go.SetActive(false);
		// The Animator and TextMeshPro are added to an object that is already inactive.
		return new InGameUI.InGameMessage { m_messageType = _eType, m_gameObject = go, m_text = go.AddComponent<TextMeshPro>() };
	}
}
