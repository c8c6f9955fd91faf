/*
 * A volleyball player: a state machine that MatchManager updates. Its states run in regions that
 * switch independently: the game region (m_oStatesParent: "serve", "playing", "endMatch"), the
 * actions (the PlayerActions slots: wait, move, hits, jumps...) and the AI states (m_oAIStateIdle
 * and its siblings). A human (team Players with a controller index) is driven by the input parts
 * under it (Rewired transitions and stick readers), which get its controller index; an AI is
 * driven by AIUtils through changeActionWithReaction.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerEntity : GameEntity
{
	public int m_iPlayerIndex = -1;							//!< Controller of the human driving it (-1: AI)
	public string PlayerName { get; set; }

	[HideInInspector]
	public ePlayerMood m_iMood;
	[HideInInspector]
	public eHitType m_iHitType;

	public PlayerStats m_oStats = new PlayerStats();
	public PlayerActions m_oActions;
	public BallTarget m_oBallTarget;						//!< Where this player aims and what its last shot will do
	public Avatar m_oAvatar;
	public Transform m_oVisualToScale;

	public FENVERIXVector2 m_vShotDirection = new FENVERIXVector2();
	public FENVERIXVector2 m_vMoveVector = new FENVERIXVector2();

	[HideInInspector]
	public float m_fReadyToDoStuffAt;						//!< Game time when the current busy action (dive, throw, hit...) is over
	[HideInInspector]
	public Vector3 m_vReadyPosition;						//!< Where it will be then
	[HideInInspector]
	public bool m_bGoingOutside;							//!< Already on its way round the net corner this point
	[HideInInspector]
	public List<AIStep> m_aoSteps = new List<AIStep>();
	[HideInInspector]
	public eAISequence m_iSequence;

	public MachineState m_oStatesParent;					//!< Game region
	public MachineState m_oStateTakeout;					//!< Its serve state
	public MachineState m_oStatePlaying;					//!< Its playing state
	public MachineState m_oAIStateIdle;
	public TransitionTimed m_oAIMoveTimedTransition;		//!< Transition of the wait-reaction action to the action ordered after a reaction
	public TransitionTimed m_oAIAirTimedTransition;			//!< Transition of the AI's wait in the air to its hit

	bool m_bAutomated;

	public override void Awake()
	{
		base.Awake();
		if (m_oActions == null)
		{
			m_oActions = GetComponent<PlayerActions>();
		}
		if (m_oAvatar == null)
		{
			m_oAvatar = GetComponent<Avatar>();
		}
	}

	protected override bool updatesItself
	{
		get { return false; }
	}

	public override void initialize()
	{
		base.initialize();
		m_vReadyPosition = transform.position;
		applyControl();
	}

	/// <summary>Hands the player to its human (team Players with a controller index) or to the AI, dropping what it was doing.</summary>
	public void initializePlayerOrAI()
	{
		m_bAutomated = false;
		applyControl();
		stopActions();
	}

	public void initializeTutorial(bool _bPlayerOrAI)
	{
		m_iTeam = _bPlayerOrAI ? eTeam.Players : eTeam.AIs;
		if (!_bPlayerOrAI)
		{
			m_iPlayerIndex = -1;
		}
		initialize();
		initializePlayerOrAI();
	}

	/// <summary>With true a human's input is left out and its actions run on their own; false gives them back.</summary>
	public void automateActions(bool _bValue)
	{
		m_bAutomated = _bValue;
		applyControl();
	}

	void applyControl()
	{
		bool bInput = m_iTeam == eTeam.Players && m_iPlayerIndex >= 0 && !m_bAutomated;
		foreach (TransitionOnRewiredAction oPart in GetComponentsInChildren<TransitionOnRewiredAction>(true))
		{
			oPart.m_iPlayer = m_iPlayerIndex;
			oPart.enabled = bInput;
		}
		foreach (TransitionOnRewiredActionReleased oPart in GetComponentsInChildren<TransitionOnRewiredActionReleased>(true))
		{
			oPart.m_iPlayer = m_iPlayerIndex;
			oPart.enabled = bInput;
		}
		foreach (UpdateRewiredTwoAxis oPart in GetComponentsInChildren<UpdateRewiredTwoAxis>(true))
		{
			oPart.m_iPlayer = m_iPlayerIndex;
			oPart.enabled = bInput;
		}
	}

	public void preResetPoint()
	{
		stopActions();
		m_vVelocity = Vector3.zero;
		m_bGoingOutside = false;
	}

	public void postResetPoint()
	{
		m_vReadyPosition = transform.position;
		m_fReadyToDoStuffAt = StateMachineSingleton<MatchManager>.Instance.m_fGameTime;
	}

	/// <summary>Drops the current action and any pending one and stands waiting.</summary>
	public void stopActions()
	{
		changeAction(m_oActions.m_oWait, true);
		changeAIState(m_oAIStateIdle);
	}

	public void changeGameState(string _sState, bool _bForce)
	{
		changeState(getState(_sState), _bForce);
	}

	/// <summary>_oParent is the region of _oTarget; the target's path says which region changes.</summary>
	public void changeState(MachineState _oParent, MachineState _oTarget, bool _bForce)
	{
		changeState(_oTarget, _bForce);
	}

	public void changeAction(MachineState _oAction, bool _bForce)
	{
		changeState(_oAction, _bForce);
	}

	/// <summary>
	/// Starts the action after a reaction time (a negative one is the player's own) spent in the wait-reaction action.
	/// An AI sent to try a hit first runs to where the last shot comes down to be played.
	/// </summary>
	public void changeActionWithReaction(MachineState _oAction, float _fReaction)
	{
		if (m_iTeam == eTeam.AIs && (_oAction == m_oActions.m_oTryHit || _oAction == m_oActions.m_oTryPass || _oAction == m_oActions.m_oTryAlt))
		{
			Vector3 vDestination = StateMachineSingleton<MatchManager>.Instance.m_oLastBallTarget.m_vDiveHitPosition;
			m_oActions.m_oMove.setStateData(_oAction, this.toReachPoint(vDestination), (vDestination - transform.position).toYAt(0f).normalized);
			_oAction = m_oActions.m_oMove;
		}
		if (_fReaction < 0f)
		{
			_fReaction = getReactionTime(0);
		}
		if (_fReaction <= 0f)
		{
			changeAction(_oAction, true);
			return;
		}
		m_oAIMoveTimedTransition.m_oTargetState = _oAction;
		m_oAIMoveTimedTransition.setTime(_fReaction);
		changeAction(m_oActions.m_oWaitReaction, true);
	}

	public void changeAIState(MachineState _oState)
	{
		changeState(_oState, false);
	}

	/// <summary>A reaction time from the player's range: 0 for a ball in play, 1 for a ball off the net.</summary>
	public float getReactionTime(int _iKind)
	{
		return UnityUtils.range(_iKind == 0 ? m_oStats.m_fAIReactionTime.getValue() : m_oStats.m_fAINetReactionTime.getValue());
	}

	public float getTimeUntilReady()
	{
		return Mathf.Max(0f, m_fReadyToDoStuffAt - StateMachineSingleton<MatchManager>.Instance.m_fGameTime);
	}

	public bool isReady()
	{
		return getTimeUntilReady() <= 0f;
	}

	public bool isInAir()
	{
		return isIn(m_oActions.m_oJump) || isIn(m_oActions.m_oAir) || isIn(m_oActions.m_oAirHit) || isIn(m_oActions.m_oAirPass) || isIn(m_oActions.m_oAirAlt);
	}

	public bool isThrowingOrDiving()
	{
		return isIn(m_oActions.m_oThrow) || isIn(m_oActions.m_oDive);
	}

	static bool isIn(MachineState _oState)
	{
		return _oState != null && _oState.isActive();
	}
}
