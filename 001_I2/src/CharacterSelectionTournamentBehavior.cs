/*
 * Runs the tournament character-selection screen, where each player slot from 0 to m_playerCount-1
 * picks an avatar in turn from a paged grid of m_maxCols × m_maxRows buttons. The flat avatar
 * index is always m_currentPage * cols * rows + m_cursorIndex. update reads menu input each frame,
 * moves that cursor and previews the avatar under it on the current slot. PlayerSelected stores
 * the choice in GameCommon and advances m_currentPlayer, and PlayerCancelled steps back and undoes
 * it. Once every slot is filled, the grid hides and the continue button takes focus until confirm
 * leads to nextState.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class CharacterSelectionTournamentBehavior : StateBehavior {
	public GameObject sourceButton;
	public Vector2 buttonDelta;
	public TextMeshPro marker;
	public Transform m_markerInRandom;
	public Avatar[] avatars;
	public Animator[] m_animators;
	public Transform[] avatarNamesRoot;
	public Transform avatarPos;
	public Transform namePos;
	public Transform[] avatarSelectedPos8;
	public Transform[] nameSelectedPos8;
	public GameObject[] m_shadows8;
	public GameObject m_bgs8;
	public Transform[] avatarSelectedPos16;
	public Transform[] nameSelectedPos16;
	public GameObject[] m_shadows16;
	public GameObject m_bgs16;
	public GameObject m_continueText;
	public MachineState nextState;
	public MachineState prevState;

	/// <summary>
	/// Read once in Awake to size m_buttons, so it must not change afterwards; the 3×3 default
	/// gives 9 avatars per page.
	/// </summary>
	public int m_maxCols = 3;
	public int m_maxRows = 3;

	public string m_animationSelecting;
	public string m_animationSelected;

	public PageMarker m_pageMarker;

	/// <summary>
	/// Per slot, the flat index of the chosen avatar, or -1 when the slot kept a randomized avatar;
	/// PlayerCancelled uses it to restore the cursor.
	/// </summary>
	private int[] m_playerAvatarIndex;
	 
	private List<string> m_allNames = new List<string>();
	private List<AvatarData> m_allAvatars = new List<AvatarData>();

	/// <summary>
	/// Indexed [column, row] and filled once by CreateButtons.
	/// </summary>
	private GameObject[ , ] m_buttons;
	private Vector3 m_markerInitPos;
	private int m_cursorIndex;
	private int m_currentPage;
	private int m_buttonCount;
	private int m_numPages;

	private TextMeshPro[] m_avatarNames;
	private TextMeshPro[] m_avatarCaptions;
	private int m_currentPlayer;
	/// <summary>
	/// Set again by Back, so re-entering after leaving does a full reset; otherwise activate only
	/// restores the already selected poses.
	/// </summary>
	private bool m_initPage = true;
	private bool m_activateButton;
	/// <summary>
	/// Makes the first update after activate refill the grid and snap the marker without animating
	/// the preview.
	/// </summary>
	private bool m_updateAfterEnable = true;
	private int m_playerCount;
	/// <summary>
	/// True while the current slot previews a randomized avatar instead of the one under the
	/// cursor; the marker then sits at m_markerInRandom.
	/// </summary>
	private bool m_showingRandom;
	private int m_lastAvatarIndex;

	/// <summary>
	/// Flat indices taken by non-random picks; only RandomizeLeftPlayers consults it to skip
	/// duplicates.
	/// </summary>
	private List<int> m_selectedAvatars = new List<int>();

	/// <summary>
	/// Mutes per-avatar move and select sounds while RandomizeLeftPlayers fills several slots in
	/// one frame.
	/// </summary>
	private bool m_randomizingAll;

	protected override void Awake() {
		base.Awake();
		// The array must exist before CreateButtons stores into it.
		m_buttons = new GameObject[ m_maxCols, m_maxRows ];
		// Position of cell (0,0); UpdateMarker offsets every cell from it.
		m_markerInitPos = marker.transform.position;
		CreateButtons();

		m_avatarNames = new TextMeshPro[ avatarNamesRoot.Length ];
		m_avatarCaptions = new TextMeshPro[ avatarNamesRoot.Length ];
		// Each name root must hold the name text as child 0 and the caption as child 1.
		for( int i = 0; i < avatarNamesRoot.Length; i++ ) {
			m_avatarNames[ i ] = avatarNamesRoot[ i ].GetChild( 0 ).GetComponent<TextMeshPro>();
			m_avatarCaptions[ i ] = avatarNamesRoot[ i ].GetChild( 1 ).GetComponent<TextMeshPro>();
		}
	}

	public override void activate() {
		base.activate();

		m_updateAfterEnable = true;
		if( m_initPage ) {
			ReadAllAvatars();

			// Two slots per team, e.g. 4 teams give 8 slots and 8 teams give 16, which is why the
			// 8 and 16 layouts are keyed on team count 4 or 8.
			m_playerCount = SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount * 2;
			m_playerAvatarIndex = new int[ m_playerCount ];
			for( int i = 0; i < avatars.Length; i++ ) {
				avatars[ i ].gameObject.SetActive( false );
				avatarNamesRoot[ i ].gameObject.SetActive( false );
			}

			SetButtonsVisible( true );

			m_currentPlayer = 0;
			m_currentPage = 0;
			m_cursorIndex = 0;
			m_lastAvatarIndex = 0;
			SetSelectingPlayer( m_currentPlayer );
			FillButtons( m_currentPage );

			SetContinueEnabled( false );

			m_pageMarker.SetVisible( true );

			// Shadows mark empty slots in the active layout; PlayerSelected hides each one as its
			// slot fills.
			foreach( GameObject go in m_shadows8 ) {
				go.SetActive( SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount == 4 );
			}

			foreach( GameObject go in m_shadows16 ) {
				go.SetActive( SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount == 8 );
			}

			m_bgs8.SetActive( SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount == 4 );
			m_bgs16.SetActive( SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount == 8 );
		} else {
			// Returning from a later state with every slot already chosen, so each avatar is put
			// back in its selected pose; the continue button is enabled on the next update.
			for( int i = 0; i < m_playerCount; i++ ) {
				m_animators[ i ].Play( m_animationSelected );
				if( SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount == 4 ) {
					avatars[ i ].transform.SetValues( avatarSelectedPos8[ i ] );
					avatarNamesRoot[ i ].transform.SetParent( nameSelectedPos8[ i ], false );
				} else {
					avatars[ i ].transform.SetValues( avatarSelectedPos16[ i ] );
					avatarNamesRoot[ i ].transform.SetParent( nameSelectedPos16[ i ], false );
				}
			}

			m_activateButton = true;

		}


		m_initPage = false;
	}

	public override void update() {
		base.update();

		if( m_activateButton ) {
			m_activateButton = false;
			SetContinueEnabled( true );
		}

		// Cancel on slot 0 leaves the screen, so PlayerCancelled is only reached with
		// m_currentPlayer of at least 1. When m_currentPlayer equals m_playerCount, only
		// confirming or undoing the last pick applies.
		if( m_currentPlayer == 0
		&& SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UICancel" ) ) {
			Back();
		} else if( m_currentPlayer == m_playerCount ) {
			if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UISubmit" )
			|| SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UIStart" ) ) {
				Next();
			} else if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UICancel" ) ) {
				PlayerCancelled();
			}
		} else {
			var isUpdateMarker = false;
			var isAnimated = true;
			if( m_updateAfterEnable ) {
				m_updateAfterEnable = false;
				FillButtons( m_currentPage );
				isUpdateMarker = true;
				isAnimated = false;
			} else if(SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UIRandom" )) {
				AudioHelper.PlayUIMoveWeak();
				// -1 matches no list index, so the next SetAvatarToIndex counts as a change and
				// plays its move sound.
				m_lastAvatarIndex = -1;
				RandomizeAvatar( m_currentPlayer );
				marker.transform.position = m_markerInRandom.position;
				m_showingRandom = true;
			}else if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating( "UILeft" ) ) {
				// Left from cell 0 goes to the last cell of the previous page (cursor 8 on a 3×3
				// grid). On page 0 it only snaps the marker back from the random spot.
				if( m_cursorIndex == 0 && m_currentPage > 0 ) {
					PageUp();
					m_cursorIndex = m_maxCols * m_maxRows - 1;
					isUpdateMarker = true;
				} else if( m_cursorIndex > 0 ) {
					--m_cursorIndex;
					isUpdateMarker = true;
				} else if( m_showingRandom ) {
					isUpdateMarker = true;
				}
			} else if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating( "UIRight" ) ) {
				// Right past the page's last button moves to cell 0 of the next page.
				if( m_cursorIndex < m_buttonCount - 1 ) {
					++m_cursorIndex;
					isUpdateMarker = true;
				} else if( m_currentPage < m_numPages - 1 ) {
					PageDown();
					m_cursorIndex = 0;
					isUpdateMarker = true;
				} else if( m_showingRandom ) {
					isUpdateMarker = true;
				}
			} else if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating( "UIDown" ) ) {
				// The division is already integer, so this compares the cursor's row. On the
				// bottom row, Down keeps the column on the next page, e.g. 3×3 cursor 7 becomes 1,
				// and PageDown clamps it to that page. Otherwise it drops a row, clamped to the
				// last button, e.g. cursor 4 with 7 buttons gives min(7, 6) = 6.
				if( Mathf.CeilToInt( m_cursorIndex / m_maxCols ) == m_maxRows - 1 ) {
					if( m_currentPage < m_numPages - 1 ) {
						m_cursorIndex -= m_maxCols * ( m_maxRows - 1 );
						PageDown();
					}
				} else {
					m_cursorIndex = Mathf.Min( m_cursorIndex + m_maxCols, m_buttonCount - 1 );
				}
				isUpdateMarker = true;
			} else if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating( "UIUp" ) ) {
				// On the top row, Up goes to the same column on the previous page, e.g. cursor 1
				// becomes 7. Below it the cursor is at least m_maxCols, so the modulo never wraps,
				// e.g. (5 - 3 + 9) % 9 = 2.
				if( m_cursorIndex < m_maxCols ) {
					if( PageUp() ) {
						m_cursorIndex += m_maxCols * ( m_maxRows - 1 );
					}
				} else {
					m_cursorIndex = ( m_cursorIndex - m_maxCols + m_buttonCount ) % m_buttonCount;
				}
				isUpdateMarker = true;
			} else if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UIPageDown" ) ) {
				if( PageDown() ) {
					isUpdateMarker = true;
				}
			} else if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UIPageUp" ) ) {
				if( PageUp() ) {
					isUpdateMarker = true;
				}
			} else if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UISubmit" ) ) {
				PlayerSelected();
			} else if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UIStart" ) ) {
				// Start fills every remaining slot with random avatars.
				AudioHelper.PlayUISelectStrong();
				RandomizeLeftPlayers();
			} else if( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UICancel" ) ) {
				PlayerCancelled();

			}

			if( isUpdateMarker ) {
				UpdateMarker();
				SetAvatarToMarker( isAnimated );
			}
		}
	}

	/// <summary>
	/// Shows avatarIndex on the current slot's preview. The sound plays only when the index differs
	/// from the last one, so re-snapping to the same cell is silent.
	/// </summary>
	private void SetAvatarToIndex( int avatarIndex, bool animate ) {
		avatars[ m_currentPlayer ].SetAvatarData( m_allAvatars[ avatarIndex ], animate );
		m_avatarNames[ m_currentPlayer ].text = m_allNames[ avatarIndex ];

		if( avatarIndex != m_lastAvatarIndex ) {
			m_lastAvatarIndex = avatarIndex;

			if( !m_randomizingAll ) {
				AudioHelper.PlayUIMoveWeak();
			}
		}
	}

	private void SetAvatarToMarker( bool animate ) {
		// E.g. on a 3×3 grid, page 2 and cursor 4 give 22.
		var avatarIndex = m_currentPage * m_maxCols * m_maxRows + m_cursorIndex;
		SetAvatarToIndex( avatarIndex, animate );
	}

	private void Back() {
		AudioHelper.PlayUIBack();
		m_initPage = true;
		for( int i = 0; i < avatars.Length; i++ ) {
			avatars[ i ].gameObject.SetActive( false );
			avatarNamesRoot[ i ].gameObject.SetActive( false );
		}
		m_oOwnerMachine.changeGlobalState( prevState );
	}

	private void Next() {
		AudioHelper.PlayUISelectStrong();
		SceneSingleton<GameCommon>.Instance.SetGameMode( eGameMode.Tournament );
		m_oOwnerMachine.changeGlobalState( nextState );
	}

	/// <summary>
	/// Column is cursor % cols and row is cursor / cols, matching CreateButtons' layout, e.g.
	/// cursor 5 with 3 columns is column 2, row 1. Clearing m_showingRandom makes the cursor the
	/// preview's source again.
	/// </summary>
	private void UpdateMarker() {
		m_showingRandom = false;

		var pageColIndex = m_cursorIndex % m_maxCols;
		var pageRowIndex = m_cursorIndex / m_maxCols;

		marker.setAlpha( 1f );
		var pos = m_markerInitPos + new Vector3( buttonDelta.x * pageColIndex, buttonDelta.y * pageRowIndex, 0 );

		marker.transform.position = pos;
	}

	/// <summary>
	/// Moves the slot into the central selecting pose. The avatar and text below are written to
	/// m_currentPlayer, so callers set it equal to index first. A random choice is reloaded from
	/// GameCommon; otherwise the avatar comes from the cursor.
	/// </summary>
	private void SetSelectingPlayer( int index ) {
		avatars[ index ].gameObject.SetActive( true );
		avatarNamesRoot[ index ].gameObject.SetActive( true );

		avatars[ index ].transform.SetValues( avatarPos );
		avatarNamesRoot[ index ].transform.SetParent( namePos, false );

		m_animators[ index ].Play( m_animationSelecting );


		if( m_showingRandom ) {
			string playerName;
			AvatarData playerAvatarData;
			SceneSingleton<GameCommon>.Instance.GetTournamentAvatar( m_currentPlayer, out playerName, out playerAvatarData );
			avatars[ m_currentPlayer ].SetAvatarData( playerAvatarData, false );
			m_avatarNames[ m_currentPlayer ].text = playerName;
		} else {
			var avatarIndex = m_currentPage * ( m_maxCols * m_maxRows ) + m_cursorIndex;
			avatars[ m_currentPlayer ].SetAvatarData( m_allAvatars[ avatarIndex ], false );
			m_avatarNames[ m_currentPlayer ].text = m_allNames[ avatarIndex ];
		}

		// Slots at or beyond the human player count are labelled CPU, and the others P1, P2 and so
		// on.
		if( index >= SceneSingleton<GameCommon>.Instance.m_tournamentPlayerCount ) {
			marker.text = "CPU";
			m_avatarCaptions[ m_currentPlayer ].text = "CPU";
		} else {
			marker.text = "P" + ( m_currentPlayer + 1 );
			m_avatarCaptions[ m_currentPlayer ].text = "P" + ( m_currentPlayer + 1 );
		}
	}

	/// <summary>
	/// Each pass picks a random index and steps forward past taken ones, wrapping at the list end.
	/// It derives page and cursor from that index (3×3 index 13 gives page 1, cursor 4), then calls
	/// PlayerSelected. That call advances m_currentPlayer in step with playerIndex.
	/// </summary>
	private void RandomizeLeftPlayers() {
		m_randomizingAll = true;
		for( int playerIndex = m_currentPlayer; playerIndex < m_playerCount; playerIndex++ ) {
			var index = RandomUtils.getInt( "avatar", 0, m_allAvatars.Count - 1 );
			while( m_selectedAvatars.Contains( index ) ) {
				index = ( index + 1 ) % m_allAvatars.Count;
			}

			m_currentPage = index / ( m_maxCols * m_maxRows );
			m_cursorIndex = index - ( m_currentPage * m_maxCols * m_maxRows );
			m_showingRandom = false;

			SetAvatarToIndex( index, false );
			PlayerSelected();
		}

		m_randomizingAll = false;
	}

	/// <summary>
	/// Builds a random look on the preview and a name from the generator by the avatar's sex;
	/// nothing reaches GameCommon until PlayerSelected.
	/// </summary>
	private void RandomizeAvatar( int playerIndex, bool animated = true ) {
		SceneSingleton<AvatarRandomizer>.Instance.RandomizeAvatar( avatars[ playerIndex ], animated, true );
		m_avatarNames[ playerIndex ].text = SceneSingleton<NameGenerator>.Instance.GetName( avatars[ playerIndex ].IsMale() );
	}

	/// <summary>
	/// Places the slot in its 8- or 16-slot position, hides its shadow and stores its name and
	/// avatar in GameCommon.
	/// </summary>
	private void PlayerSelected() {
		if( SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount == 4 ) {
			avatars[ m_currentPlayer ].transform.SetValues( avatarSelectedPos8[ m_currentPlayer ] );
			avatarNamesRoot[ m_currentPlayer ].transform.SetParent( nameSelectedPos8[ m_currentPlayer ], false );
			m_shadows8[ m_currentPlayer ].SetActive( false );
		} else {
			avatars[ m_currentPlayer ].transform.SetValues( avatarSelectedPos16[ m_currentPlayer ] );
			avatarNamesRoot[ m_currentPlayer ].transform.SetParent( nameSelectedPos16[ m_currentPlayer ], false );
			m_shadows16[ m_currentPlayer ].SetActive( false );
		}

		m_animators[ m_currentPlayer ].Play( m_animationSelected );


		SceneSingleton<GameCommon>.Instance.SetTournamentAvatar( m_currentPlayer, m_avatarNames[ m_currentPlayer ].text, avatars[ m_currentPlayer ].GetAvatarData() );

		// Random picks record -1 and are not added to the taken list.
		if( m_showingRandom ) {
			m_playerAvatarIndex[ m_currentPlayer ] = -1;
		} else {
			m_playerAvatarIndex[ m_currentPlayer ] = m_currentPage * ( m_maxCols * m_maxRows ) + m_cursorIndex;
			m_selectedAvatars.Add( m_playerAvatarIndex[ m_currentPlayer ] );
		}

		m_currentPlayer++;

		if( m_currentPlayer == m_playerCount ) {

			SetButtonsVisible( false );
			marker.gameObject.SetActive( false );
			SetContinueEnabled( true );

			m_pageMarker.SetVisible( false );
		} else {
			// The next slot starts on the cell after the one just picked, wrapping after the last
			// avatar, e.g. with 10 avatars index 9 goes to 0.
			var index = ( ( m_currentPage * ( m_maxCols * m_maxRows ) ) + m_cursorIndex + 1 ) % m_allAvatars.Count;
			m_cursorIndex = index % ( m_maxRows * m_maxCols );
			m_currentPage = index / ( m_maxRows * m_maxCols );
			FillButtons( m_currentPage );
			UpdateMarker();
			SetSelectingPlayer( m_currentPlayer );
		}

		if( !m_randomizingAll ) {
			AudioHelper.PlayUISelect();
		}
	}

	private void PlayerCancelled() {

		// Mid-selection, this hides the unfinished preview of the current slot; with every slot
		// full, it restores the grid instead.
		if( m_currentPlayer < m_playerCount ) {
			avatars[ m_currentPlayer ].gameObject.SetActive( false );
			avatarNamesRoot[ m_currentPlayer ].gameObject.SetActive( false );
		} else {
			marker.gameObject.SetActive( true );

			SetButtonsVisible( true );
			SetContinueEnabled( false );

			m_pageMarker.SetVisible( true );
		}

		m_currentPlayer--;

		if( SceneSingleton<GameCommon>.Instance.m_tournamentTeamCount == 4 ) {
			m_shadows8[ m_currentPlayer ].SetActive( true );
		} else {
			m_shadows16[ m_currentPlayer ].SetActive( true );
		}

		// For a random pick, the cursor resets and m_showingRandom makes SetSelectingPlayer reload
		// the stored avatar. Otherwise the cursor is restored from the index and that avatar is
		// freed.
		if( m_playerAvatarIndex[ m_currentPlayer ] == -1 ) {
			m_cursorIndex = 0;
			m_currentPage = 0;
			marker.transform.position = m_markerInRandom.position;
			m_showingRandom = true;
		} else {
			m_cursorIndex = m_playerAvatarIndex[ m_currentPlayer ] % ( m_maxRows * m_maxCols );
			m_currentPage =  m_playerAvatarIndex[ m_currentPlayer ] / ( m_maxRows * m_maxCols );
			UpdateMarker();
			m_selectedAvatars.Remove( m_playerAvatarIndex[ m_currentPlayer ] );
		}

		FillButtons( m_currentPage );
		SetSelectingPlayer( m_currentPlayer );

		AudioHelper.PlayUIBack();
	}

	/// <summary>
	/// Returns false on the last page. The cursor is clamped to the new page, e.g. a final page of
	/// 4 buttons turns cursor 7 into 3.
	/// </summary>
	private bool PageDown() {
		var pageIndex = Mathf.Min( m_numPages - 1, m_currentPage + 1 );
		if( pageIndex != m_currentPage ) {
			m_currentPage = pageIndex;
			FillButtons( m_currentPage );
			m_cursorIndex = Mathf.Min( m_cursorIndex, m_buttonCount - 1 );
			return true;
		}

		return false;
	}

	/// <summary>
	/// No clamp is needed because earlier pages are always full.
	/// </summary>
	private bool PageUp() {
		var pageIndex = m_currentPage - 1;
		if( pageIndex >= 0 ) {
			m_currentPage = pageIndex;
			FillButtons( m_currentPage );
			return true;
		}

		return false;
	}

	/// <summary>
	/// Clones sourceButton once per cell, offset by buttonDelta and named "ButtonC-R", then hides
	/// the template.
	/// </summary>
	private void CreateButtons() {
		for( int c = 0; c < m_maxCols; c++ ) {
			for( int r = 0; r < m_maxRows; r++ ) {
				var button = Instantiate( sourceButton, sourceButton.transform.parent );
				m_buttons[ c, r ] = button;
				button.transform.position = sourceButton.transform.position + new Vector3( buttonDelta.x * c, buttonDelta.y * r, 0 );
				button.name = "Button" + c + "-" + r;
			}
		}

		sourceButton.gameObject.SetActive( false );
	}

	public void SetButtonsVisible( bool value ) {
		for( int c = 0; c < m_maxCols; c++ ) {
			for( int r = 0; r < m_maxRows; r++ ) {
				m_buttons[ c, r ].SetActive( value );
			}
		}
	}

	private void ReadAllAvatars() {
		SceneSingleton<AvatarManager>.Instance.GetAllAvatars( ref m_allAvatars, ref m_allNames );
		// E.g. 20 avatars at 9 per page give ceil(2.22) = 3 pages.
		m_numPages = Mathf.CeilToInt( (float)m_allNames.Count / ( m_maxRows * m_maxCols ) );
	}

	/// <summary>
	/// Full pages get cols × rows buttons and the last gets the remainder, e.g. 20 avatars on page
	/// 2 give 2. Cells map row-major (page * per + r * cols + c) to match the cursor layout, and
	/// cells past the list end are hidden.
	/// </summary>
	private void FillButtons( int page ) {
		if( page < m_numPages - 1 ) {
			m_buttonCount = m_maxCols * m_maxRows;
		} else {
			m_buttonCount = m_allAvatars.Count - ( ( page * ( m_maxCols * m_maxRows ) ) );
		}

		m_pageMarker.UpdateMarker( m_currentPage, m_numPages );

		var camera = Camera.main.transform;
		for( int c = 0; c < m_maxCols; c++ ) {
			for( int r = 0; r < m_maxRows; r++ ) {
				var avatarIndex = ( ( page * ( m_maxCols * m_maxRows ) ) + ( r * m_maxCols ) + c );
				if( avatarIndex < m_allAvatars.Count ) {

					var button = m_buttons[ c, r ];
					button.SetActive( true );
					var avatar = button.GetComponentInChildren<Avatar>();
					var parent = avatar.transform.parent;
					Vector3 scale = avatar.transform.localScale;
					// The avatar is detached at unit scale while SetAvatarData runs, then
					// reparented with its original scale.
					avatar.transform.parent = null;
					avatar.transform.localScale = Vector3.one;
					avatar.SetAvatarData( m_allAvatars[ avatarIndex ], false );
					avatar.transform.parent = parent;
					avatar.transform.localScale = scale;

					var neck = avatar.transform.findChild( "CUSTOM_neck", 10 );
					// Places the neck bone 7 units below the button's own position.
					neck.position = button.transform.position + new Vector3( 0, -7, 0 );
					button.transform.GetComponentInChildren<TextMeshProUGUI>().text = m_allNames[ avatarIndex ];
				} else {
					m_buttons[ c, r ].SetActive( false );
				}
			}
		}
	}

	private void SetContinueEnabled( bool value ) {
		m_continueText.SetActive( value );
		if( value ) {
			// Clearing first makes the next call a real selection change even if the button was
			// already selected, since EventSystem ignores reselecting the current object.
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject( null );
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject( m_continueText.GetComponentInChildren<UnityEngine.UI.Button>().gameObject );
		}
	}
}
