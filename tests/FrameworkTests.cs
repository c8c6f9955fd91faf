// Issue 2: the state-machine framework (J23), the event bus (J22), the weighted pick (J26) and the
// ball's parabola (J11, pure part).
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
	/// <summary>
	/// The machine object stays inactive while its states and behaviours are added, so nothing
	/// starts until SetActive(true). The intro state shows the panel, fires "IntroHalfway" after
	/// 0.5 s, keeps the sign turned toward the camera and moves to main after 1 s.
	/// </summary>
	[Fact]
	public void MachineEntersStatesPlaysEventsUpdatesBehavioursAndMovesOn()
	{
		TestHost.Reset();
		new GameObject("events").AddComponent<EventManager>();
		GameObject oCamera = new GameObject("camera") { tag = "MainCamera" };
		oCamera.AddComponent<Camera>();
		GameObject oPanel = new GameObject("panel");
		oPanel.SetActive(false);
		GameObject oSign = new GameObject("sign");

		GameObject oMachine = TestHost.Inactive("menu");
		StateMachine oSM = oMachine.AddComponent<StateMachine>();
		GameObject oIntro = TestHost.Child(oMachine.transform, "intro");
		oIntro.AddComponent<MachineState>();
		ActivateObject oShow = oIntro.AddComponent<ActivateObject>();
		oShow.m_oObject = oPanel;
		TriggerEvent oLater = oIntro.AddComponent<TriggerEvent>();
		oLater.m_sEvent = "IntroHalfway";
		oLater.m_fTime = 0.5f;
		BillboardUpdater oBillboard = oIntro.AddComponent<BillboardUpdater>();
		oBillboard.m_oTarget = new FENVERIXTransform { m_oT = oSign.transform };
		GameObject oMain = TestHost.Child(oMachine.transform, "main");
		MachineState oMainState = oMain.AddComponent<MachineState>();
		TriggerEvent oEnterMain = oMain.AddComponent<TriggerEvent>();
		oEnterMain.m_sEvent = "MainEntered";
		TransitionTimed oTimed = oIntro.AddComponent<TransitionTimed>();
		oTimed.m_fTime = 1f;
		oTimed.m_oTargetState = oMainState;
		oMachine.SetActive(true);

		List<string> asEvents = new List<string>();
		// The listeners are registered after activation but before the first frame. Only events
		// fired from the first frame onward are recorded.
		EventManager.Instance.StartListening("IntroHalfway", () => asEvents.Add("IntroHalfway"));
		EventManager.Instance.StartListening("MainEntered", () => asEvents.Add("MainEntered"));

		// After 0.1 s the intro state has been entered, which shows the panel. Its 0.5 s event has
		// not fired yet.
		EngineHost.RunFrame(0.1f);
		Assert.True(oPanel.activeSelf);
		Assert.Empty(asEvents);
		// With the sign at the origin and the camera at x = 10, the sign must turn so that its
		// forward axis points along +x, toward the camera.
		oCamera.transform.position = new Vector3(10, 0, 0);
		EngineHost.RunFrame(0.1f);
		Assert.True(Vector3.Distance(oSign.transform.forward, Vector3.right) < 0.01f);

		// The clock reaches 0.1 + 0.1 + 0.45 = 0.65 s. That is past the 0.5 s event and short of
		// the 1 s transition.
		EngineHost.RunFor(0.45f, 0.1f);
		Assert.Equal(new[] { "IntroHalfway" }, asEvents);
		// At 1.15 s the timed transition has moved the machine to main. Main's TriggerEvent has
		// fired by then, after IntroHalfway.
		EngineHost.RunFor(0.5f, 0.1f);
		Assert.Equal(new[] { "IntroHalfway", "MainEntered" }, asEvents);
		Assert.Same(oMainState, oSM.m_oCurrentState);

		// The panel is hidden first so the next assertion proves that re-entering intro shows it
		// again. changeGlobalState by name takes effect at once, without a frame.
		oPanel.SetActive(false);
		oSM.changeGlobalState("intro");
		Assert.True(oPanel.activeSelf);
		Assert.Equal("intro", oSM.m_oCurrentState.name);
	}

	[Fact]
	public void SubStatesFollowTheirParentAndFinishedStateTakesItsTransition()
	{
		TestHost.Reset();
		GameObject oMachine = TestHost.Inactive("tutorial");
		StateMachine oSM = oMachine.AddComponent<StateMachine>();
		GameObject oLesson = TestHost.Child(oMachine.transform, "lesson");
		MachineState oLessonState = oLesson.AddComponent<MachineState>();
		StateBehavior oStep = TestHost.Add<StateBehavior>(oLesson.transform, "parts");
		oStep.gameObject.AddComponent<FENVERIXPlaceholder>().m_iType = eFENVERIXComponent.Behavior;
		StateTransition oOnFinished = oLesson.AddComponent<StateTransition>();
		MachineState oFirst = TestHost.Add<MachineState>(oLesson.transform, "first");
		MachineState oSecond = TestHost.Add<MachineState>(oLesson.transform, "second");
		MachineState oDone = TestHost.Add<MachineState>(oMachine.transform, "done");
		oOnFinished.m_oTargetState = oDone;
		oMachine.SetActive(true);

		// Entering lesson also enters its first sub-state. The second sub-state stays off.
		EngineHost.RunFrame();
		Assert.True(oLessonState.isActive() && oFirst.isActive() && !oSecond.isActive());
		// Switching between sibling sub-states leaves the parent lesson active.
		oSM.changeState(oSecond, false);
		Assert.True(oLessonState.isActive() && !oFirst.isActive() && oSecond.isActive());

		// Flagging the behaviour as just finished lets the lesson's transition fire on the next
		// frame. Lesson and its current sub-state are both left.
		oStep.m_bJustFinished = true;
		EngineHost.RunFrame();
		Assert.True(oDone.isActive());
		Assert.False(oLessonState.isActive() || oSecond.isActive());
	}

	[Fact]
	public void EventBusCallsListenersUntilTheyStop()
	{
		TestHost.Reset();
		new GameObject("events").AddComponent<EventManager>();
		int iCalls = 0;
		// The delegate is kept in a variable because StopListening must be given the same instance
		// that was registered.
		UnityEngine.Events.UnityAction oListener = () => iCalls++;
		EventManager.Instance.StartListening("Ping", oListener);
		EventManager.Instance.TriggerEvent("Ping");
		// An event with no listeners must not reach Ping's listener.
		EventManager.Instance.TriggerEvent("Other");
		EventManager.Instance.StopListening("Ping", oListener);
		EventManager.Instance.TriggerEvent("Ping");
		// Only the first Ping counts: one before the listener stops, none from "Other", none
		// after.
		Assert.Equal(1, iCalls);
	}

	[Fact]
	public void WeightedPicksFollowTheWeights()
	{
		TestHost.Reset();
		// A fixed seed keeps the 2000 picks the same on every run.
		Random.InitState(7);
		GameObject oRare = new GameObject("rare"), oCommon = new GameObject("common");
		// The selector is filled while inactive, so the list is complete before the component is
		// enabled.
		GameObject oSelectorObject = TestHost.Inactive("selector");
		GameObjectSelector oSelector = oSelectorObject.AddComponent<GameObjectSelector>();
		oSelector.m_aoObjectProbabilities.Add(new ObjectProbability { m_oObject = oRare, m_fWeight = 1 });
		oSelector.m_aoObjectProbabilities.Add(new ObjectProbability { m_oObject = oCommon, m_fWeight = 9 });
		oSelectorObject.SetActive(true);
		int iCommon = 0;
		for (int i = 0; i < 2000; i++) iCommon += oSelector.getRandom() == oCommon ? 1 : 0;
		// With weights 1 and 9, the expected count is 9/10 × 2000 = 1800. The range allows 100
		// picks either way.
		Assert.InRange(iCommon, 1700, 1900);
	}

	[Fact]
	public void InitialVelocityLandsOnTheTargetAndTheEntityFliesAlongIt()
	{
		TestHost.Reset();
		Vector3 vOrigin = new Vector3(-6, 2, 1), vTarget = new Vector3(5, 0.3f, -2);
		const float fTime = 1.2f, fGravity = -9.8f, fFriction = 0.5f, fMass = 1f;
		// The velocity is solved for a 1.2 s flight under gravity -9.8, with no extra force and
		// friction 0.5 over mass 1. The last argument is 0.5 / 1 = 0.5.
		Vector3 vVelocity = ParabolaUtils.getInitialVelocity(vOrigin, vTarget, fTime, fGravity, Vector3.zero, fMass, fFriction, fFriction / fMass);

		GameObject oBall = TestHost.Inactive("ball");
		GameEntity oEntity = oBall.AddComponent<GameEntity>();
		oEntity.m_fFriction = fFriction;
		oEntity.m_fMass = fMass;
		GameObject oFlying = TestHost.Child(oBall.transform, "flying");
		oFlying.AddComponent<MachineState>();
		oFlying.AddComponent<MoveEntityInAir>();
		oBall.transform.position = vOrigin;
		oBall.SetActive(true);
		oEntity.m_vVelocity = vVelocity;
		// A zero-length frame enters the flying state without moving the ball.
		EngineHost.RunFrame(0f);
		// where the flight meets a point (given 1 below the target, 1 up) or another entity drifting on its own force
		MoveEntityInAir oInAir = oFlying.GetComponent<MoveEntityInAir>();
		Assert.InRange(oInAir.collideWithStaticAt(vTarget - Vector3.up, 0.3f, Vector3.up), fTime - 0.1f, fTime + 0.1f);
		GameEntity oOther = new GameObject("other").AddComponent<GameEntity>();
		oOther.m_fGravity = 0f;
		oOther.m_fFrictionMass = 0.5f;
		oOther.m_vForce = new Vector3(0f, 0f, 5f);	// drifts 1.49 along z in fTime
		// The other entity starts 1 below the target and 1.49 behind it in z. After drifting for
		// fTime it sits right under the target, so both checks expect a hit near 1.2 s.
		oOther.transform.position = vTarget + new Vector3(0f, -1f, -1.49f);
		Assert.InRange(oInAir.collideAt(oOther, 0.3f, Vector3.up), fTime - 0.1f, fTime + 0.1f);

		// The flight is stepped in 1200 frames of 1 ms each, which adds up to exactly fTime. The
		// ball must then end within 0.05 of the target.
		for (int i = 0; i < 1200; i++) EngineHost.RunFrame(fTime / 1200);
		Assert.True(Vector3.Distance(oBall.transform.position, vTarget) < 0.05f, oBall.transform.position.ToString());

		// This call asks for a 20 s flight and passes an extra argument of 100. The test checks
		// only that the resulting speed is at most 20.
		Vector3 vFixedSpeed = ParabolaUtils.getInitialVelocity(vOrigin, vTarget, 20f, fGravity, Vector3.zero, fMass, fFriction, fFriction / fMass, 100);
		Assert.InRange(vFixedSpeed.magnitude, 0f, 20f);
	}
}
