/*
 * Menu state that places tournament players, one per step, into numbered team slots, two players
 * per team. A marker points at an unassigned player. Left and right move the marker, submit fills
 * the next slot with that player, cancel undoes the last slot, and start or random fill all
 * remaining slots. A team count of 4 uses the '8' spots; any other count uses the '16' spots. When
 * every slot is full, submit or start goes to m_nextState.
 */
using UnityEngine;

public class TournamentTeamSelectionBehavior : StateBehavior {

	public Transform [] m_players;
	public Transform [] m_playerNames;
	public Animator [] m_animators;

	public Transform [] m_playersWaiting16;
	public Transform [] m_playerNamesWaiting16;
	public Transform [] m_playersInTeam16;
	public Transform [] m_playerNamesInTeam16;
	public GameObject [] m_teams16;
	public GameObject [] m_shadows16;

	public Transform [] m_playersWaiting8;
	public Transform [] m_playerNamesWaiting8;
	public Transform [] m_playersInTeam8;
	public Transform [] m_playerNamesInTeam8;
	public GameObject [] m_teams8;
	public GameObject [] m_shadows8;

	public Transform m_playerMarker;
	public GameObject m_continueText;

	public Vector3 m_playerMarkerDelta;
	public Vector3 m_playerMarkerDelta8;
	public Vector3 m_playerMarkerDelta8Init;

	public MachineState m_nextState;
	public MachineState m_prevState;

	public string m_animationSelecting;
	public string m_animationSelected;

	Vector3 m_playerMarkerInitPos;

	/// <summary>
	/// Indexed by player; true while that player holds a slot.
	/// </summary>
	bool [] m_playerInTeamFlags;

	/// <summary>
	/// Next slot to fill; equals m_playerCount once all slots are filled.
	/// </summary>
	int m_currentSlot;
	int m_currentPlayer;
	int m_playerCount;

	bool m_activateButton = false;
	bool m_assigningAll = false;

	/// <summary>
	/// False after the first activation, so returning from the next state keeps the assignments;
	/// Back sets it again.
	/// </summary>
	bool m_initPage = true;

	protected override void Awake() {
		base.Awake();
		m_playerMarkerInitPos = m_playerMarker.position;
	}

	/// <summary>
	/// A fresh entry puts every player at its waiting spot and clears all assignments. It shows the
	/// '8' teams and shadows for 4 teams and the '16' ones for 8 teams. A re-entry keeps the
	/// assignments and leaves enabling Continue to the next update.
	/// </summary>
	public override void activate() {
		base.activate();

		if( m_initPage ) {

			m_playerCount = SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount*2;

			for( int i=0; i<m_playerCount; i++ ) {

				if( SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount == 4 ) {
					UnityUtils.SetValues( m_players[i], m_playersWaiting8[i] );
					m_playerNames[i].SetParent( m_playerNamesWaiting8[i], false );
				} else {
					UnityUtils.SetValues( m_players[i], m_playersWaiting16[i] );
					m_playerNames[i].SetParent( m_playerNamesWaiting16[i], false );
				}
			
			}

			for( int i=0; i<m_teams16.Length; i++ ) {
				m_teams16[i].SetActive( SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount == 8 );
			}
			for( int i=0; i<m_teams8.Length; i++ ) {
				m_teams8[i].SetActive( SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount == 4 );
			}
			for( int i=0; i<m_shadows16.Length; i++ ) {
				m_shadows16[i].SetActive( SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount == 8 );
			}
			for( int i=0; i<m_shadows8.Length; i++ ) {
				m_shadows8[i].SetActive( SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount == 4 );
			}
		
			m_currentPlayer = 0;
			m_currentSlot = 0;

			m_playerInTeamFlags = new bool[m_playerCount];
			m_playerMarker.position = m_playerMarkerInitPos;

			SetContinueEnabled( false );
			UpdatePlayerMarker();
	
		} else {
			m_activateButton = true;
		}

		// Runs on both paths, so every player, assigned or not, replays the selecting animation.
		for( int i=0; i<m_playerCount; i++ ) {
			m_players[i].gameObject.SetActive( true );
			m_playerNames[i].gameObject.SetActive( true );
			m_animators[i].Play( m_animationSelecting );
		}

		m_initPage = false;
	}

	public override void update() {
		base.update();
		
		if( m_activateButton ) {
			m_activateButton = false;
			SetContinueEnabled( true );
		}

		// Cancel leaves the state only when no slot is filled; otherwise it undoes the last slot.
		if( m_currentSlot == 0 && SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UICancel" ) ) {
			Back();
			return;
		} else if( m_currentSlot == m_playerCount ) {
			if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UISubmit" ) ||
			    SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UIStart" ) ) {
				Next();
				return;
			} else if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UICancel" ) ) {
				PlayerCancelled();
				return;
			}
		} else {

			bool lSelectedChangedPlayer = false;

			if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UIStart" ) ) {
				AudioHelper.PlayUISelect();
				AutoAssignLeftPlayers();
			} else if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UIRandom" ) ) {
				AudioHelper.PlayUISelect();
				RandomizeLeftPlayers();
			} else if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating( "UILeft" ) ) {
				int lPlayer = GetAvailablePlayer( -1 );			
				if( lPlayer != m_currentPlayer ) {
					AudioHelper.PlayUIMove();
					m_currentPlayer = lPlayer;
					lSelectedChangedPlayer = true;
				}
			} else if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating( "UIRight" ) ) {
				int lPlayer = GetAvailablePlayer( 1 );
				if( lPlayer != m_currentPlayer ) {
					AudioHelper.PlayUIMove();
					m_currentPlayer = lPlayer;
					lSelectedChangedPlayer = true;
				}
			} else if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UISubmit" ) ) {
				PlayerSelected();
			} else if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UICancel" ) ) {
				PlayerCancelled();
			} 
		
			if( lSelectedChangedPlayer ) {
				UpdatePlayerMarker();
			}
			
		}
	}

	/// <summary>
	/// Steps from the current player by delta, then twice delta, and so on, wrapping around, and
	/// returns the first unassigned player, or -1 if none is found. Example: with 8 players,
	/// current player 6 and delta 1, it checks 7, then 0, then 1.
	/// </summary>
	int GetAvailablePlayer( int delta ) {
		for( int i=0; i<m_playerCount; i++ ) {
			int lPlayer = (m_currentPlayer + delta * (i+1) + m_playerCount) % m_playerCount;
			if( !m_playerInTeamFlags[ lPlayer ] ) return lPlayer;
		}
		return -1;
	}

	/// <summary>
	/// Example: player 3 in the 4-team layout sits at the start position plus
	/// m_playerMarkerDelta8Init plus 3 × m_playerMarkerDelta8.
	/// </summary>
	void UpdatePlayerMarker() {
		if( SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount == 4 ) {
			m_playerMarker.position = m_playerMarkerInitPos + m_playerMarkerDelta8Init + m_playerMarkerDelta8 * m_currentPlayer;
		} else {
			m_playerMarker.position = m_playerMarkerInitPos + m_playerMarkerDelta * m_currentPlayer;
		}

	}

	/// <summary>
	/// PlayerSelected moves the marker to the next free player after each step. So this fills the
	/// remaining slots in player order from the marker, with the per-player sound muted.
	/// </summary>
	void AutoAssignLeftPlayers() {
		m_assigningAll = true;
		for( int i=m_currentSlot; i<m_playerCount; i++ ) {
			PlayerSelected();
		}
		m_assigningAll = false;
	}

	void RandomizeLeftPlayers() {
		m_assigningAll = true;
		for( int i=m_currentSlot; i<m_playerCount; i++ ) {
			// Before each assignment the marker jumps by a random step, whose range shrinks as
			// slots fill.
			m_currentPlayer = GetAvailablePlayer( RandomUtils.getInt( "tournament", 0, m_playerCount-m_currentSlot ) );
			PlayerSelected();
		}
		m_assigningAll = false;
	}

	/// <summary>
	/// Stores the player in the current slot, moves its model and name to that slot and hides the
	/// slot's shadow. After the last slot the marker hides and Continue is enabled; otherwise the
	/// marker moves to the next free player.
	/// </summary>
	void PlayerSelected() {
		SceneSingleton<GameCommon>.Instance.SetTournamentTeamSlot( m_currentSlot, m_currentPlayer );

		if( SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount == 4 ) {
			UnityUtils.SetValues( m_players[m_currentPlayer], m_playersInTeam8[m_currentSlot] );
			m_playerNames[m_currentPlayer].SetParent( m_playerNamesInTeam8[m_currentSlot], false );
	
			m_shadows8[m_currentSlot].SetActive( false );
		} else {
			UnityUtils.SetValues( m_players[m_currentPlayer], m_playersInTeam16[m_currentSlot] );
			m_playerNames[m_currentPlayer].SetParent( m_playerNamesInTeam16[m_currentSlot], false );
	
			m_shadows16[m_currentSlot].SetActive( false );
		}

		m_playerInTeamFlags[m_currentPlayer] = true;

		m_animators[m_currentPlayer].Play( m_animationSelected );

		m_currentSlot++;

		if( m_currentSlot == m_playerCount ) {
			m_playerMarker.gameObject.SetActive( false );
			SetContinueEnabled( true );
		} else {
			m_currentPlayer = GetAvailablePlayer( 1 );
			UpdatePlayerMarker();
		}

		if( !m_assigningAll ) {
			AudioHelper.PlayUISelect();
		}

	}

	/// <summary>
	/// Reached only with at least one slot filled. Takes back the player of the previous slot and
	/// returns it to its own waiting spot, since waiting spots are indexed by player and team spots
	/// by slot.
	/// </summary>
	void PlayerCancelled() {
		m_currentSlot--;

		int lPlayer = SceneSingleton<GameCommon>.Instance.GetTournamentTeamSlot( m_currentSlot );

		if( m_currentSlot+1 == m_playerCount ) {
			m_playerMarker.gameObject.SetActive( true );
			SetContinueEnabled( false );
		}

		m_currentPlayer = lPlayer;
		m_animators[m_currentPlayer].Play( m_animationSelecting );
		m_playerInTeamFlags[lPlayer] = false;

		if( SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount == 4 ) {
			UnityUtils.SetValues( m_players[lPlayer], m_playersWaiting8[lPlayer] );
			m_playerNames[lPlayer].SetParent( m_playerNamesWaiting8[lPlayer], false );

			m_shadows8[m_currentSlot].SetActive( true );
		} else {
			UnityUtils.SetValues( m_players[lPlayer], m_playersWaiting16[lPlayer] );
			m_playerNames[lPlayer].SetParent( m_playerNamesWaiting16[lPlayer], false );

			m_shadows16[m_currentSlot].SetActive( true );
		}

		UpdatePlayerMarker();

		AudioHelper.PlayUIBack();
	}

	void Next() {
		AudioHelper.PlayUISelect();
		m_oOwnerMachine.changeGlobalState(m_nextState);
	}

	void Back() {
		AudioHelper.PlayUIBack();
		// Makes the next activation reset all assignments.
		m_initPage = true;
		m_oOwnerMachine.changeGlobalState(m_prevState);
	}

	void SetContinueEnabled( bool value ) {
		m_continueText.SetActive( value );
		if( value ) {
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject( m_continueText.GetComponentInChildren<UnityEngine.UI.Button>().gameObject );
		}
	}

}
