/*
 * Holds every persisted setting, statistic and three save slots, and pushes stored values into the
 * running audio, screen, quality, vibration, localization and match-rule singletons.
 * firstTimeInitialize prepares fresh data, Check patches slots loaded without remap arrays, and
 * ApplyConfigData pushes the stored settings into the game, while InitConfigData copies the
 * current match rules out of GameCommon. Each value setter stores the value and applies it at
 * once. Keyboard keys are kept as integers and written into the Rewired controller maps of the
 * player named "Keyboard1", in both the "Default" and "Menu" categories.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

using UnityEngine;
using Rewired;

using I2.Loc;

[System.Serializable]
public class SaveData : AutoSerializableData
{
    /// <summary>
    /// Because this is a struct, GetSaveSlot returns a copy and edits persist only when passed back
    /// through SaveSlot, although the array fields in the copy still refer to the same arrays.
    /// </summary>
    [System.Serializable]
    public struct SavedSlot
    {
        /// <summary>
        /// A slot stays new until its second avatar has a non-empty name, so both a default slot
        /// (null name) and one reset by InitSlot (empty name) count as new.
        /// </summary>
        public bool IsNewGame()
        {
            return m_avatar2Name == null || m_avatar2Name.Length == 0;
        }

        public int m_walkthoughIndex;
        public int m_streak;
        public int m_adjustment;
        public int m_chapterIndex;
        public int m_avatar1Type;
        public string m_avatar1Name;
        public int m_avatar2Type;
        public string m_avatar2Name;
        /// <summary>
        /// Per-slot remap arrays are given two elements by InitRemaps and Check, unlike the
        /// four-element arrays on SaveData itself.
        /// </summary>
        public bool [] m_controllerRemapped;
        public int [] m_remapHit;
        public int [] m_remapPass;
        public int [] m_remapAlt;
        public int [] m_remapjump;
    }

    public int m_version = 1;
    public bool m_tutorialPlayed;
    public float m_musicVolume = 0.7f;
    public float m_soundVolume = 0.7f;
    public bool m_rumble = true;
    public int m_resolutionWidth = 1280;
    public int m_resolutionHeight = 720;
    public bool m_fullscreen;
    public int m_qualityLevel = 2;
    public int m_maxLevelCompleted;
    public SavedSlot[] m_savedSlots = new SavedSlot[3];
    public Avatar.eAvatarType[] m_avatarTypes = new Avatar.eAvatarType[4];
    public string[] m_avatarNames = new string[4];
    public string m_language = string.Empty;
    /// <summary>
    /// These start at -1 and are filled from GameCommon by InitConfigData. ApplyConfigData writes
    /// whatever is stored back, casting difficulty and victory type to their enums.
    /// </summary>
    public int m_sets = -1;
    public int m_points = -1;
    public int m_difficulty = -1;
    public int m_victoryType;

    public int m_tnmtTeams;
    public int m_tnmtPlayers;

    public int m_matchesPlayed;
    public int m_avatarsCreated;
    public int m_smashCount;
    public int m_blockCount;
    public int m_blastMatches;

    /// <summary>
    /// Key fields hold Unity KeyCode values as ints. Zero is KeyCode.None, and
    /// ApplyKeyboardRemapData uses a zero down key to mean no saved layout.
    /// </summary>
    public int m_leftKeyCode;
    public int m_rightKeyCode;
    public int m_upKeyCode;
    public int m_downKeyCode;
    public int m_hitKeyCode;
    public int m_passKeyCode;
    public int m_lobKeyCode;
    public int m_jumpKeyCode;
	/// <summary>
	/// ApplyConfigData reallocates all five of these arrays when they are shorter than four.
	/// </summary>
	public bool[] m_controllerRemapped = new bool[4];
	public int[] m_remapHit = new int[4];
	public int [] m_remapPass = new int[4];
	public int [] m_remapAlt = new int[4];
	public int [] m_remapjump = new int[4];

    public int m_acceptKeyCode;
    public int m_cancelKeyCode;

    public List<int> m_achievementsCompleted = new List<int>();

	public SaveData()
	{
	}

	/// <summary>
	/// Deserialization constructor that leaves all work to the base class.
	/// </summary>
	public SaveData(SerializationInfo info, StreamingContext ctxt)
		: base(info, ctxt)
	{
	}

	/// <summary>
	/// After the loop all three slots have empty names and fresh two-element remap arrays.
	/// </summary>
	public void firstTimeInitialize()
	{
		for (int a = 0; a < m_savedSlots.Length; ++a) {
			InitSlot(a);
		}

        for ( int a = 0; a < m_avatarNames.Length; ++ a )
        {
			m_avatarNames[a] = string.Empty;
        }
    }

    /// <summary>
    /// Empty names mark the slot as new. InitRemaps resets the remap arrays of this slot only.
    /// </summary>
    private void InitSlot(int index)
	{
		m_savedSlots[index].m_avatar1Name = string.Empty;
		m_savedSlots[index].m_avatar2Name = string.Empty;

		InitRemaps (index);
	}

	public void InitRemaps (int slotIndex)
	{
			m_savedSlots [slotIndex].m_controllerRemapped = new bool [2];
				m_savedSlots [slotIndex].m_remapHit = new int [2];
				m_savedSlots [slotIndex].m_remapPass = new int [2];
				m_savedSlots [slotIndex].m_remapAlt = new int [2];
				m_savedSlots [slotIndex].m_remapjump = new int [2];
	}

	/// <summary>
	/// Run after loading. Slots whose remap flags are null or empty get fresh two-element arrays,
	/// and slots that already have flags keep all their arrays unchanged.
	/// </summary>
	public void Check ()
	{
		for (int a = 0; a < m_savedSlots.Length; ++a) 
		{
				
			if (m_savedSlots [a].m_controllerRemapped == null || m_savedSlots [a].m_controllerRemapped.Length == 0 ) 
			{
				m_savedSlots [a].m_controllerRemapped = new bool [2];
				m_savedSlots [a].m_remapHit = new int [2];
				m_savedSlots [a].m_remapPass = new int [2];
				m_savedSlots [a].m_remapAlt = new int [2];
				m_savedSlots [a].m_remapjump = new int [2];


			}
		}
	}

    public bool IsNewGame( int slotIndex )
    {
        return m_savedSlots[slotIndex].IsNewGame();
    }

    public SavedSlot GetSaveSlot(int slotIndex)
    {
        return m_savedSlots[slotIndex];
    }

    /// <summary>
    /// Replaces the slot with a default struct, then InitSlot turns its null names into empty
    /// strings and gives it fresh remap arrays.
    /// </summary>
    public void DeleteSaveSlot(int slotIndex)
    {
        m_savedSlots[slotIndex] = new SavedSlot();
        InitSlot(slotIndex);
    }

    public void SaveSlot(int slotIndex, SavedSlot saveSlot)
    {
        m_savedSlots[slotIndex] = saveSlot;
    }

	/// <summary>
	/// The avatar arrays are rebuilt only when either one is empty. Names are cleared but types are
	/// kept, and GameCommon's current match rules are copied so a later ApplyConfigData restores
	/// them.
	/// </summary>
	public void InitConfigData()
	{
		if (m_avatarNames.Length == 0 || m_avatarTypes.Length == 0)
		{
			m_avatarNames = new string[4];
			m_avatarTypes = new Avatar.eAvatarType[4];
		}
		for (int a = 0; a < m_avatarNames.Length; ++a)
		{
			m_avatarNames[a] = string.Empty;
		}

		m_sets = SceneSingleton<GameCommon>.Instance.Sets;
		m_points = SceneSingleton<GameCommon>.Instance.Points;
		m_difficulty = (int)SceneSingleton<GameCommon>.Instance.AITier;
		m_victoryType = (int)SceneSingleton<GameCommon>.Instance.VictoryType;
	}

	/// <summary>
	/// When no language is stored, the localization manager's current language is adopted and
	/// saved. Otherwise the stored language is applied.
	/// </summary>
	public void ApplyConfigData()
	{
		SetMusicVolume();
		SetSoundVolume();
		SetResolution();
		SetQualityLevel();
		SceneSingleton<RewiredManager>.Instance.m_bVibrationEnabled = m_rumble;
		if (m_language.Length == 0)
		{
			m_language = LocalizationManager.CurrentLanguage;
		}
		else
		{
			LocalizationManager.CurrentLanguage = m_language;
		}
        OnScreenLog.Add("Lang: " + LocalizationManager.CurrentLanguage);

		SceneSingleton<GameCommon>.Instance.Sets = m_sets;
		SceneSingleton<GameCommon>.Instance.Points = m_points;
		SceneSingleton<GameCommon>.Instance.AITier = (eAITier)m_difficulty;
		SceneSingleton<GameCommon>.Instance.VictoryType = (eVictoryType)m_victoryType;

		// Arrays shorter than four are all replaced together with zeroed four-element arrays, so
		// indexes 0–3 are valid, but any values they held are dropped.
		if (m_controllerRemapped.Length < 4)
			{
				m_controllerRemapped = new bool [4];
				m_remapHit = new int [4];
				m_remapPass = new int [4];
				m_remapAlt = new int [4];
				m_remapjump = new int [4];
				
			}
	}

	public void SetMaxLevelCompleted(int level)
	{
		m_maxLevelCompleted = level;
	}

	public void SetMusicVolume(float value)
	{
		m_musicVolume = value;
		SetMusicVolume();
	}

	public void SetMusicVolume()
	{
		SceneSingleton<AudioManager>.Instance.setVolume(m_musicVolume, "music");
	}

	public void SetSoundVolume(float value)
	{
		m_soundVolume = value;
		SetSoundVolume();
	}

	public void SetSoundVolume()
	{
		SceneSingleton<AudioManager>.Instance.setVolume(m_soundVolume, "sound");
	}

	/// <summary>
	/// The old m_rumble is read before it is overwritten, so the short test vibration on the menu
	/// player fires only when rumble changes from off to on. Assigning first would suppress it.
	/// </summary>
	public void SetRumble(bool value)
	{
		SceneSingleton<RewiredManager>.Instance.m_bVibrationEnabled = value;
		if (!m_rumble && value)
		{
			SceneSingleton<RewiredManager>.Instance.setVibration(SceneSingleton<RewiredManager>.Instance.GetMenuPlayerIndex(), 0.5f, 0.1f, false);
		}
		m_rumble = value;
	}

	/// <summary>
	/// value indexes DataManager's resolution list. Width and height are copied from that entry and
	/// applied together with the fullscreen flag.
	/// </summary>
	public void SetResolutionIndex(int value, bool fullscreen)
	{
		m_fullscreen = fullscreen;
		m_resolutionWidth = SceneSingleton<DataManager>.Instance.GetResolutions()[value].width;
		m_resolutionHeight = SceneSingleton<DataManager>.Instance.GetResolutions()[value].height;
		SetResolution();
	}

	private void SetResolution()
	{
		Screen.SetResolution(m_resolutionWidth, m_resolutionHeight, m_fullscreen);
	}

	public void SetQualityLevel(int level)
	{
		m_qualityLevel = level;
		SetQualityLevel();
	}

	private void SetQualityLevel()
	{
		QualitySettings.SetQualityLevel(m_qualityLevel);
	}

	#region Remap stuff

	/// <summary>
	/// The player is looked up by name on every access, and controller is its keyboard with id 0.
	/// </summary>
	public static Player player { get { return ReInput.players.GetPlayer("Keyboard1");} }
	public static Controller controller { get { return player.controllers.GetController(ControllerType.Keyboard, 0); } }
	/// <summary>
	/// Returns null when the player has no keyboard. The layout is always "Default", and only the
	/// category varies.
	/// </summary>
	public static ControllerMap GetControllerMap(string category = "Default") 
	{ 
		if (controller == null) return null;
		return player.controllers.maps.GetMap(controller.type, controller.id, category, "Default"); 
	}

	/// <summary>
	/// Rewrites every element map bound to the action whose axis contribution matches the pole. For
	/// example, Negative on "left vertical" changes only the down-key entries.
	/// </summary>
	public static void ReplaceAxis (string category, string action, Pole contribution, KeyCode keyCode)
	{
		var elementMaps = GetControllerMap(category).GetElementMapsWithAction(action);
		foreach (var em in elementMaps)
		{
			if (em.axisContribution == contribution)
			{
				GetControllerMap(category).ReplaceElementMap(em.id, em.actionId, contribution, keyCode, ModifierKeyFlags.None);
			}
		}
	}

	/// <summary>
	/// Replaces only the first element map bound to the action, with a positive pole and no
	/// modifier keys.
	/// </summary>
	public static void ReplaceButton(string category, string action, KeyCode keyCode)
	{
		GetControllerMap(category).ReplaceElementMap(GetControllerMap(category).GetFirstElementMapWithAction(action).id,
			ReInput.mapping.GetAction(action).id, Pole.Positive, keyCode, ModifierKeyFlags.None);
	}

	/// <summary>
	/// Each direction key is written to an axis pole and to a button in both categories, and up and
	/// down also go to the UIUp and UIDown buttons.
	/// </summary>
	public void ApplyKeyboardRemapData()
	{
		if (m_downKeyCode!=0) //this prevents crash on first run while inits values
		{
			//AXIS
			ReplaceAxis("Default", "left vertical", Pole.Positive, (KeyCode)m_upKeyCode);
			ReplaceAxis("Default", "left vertical", Pole.Negative, (KeyCode)m_downKeyCode);
			ReplaceAxis("Default", "left horizontal", Pole.Positive, (KeyCode)m_rightKeyCode);
			ReplaceAxis("Default", "left horizontal", Pole.Negative, (KeyCode)m_leftKeyCode);

			//BUTTONS
			ReplaceButton("Default", "left", (KeyCode)m_leftKeyCode);
			ReplaceButton("Default", "right", (KeyCode)m_rightKeyCode);

			ReplaceButton("Default", "hit", (KeyCode)m_hitKeyCode);
			ReplaceButton("Default", "pass", (KeyCode)m_passKeyCode);
			ReplaceButton("Default", "alt", (KeyCode)m_lobKeyCode);
			ReplaceButton("Default", "jump", (KeyCode)m_jumpKeyCode);

			//AXIS
			ReplaceAxis("Menu", "UIVertical", Pole.Positive, (KeyCode)m_upKeyCode);
			ReplaceAxis("Menu", "UIVertical", Pole.Negative, (KeyCode)m_downKeyCode);
			ReplaceAxis("Menu", "UIHorizontal", Pole.Positive, (KeyCode)m_rightKeyCode);
			ReplaceAxis("Menu", "UIHorizontal", Pole.Negative, (KeyCode)m_leftKeyCode);

			//BUTTONS
			ReplaceButton("Menu", "UILeft", (KeyCode)m_leftKeyCode);
			ReplaceButton("Menu", "UIRight", (KeyCode)m_rightKeyCode);
			ReplaceButton("Menu", "UIUp", (KeyCode)m_upKeyCode);
			ReplaceButton("Menu", "UIDown", (KeyCode)m_downKeyCode);

			ReplaceButton("Menu", "UISubmit", (KeyCode)m_acceptKeyCode);
			ReplaceButton("Menu", "UICancel", (KeyCode)m_cancelKeyCode);
		}
	}

	/// <summary>
	/// Index order: 0 up, 1 down, 2 left, 3 right, 4 hit, 5 pass, 6 lob, 7 jump, 8 accept, 9
	/// cancel; any other value is ignored. Directions are rebound at once, while 4–9 are only
	/// stored until ApplyKeyboardRemapData runs. For example, SetInput(2, KeyCode.A) stores A as
	/// left and binds Default "left", the negative pole of Menu UIHorizontal, and Menu UILeft. Up
	/// and down touch only the Menu category here.
	/// </summary>
	public void SetInput(int index, KeyCode keyCode)
	{
		switch(index)
		{
			case 0: 
				m_upKeyCode = (int)keyCode;
				ReplaceAxis("Menu", "UIVertical", Pole.Positive, keyCode);
				ReplaceButton("Menu", "UIUp", keyCode);
				break;
			case 1: 
				m_downKeyCode = (int)keyCode;
				ReplaceAxis("Menu", "UIVertical", Pole.Negative, keyCode);
				ReplaceButton("Menu", "UIDown", keyCode);
				break;
			case 2: 
				m_leftKeyCode = (int)keyCode;
				ReplaceButton("Default", "left", keyCode);
				ReplaceAxis("Menu", "UIHorizontal", Pole.Negative, keyCode);
				ReplaceButton("Menu", "UILeft", keyCode);
				break;
			case 3: 
				m_rightKeyCode = (int)keyCode;
				ReplaceButton("Default", "right", keyCode);
				ReplaceAxis("Menu", "UIHorizontal", Pole.Positive, keyCode);
				ReplaceButton("Menu", "UIRight", keyCode);
				break;
			case 4: 
				m_hitKeyCode = (int)keyCode;
				break;
			case 5: 
				m_passKeyCode = (int)keyCode;
				break;
			case 6: 
				m_lobKeyCode = (int)keyCode;
				break;
			case 7: 
				m_jumpKeyCode = (int)keyCode;
				break;
			case 8: 
				m_acceptKeyCode = (int)keyCode;
				break;
			case 9: 
				m_cancelKeyCode = (int)keyCode;
				break;
		}
	}

	#endregion
}
