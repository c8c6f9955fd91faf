/*
 * The game's input over Rewired. The game's player indexes are slots (0 to 3): while joining is
 * allowed, a Rewired player (a pad, or the keyboard's "Keyboard1") that presses a join action
 * takes the first free slot, and that slot is the joining index. The menu player is the first
 * joined one still in, or "Keyboard1" when nobody has joined. Reads of a slot that nobody holds,
 * and of locked inputs, give nothing pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;

public class RewiredManager : SceneSingleton<RewiredManager>
{
	public enum eLockLevel
	{
		PlayerControls,		//!< The actions of the player's "Default" maps (moving and playing), not the menu ones
	}

	public const int MAX_PLAYERS = 4;

	public string[] m_asJoinActions = { "UISubmit", "UIStart" };	//!< Pressing one of these joins
	public string m_sKeyboardPlayer = "Keyboard1";					//!< Menu player while nobody has joined

	[HideInInspector]
	public bool m_bVibrationEnabled = true;

	Player[] m_aoSlots = new Player[MAX_PLAYERS];
	List<int> m_aiJoinOrder = new List<int>();
	int m_iJoiningPlayerIndex = -1;
	int m_iMaxPlayers = MAX_PLAYERS;
	bool m_bAllowJoining;
	bool m_bRequirePlayingPlayers;

	float m_fLockedUntil;
	HashSet<string>[] m_aoLockReleased = new HashSet<string>[MAX_PLAYERS];	//!< Per locked slot, the actions released since the lock
	Dictionary<string, float>[] m_aoLastPress = new Dictionary<string, float>[MAX_PLAYERS];	//!< Per slot, action -> time of its last press (WasActionPressed)

	public override void Awake()
	{
		base.Awake();
		for (int i = 0; i < MAX_PLAYERS; ++i)
		{
			m_aoLastPress[i] = new Dictionary<string, float>();
		}
		SceneManager.sceneLoaded += onSceneLoaded;
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= onSceneLoaded;
	}

	/// <summary>A player limit (SetMaxPlayers) holds for the scene that set it.</summary>
	void onSceneLoaded(Scene _oScene, LoadSceneMode _eMode)
	{
		m_iMaxPlayers = MAX_PLAYERS;
	}

	void Update()
	{
		// A player whose controllers are all gone leaves, unless playing players are required
		if (!m_bRequirePlayingPlayers)
		{
			for (int i = 0; i < MAX_PLAYERS; ++i)
			{
				if (m_aoSlots[i] != null && m_aoSlots[i].controllers.joystickCount == 0 && !m_aoSlots[i].controllers.hasKeyboard)
				{
					PlayerLeaves(i);
				}
			}
		}

		if (m_bAllowJoining && Time.unscaledTime >= m_fLockedUntil)
		{
			foreach (Player oPlayer in ReInput.players.GetPlayers())
			{
				if (GetPlayerCount() >= m_iMaxPlayers)
				{
					break;
				}
				if (getSlot(oPlayer) < 0 && isJoinPressed(oPlayer))
				{
					join(oPlayer);
				}
			}
		}

		for (int i = 0; i < MAX_PLAYERS; ++i)
		{
			foreach (string sAction in new List<string>(m_aoLastPress[i].Keys))
			{
				if (m_aoSlots[i] != null && m_aoSlots[i].GetButtonDown(sAction))
				{
					m_aoLastPress[i][sAction] = Time.time;
				}
			}
		}
	}

	bool isJoinPressed(Player _oPlayer)
	{
		foreach (string sAction in m_asJoinActions)
		{
			if (_oPlayer.GetButtonDown(sAction))
			{
				return true;
			}
		}
		return false;
	}

	void join(Player _oPlayer)
	{
		for (int i = 0; i < MAX_PLAYERS; ++i)
		{
			if (m_aoSlots[i] == null)
			{
				m_aoSlots[i] = _oPlayer;
				m_aoLockReleased[i] = null;
				m_aiJoinOrder.Add(i);
				m_iJoiningPlayerIndex = i;
				return;
			}
		}
	}

	int getSlot(Player _oPlayer)
	{
		return System.Array.IndexOf(m_aoSlots, _oPlayer);
	}

	//-----------------------------------------------------------
	// Joining

	public void AllowPlayerJoining(bool _bAllow)
	{
		m_bAllowJoining = _bAllow;
	}

	/// <summary>While required, players stay in their slot even when their controller is gone.</summary>
	public void RequirePlayingPlayers(bool _bRequire)
	{
		m_bRequirePlayingPlayers = _bRequire;
	}

	public void SetMaxPlayers(int _iMax)
	{
		m_iMaxPlayers = _iMax;
	}

	public void PlayerLeaves(int _iPlayer)
	{
		if (GetPlayer(_iPlayer) == null)
		{
			return;
		}
		GetPlayer(_iPlayer).StopVibration();
		m_aoSlots[_iPlayer] = null;
		m_aoLockReleased[_iPlayer] = null;
		m_aiJoinOrder.Remove(_iPlayer);
	}

	public void ResetPlayingPlayers()
	{
		for (int i = 0; i < MAX_PLAYERS; ++i)
		{
			PlayerLeaves(i);
		}
		m_iJoiningPlayerIndex = -1;
	}

	public int GetPlayerCount()
	{
		return m_aiJoinOrder.Count;
	}

	public bool IsPlayerJoined(int _iPlayer)
	{
		return GetPlayer(_iPlayer) != null;
	}

	/// <summary>The slot of the player who joined last.</summary>
	public int GetJoiningPlayerIndex()
	{
		return m_iJoiningPlayerIndex;
	}

	/// <summary>The Rewired player in the slot, null when nobody holds it.</summary>
	public Player GetPlayer(int _iPlayer)
	{
		return _iPlayer >= 0 && _iPlayer < MAX_PLAYERS ? m_aoSlots[_iPlayer] : null;
	}

	//-----------------------------------------------------------
	// Menu player

	public bool HasMenuPlayer()
	{
		return m_aiJoinOrder.Count > 0;
	}

	/// <summary>The slot of the menu player, -1 while nobody has joined.</summary>
	public int GetMenuPlayerIndex()
	{
		return m_aiJoinOrder.Count > 0 ? m_aiJoinOrder[0] : -1;
	}

	public Player GetMenuPlayer()
	{
		return HasMenuPlayer() ? GetPlayer(GetMenuPlayerIndex()) : ReInput.players.GetPlayer(m_sKeyboardPlayer);
	}

	public bool GetMenuPlayerActionDown(string _sAction)
	{
		return !isLocked(GetMenuPlayerIndex(), GetMenuPlayer(), _sAction) && GetMenuPlayer().GetButtonDown(_sAction);
	}

	public bool GetMenuPlayerActionRepeating(string _sAction)
	{
		return !isLocked(GetMenuPlayerIndex(), GetMenuPlayer(), _sAction) && GetMenuPlayer().GetButtonRepeating(_sAction);
	}

	//-----------------------------------------------------------
	// Actions of a slot

	public bool GetAction(int _iPlayer, string _sAction)
	{
		Player oPlayer = GetPlayer(_iPlayer);
		return oPlayer != null && !isLocked(_iPlayer, oPlayer, _sAction) && oPlayer.GetButton(_sAction);
	}

	public bool GetActionDown(int _iPlayer, string _sAction)
	{
		Player oPlayer = GetPlayer(_iPlayer);
		return oPlayer != null && !isLocked(_iPlayer, oPlayer, _sAction) && oPlayer.GetButtonDown(_sAction);
	}

	public bool GetActionUp(int _iPlayer, string _sAction)
	{
		Player oPlayer = GetPlayer(_iPlayer);
		return oPlayer != null && !isLocked(_iPlayer, oPlayer, _sAction) && oPlayer.GetButtonUp(_sAction);
	}

	public bool GetActionRepeating(int _iPlayer, string _sAction)
	{
		Player oPlayer = GetPlayer(_iPlayer);
		return oPlayer != null && !isLocked(_iPlayer, oPlayer, _sAction) && oPlayer.GetButtonRepeating(_sAction);
	}

	/// <summary>
	/// True when the action was pressed within the last _fWindow seconds. Presses are recorded from the
	/// first time an action of a slot is asked for.
	/// </summary>
	public bool WasActionPressed(int _iPlayer, string _sAction, float _fWindow)
	{
		Player oPlayer = GetPlayer(_iPlayer);
		if (oPlayer == null)
		{
			return false;
		}
		float fLastPress;
		if (!m_aoLastPress[_iPlayer].TryGetValue(_sAction, out fLastPress))
		{
			fLastPress = float.NegativeInfinity;
			m_aoLastPress[_iPlayer].Add(_sAction, fLastPress);
		}
		return !isLocked(_iPlayer, oPlayer, _sAction) && (oPlayer.GetButtonDown(_sAction) || Time.time - fLastPress <= _fWindow);
	}

	public Vector2 GetLeftStickV2(int _iPlayer)
	{
		return GetStickV2(_iPlayer, "left horizontal", "left vertical");
	}

	public Vector2 GetStickV2(int _iPlayer, string _sHorizontal, string _sVertical)
	{
		Player oPlayer = GetPlayer(_iPlayer);
		if (oPlayer == null)
		{
			return Vector2.zero;
		}
		return new Vector2(isLocked(_iPlayer, oPlayer, _sHorizontal) ? 0f : oPlayer.GetAxis(_sHorizontal),
			isLocked(_iPlayer, oPlayer, _sVertical) ? 0f : oPlayer.GetAxis(_sVertical));
	}

	//-----------------------------------------------------------
	// Locks

	/// <summary>Every input reads as not pressed for that many real seconds.</summary>
	public void LockInputs(float _fSeconds)
	{
		m_fLockedUntil = Time.unscaledTime + _fSeconds;
	}

	/// <summary>The slot's actions of that level that are held now read as not pressed until they are released.</summary>
	public void LockPlayerInputs(eLockLevel _eLevel, int _iPlayer)
	{
		if (GetPlayer(_iPlayer) != null)
		{
			m_aoLockReleased[_iPlayer] = new HashSet<string>();
		}
	}

	bool isLocked(int _iPlayer, Player _oPlayer, string _sAction)
	{
		if (Time.unscaledTime < m_fLockedUntil)
		{
			return true;
		}
		HashSet<string> asReleased = _iPlayer >= 0 && _iPlayer < MAX_PLAYERS ? m_aoLockReleased[_iPlayer] : null;
		if (asReleased == null || asReleased.Contains(_sAction) || !isPlayerControl(_oPlayer, _sAction))
		{
			return false;
		}
		if (_oPlayer.GetButton(_sAction))
		{
			return true;
		}
		// Released now: free from here on, but its release belongs to the locked press
		asReleased.Add(_sAction);
		return _oPlayer.GetButtonUp(_sAction);
	}

	static bool isPlayerControl(Player _oPlayer, string _sAction)
	{
		foreach (ControllerMap oMap in _oPlayer.controllers.maps.GetAllMaps())
		{
			if (oMap.categoryName == "Default" && oMap.GetFirstElementMapWithAction(_sAction) != null)
			{
				return true;
			}
		}
		return false;
	}

	//-----------------------------------------------------------
	// Vibration

	/// <summary>Runs the slot's pad motor at _fIntensity (0 to 1) for _fDuration seconds, when vibration is on.</summary>
	public void setVibration(int _iPlayer, float _fIntensity, float _fDuration, bool _bStopOtherMotors)
	{
		Player oPlayer = GetPlayer(_iPlayer);
		if (m_bVibrationEnabled && oPlayer != null)
		{
			oPlayer.SetVibration(0, _fIntensity, _fDuration, _bStopOtherMotors);
		}
	}
}
