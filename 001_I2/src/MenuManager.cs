using UnityEngine;
using TMPro;

/// <summary>
/// Forwards menu UI callbacks to scene singletons. Setters take a float so Unity sliders can call
/// them, and each one passes the value on, cast or scaled where needed.
/// </summary>
public class MenuManager : SceneSingleton<MenuManager>
{
    [SerializeField]
    public TextMeshProUGUI m_usernameButton;

    //texto cambia cuando empiezas a jugar.
	public BasicLocalize m_oSuperBlastLocalize;

	/// <summary>
	/// Loads the scene name last stored in GameCommon.m_sSceneToLoad, which SetScene or
	/// SetRandomScene set before this is called.
	/// </summary>
	public void 	LoadLevel				()
	{
        StateMachineSingleton<LoadingManager>.Instance.LoadLevel( SceneSingleton<GameCommon>.Instance.m_sSceneToLoad );
	}
    /// <summary>
    /// Loads the avatar editor.
    /// </summary>
    public void LoadAvatarEditor()
    {
        StateMachineSingleton<LoadingManager>.Instance.LoadLevel("avatarEditor", false, false, true);
    }

    /// <summary>
    /// Unloads the avatar editor.
    /// </summary>
    public void UnloadAvatarEditor()
    {
        // Leaving the editor is done by loading the main menu scene.
        StateMachineSingleton<LoadingManager>.Instance.LoadLevel(Scenes.MAINMENU);
    }
    /// <summary>
    /// Quit for button.
    /// </summary>
	public void 	quit					()
	{
		Application.Quit();
	}

	public void 	TriggerEvent			( string eventName )
	{
		SceneSingleton<EventManager>.Instance.TriggerEvent( eventName );
    }
    public void SetCrowd( float value )
    {
		SceneSingleton<GameCommon>.Instance.SetCrowd(value);
    }

    public void SetAITier(float value)
    {
        // The float is truncated and cast, so a slider at 2.0 selects the eAITier member whose
        // value is 2; whole-number sliders keep this exact.
        SceneSingleton<GameCommon>.Instance.AITier = (eAITier)value;
    }

    /// <summary>
    /// The raw slider float goes to GameCommon unchanged; the conversion to a set count happens
    /// there, as for points per set.
    /// </summary>
    public void SetSets(float value)
    {
	    SceneSingleton<GameCommon>.Instance.SetSetsFromSlider( value );
    }

    public void SetPointsPerSet(float value)
	{
        SceneSingleton<GameCommon>.Instance.SetPointsFromSlider( value );
    }

    public void SetVictoryType(float value)
    {
        // Same cast as SetAITier: a slider at 1.0 picks the eVictoryType member with value 1.
        SceneSingleton<GameCommon>.Instance.VictoryType = (eVictoryType)value;
    }

	public void SetControlledByOne( float controlledByOne )
	{
        SceneSingleton<GameCommon>.Instance.SetControlledByOne(controlledByOne);
    }

	public void SetTournamentPlayerCount( float value )
	{
        SceneSingleton<GameCommon>.Instance.SetTournamentPlayerCount( value );
    }

	public void SetTournamentTeamCount( float value )
	{
        SceneSingleton<GameCommon>.Instance.SetTournamentTeamCount( value );
    }

	public void PlayMenuSound( string _sName )
	{
       SceneSingleton<AudioManager>.Instance.play( _sName, 1, false, "sound", false );
	}

	public bool HasMenuPlayer()
	{
		return SceneSingleton<RewiredManager>.Instance.HasMenuPlayer();
	}

	public void SetMusicVolume( float value )
	{
        // The slider value is scaled by 0.1, so slider position 7 stores 0.7.
        SceneSingleton<DataManager>.Instance.m_saveData.SetMusicVolume(value * 0.1f);
    }

	public void SetSoundVolume( float value )
	{
        SceneSingleton<DataManager>.Instance.m_saveData.SetSoundVolume(value * 0.1f);
    }

	public void ApplyGraphicsOptions()
	{
		// Broadcasting an event lets every listener apply its own graphics settings without this
		// class referencing them.
		SceneSingleton<EventManager>.Instance.TriggerEvent("ApplyGraphicsOptions");
	}

    public void SetScene(string scene)
    {
        SceneSingleton<GameCommon>.Instance.m_sSceneToLoad = scene;
    }

    public void SetRandomScene()
    {
        SceneSingleton<GameCommon>.Instance.SetRandomScene();
    }

    public void SetRumble( float value )
	{
		// Any positive slider value turns rumble on; zero or a negative value turns it off.
		SceneSingleton<DataManager>.Instance.m_saveData.SetRumble(value > 0);
	}

    ///<summary>
    /// Empieza el modo quickGame (Super blast).
    /// </summary>
    public void BlastQuickGame()
    {
		// The label's term is changed before UpdateText so the refreshed text reflects quick-game
		// settings.
		m_oSuperBlastLocalize.m_sTerm = "titleYSettings";
		m_oSuperBlastLocalize.UpdateText();
		SceneSingleton<GameCommon>.Instance.SetGameMode(eGameMode.QuickMatch);
		// The mode is set before the event fires, so listeners of "QuickGame" can read the new
		// mode.
		SceneSingleton<EventManager>.Instance.TriggerEvent( "QuickGame" );
    }

    ///<summary>
    /// Elige el elemento de Super blast del botón pulsado, o lo quita si ya estaba elegido.
    /// </summary>
    public void ToggleBlastElement(BlastCategory category)
    {
        // Remove returns false when the element was absent, so this one call adds a missing
        // element or drops a present one.
        if (!SceneSingleton<GameCommon>.Instance.m_aiSuperBlastElements.Remove(category.m_SuperBlastElement))
        {
            SceneSingleton<GameCommon>.Instance.m_aiSuperBlastElements.Add(category.m_SuperBlastElement);
        }
    }

    ///<summary>
    /// Empieza el modo Silver blast (Tournament).
    /// </summary>
    public void BlastTournament()
    {
		// Same order as BlastQuickGame: label term, text refresh, game mode, then the "Tournament"
		// event.
		m_oSuperBlastLocalize.m_sTerm = "tnmtSettings";
		m_oSuperBlastLocalize.UpdateText();
		SceneSingleton<GameCommon>.Instance.SetGameMode(eGameMode.Tournament);
		SceneSingleton<EventManager>.Instance.TriggerEvent( "Tournament" );
    }

    public void ShowUsersPopUp()
    {
    }
}
