// Boot, save data, options, match rules, keyboard remap, achievements and the yes/no confirmation, through
// the game's managers as the boot scene creates them (BootScene) and menu screens built as a scene holds them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using I2.Loc;
using Rewired;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TestHost;

/// <summary>
/// Each test resets the host first, then boots the managers through BootScene, so no state carries
/// over from an earlier test.
/// </summary>
public class SystemsTests
{
	/// <summary>A menu machine with the state "options" (entered first) and a screen state holding the behaviour.</summary>
	static T MenuScreen<T>(out StateMachine _oMachine, out MachineState _oOptions, Action<T, MachineState> _fill) where T : StateBehavior
	{
		// The object stays inactive while _fill sets the fields, so the behaviour's Awake already
		// sees them. The "options" state is added first, which makes it the state the machine
		// enters.
		GameObject oMenu = TestHost.Inactive("Menu");
		_oMachine = oMenu.AddComponent<StateMachine>();
		_oOptions = TestHost.Add<MachineState>(oMenu.transform, "options");
		// The screen object also carries a MachineState, so the tests reach the screen as a state
		// through GetComponent<MachineState>.
		T oBehavior = TestHost.Add<T>(oMenu.transform, "screen", typeof(MachineState));
		_fill(oBehavior, _oOptions);
		// One frame after activation runs Awake and Start and puts the machine in "options".
		oMenu.SetActive(true);
		EngineHost.RunFrame();
		return oBehavior;
	}

	[Fact]
	public void BootCreatesFreshDataAndLoadsTheMainMenu_NextStartReadsTheSettingsBack()
	{
		TestHost.Reset();
		// The fresh save records the current language, so it is fixed to English before the boot.
		LocalizationManager.CurrentLanguage = "English";
		BootScene.Start();

		Assert.Equal(Scenes.MAINMENU, SceneManager.GetActiveScene().name);
		Assert.Single(GameObject.FindGameObjectsWithTag("baseSystems"));
		SaveData oData = DataManager.Instance.m_saveData;
		Assert.True(oData.IsNewGame(0) && oData.IsNewGame(2));
		Assert.Equal(new[] { "", "", "", "" }, oData.m_avatarNames);
		Assert.Equal(15, oData.m_points);
		Assert.Equal("English", oData.m_language);
		// Booting alone writes no save file; a file appears only once SaveGame has run.
		Assert.False(File.Exists(BootScene.SavePath));

		// The volume step 4 is stored as 0.4, as the check after the reboot shows.
		MenuManager.Instance.SetSoundVolume(4);
		oData.m_language = "Spanish";
		DataManager.Instance.SaveGame();
		// Seventy frames at 1/60 s pass the save delay, which lies between 50 and 65 frames as the
		// next test shows.
		TestHost.Frames(70);

		BootScene.Start();
		Assert.Equal(Scenes.MAINMENU, SceneManager.GetActiveScene().name);
		Assert.Equal(0.4f, DataManager.Instance.m_saveData.m_soundVolume, 3);
		Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
		Assert.Empty(EngineHost.Exceptions);
		// The language is static and the reboot applied "Spanish" to it, so it is put back for
		// later tests.
		LocalizationManager.CurrentLanguage = "English";
	}

	[Fact]
	public void SaveGameWritesAfterTheDelay_OrAtOnceWhenForced()
	{
		TestHost.Reset();
		BootScene.Start();
		DataManager.Instance.SaveGame();
		TestHost.Frames(50);
		// After 50 frames (about 0.83 s) nothing has been written yet; after 15 more (about 1.08 s
		// in all) the file exists.
		Assert.False(File.Exists(BootScene.SavePath));
		TestHost.Frames(15);
		Assert.True(File.Exists(BootScene.SavePath));

		File.Delete(BootScene.SavePath);
		// A forced save writes within the call, with no frame run.
		DataManager.Instance.SaveGame(true);
		Assert.True(File.Exists(BootScene.SavePath));
	}

	[Fact]
	public void ANewDataManagerReadsEveryFieldBack_DeletingASlotKeepsTheOthers()
	{
		TestHost.Reset();
		BootScene.Start();
		SaveData oData = DataManager.Instance.m_saveData;
		SaveData.SavedSlot oSlot = oData.GetSaveSlot(0);
		// Every slot field gets a value that differs from a fresh slot's, so the round trip below
		// can tell a lost field from a default one.
		oSlot.m_walkthoughIndex = 1; oSlot.m_streak = 2; oSlot.m_adjustment = -1; oSlot.m_chapterIndex = 3;
		oSlot.m_avatar1Type = 1; oSlot.m_avatar1Name = "Ana"; oSlot.m_avatar2Type = 4; oSlot.m_avatar2Name = "Bo";
		oSlot.m_controllerRemapped[1] = true; oSlot.m_remapHit[1] = 4; oSlot.m_remapPass[1] = 2; oSlot.m_remapAlt[1] = 3; oSlot.m_remapjump[1] = 5;
		oData.SaveSlot(0, oSlot);
		SaveData.SavedSlot oOther = oData.GetSaveSlot(1);
		oOther.m_avatar2Name = "Cy";
		oData.SaveSlot(1, oOther);
		// Saving a name into slot 1 makes it no longer new; deleting it must leave slot 0's remap
		// alone.
		Assert.False(oData.IsNewGame(1));
		oData.DeleteSaveSlot(1);
		Assert.Equal(4, oData.GetSaveSlot(0).m_remapHit[1]);

		// The same goes for every top-level field, which the loop below checks field by field.
		oData.m_version = 2; oData.m_tutorialPlayed = true; oData.m_musicVolume = 0.3f; oData.m_soundVolume = 0.2f; oData.m_rumble = false;
		oData.m_resolutionWidth = 1920; oData.m_resolutionHeight = 1080; oData.m_fullscreen = true; oData.m_qualityLevel = 4;
		oData.SetMaxLevelCompleted(2); oData.m_avatarTypes[1] = Avatar.eAvatarType.EDITOR; oData.m_avatarNames[2] = "Di"; oData.m_language = "French";
		oData.m_sets = 5; oData.m_points = 21; oData.m_difficulty = 4; oData.m_victoryType = 1; oData.m_tnmtTeams = 2; oData.m_tnmtPlayers = 3;
		oData.m_matchesPlayed = 7; oData.m_avatarsCreated = 1; oData.m_smashCount = 9; oData.m_blockCount = 4; oData.m_blastMatches = 2;
		KeyCode[] aeKeys = { KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.J, KeyCode.K, KeyCode.L, KeyCode.U, KeyCode.Y, KeyCode.N };
		for (int i = 0; i < aeKeys.Length; i++) oData.SetInput(i, aeKeys[i]);
		oData.m_controllerRemapped[2] = true; oData.m_remapHit[2] = 4; oData.m_remapPass[2] = 1; oData.m_remapAlt[2] = 2; oData.m_remapjump[2] = 3;
		oData.m_achievementsCompleted.Add(5);
		DataManager.Instance.SaveGame(true);

		// A second DataManager reads the file from the same paths, so nothing comes from the
		// instance that saved it.
		DataManager oNew = new GameObject("DataManager").AddComponent<DataManager>();
		oNew.InitializeDataPaths();
		oNew.Load();
		// With IncludeFields the nested slots and lists serialize as well, so comparing JSON
		// strings compares contents rather than references.
		JsonSerializerOptions oJson = new JsonSerializerOptions { IncludeFields = true };
		SaveData oFresh = new SaveData();
		foreach (FieldInfo oField in typeof(SaveData).GetFields())
		{
			string sSaved = JsonSerializer.Serialize(oField.GetValue(oData), oJson);
			// A field left at its default would pass the round trip vacuously; this check keeps
			// the test honest as SaveData gains fields.
			Assert.NotEqual(JsonSerializer.Serialize(oField.GetValue(oFresh), oJson), sSaved);	// the test sets every field
			Assert.Equal(sSaved, JsonSerializer.Serialize(oField.GetValue(oNew.m_saveData), oJson));
		}
		SaveData oRead = oNew.m_saveData;
		Assert.False(oRead.IsNewGame(0));
		Assert.True(oRead.IsNewGame(1) && oRead.IsNewGame(2));
		// The deleted slot reads back as new yet still holds two remap entries.
		Assert.Equal(2, oRead.GetSaveSlot(1).m_remapHit.Length);
		// Loading applied the saved "French", so the shared language is reset.
		LocalizationManager.CurrentLanguage = "English";
	}

	[Fact]
	public void OptionsReachTheAudioGroupsSaveDataPadAndResolutionList()
	{
		TestHost.Reset();
		BootScene.Start();
		SaveData oData = DataManager.Instance.m_saveData;
		AudioManager.Instance.playSong(AudioClip.Create("song", 44100, 1, 44100, false));
		MenuManager.Instance.SetMusicVolume(5);
		MenuManager.Instance.SetSoundVolume(3);
		// Volume step 5 gives 0.5 on the playing song's source, and step 3 gives 0.3 on a sound
		// played afterwards.
		Assert.Equal(0.5f, AudioManager.Instance.transform.Find("song").GetComponent<AudioSource>().volume, 3);
		Assert.Equal(0.3f, AudioManager.Instance.play(AudioHelper.UI_MOVE).volume, 3);
		Assert.Equal(0.5f, oData.m_musicVolume, 3);
		Assert.Equal(0.3f, oData.m_soundVolume, 3);

		// Rumble turned on gives the menu player's pad a short test vibration; on again gives none
		Joystick oPad = ReInput.controllers.ConnectJoystick();
		// Button 2 (A) held for one frame while joining is allowed makes this pad the menu player.
		RewiredManager.Instance.AllowPlayerJoining(true);
		oPad.SetButtonValue(2, true);
		TestHost.Frames(1);
		oPad.SetButtonValue(2, false);
		// Setting rumble off and then on gives 0.5 vibration that has stopped within 10 frames.
		// Setting it on again while it is already on gives none.
		MenuManager.Instance.SetRumble(0);
		Assert.False(oData.m_rumble);
		MenuManager.Instance.SetRumble(1);
		Assert.Equal(0.5f, oPad.GetVibration(0));
		TestHost.Frames(10);
		Assert.Equal(0f, oPad.GetVibration(0));
		MenuManager.Instance.SetRumble(1);
		Assert.Equal(0f, oPad.GetVibration(0));
		Assert.True(oData.m_rumble && RewiredManager.Instance.m_bVibrationEnabled);

		// The display's modes, once each, with the saved one shown
		oData.m_resolutionWidth = 1920;
		oData.m_resolutionHeight = 1080;
		GameObject oObject = TestHost.Inactive("Resolutions");
		ResolutionsSlider oResolutions = oObject.AddComponent<ResolutionsSlider>();
		oResolutions.m_slider = oObject.AddComponent<Slider>();
		oResolutions.m_text = Text(oObject.transform, "Label");
		oObject.SetActive(true);
		// The saved 1920x1080 is the second of the two modes, so the slider sits at index 1.
		Assert.Equal(new[] { "1280x720", "1920x1080" }, oResolutions.m_texts);
		Assert.Equal(1f, oResolutions.m_slider.value);
		Assert.Equal("1920x1080", oResolutions.m_text.text);

		// The menu's apply sets the chosen mode
		oResolutions.m_slider.value = 0;
		MenuManager.Instance.ApplyGraphicsOptions();
		Assert.Equal(1280, Screen.width);
		Assert.Equal(1280, oData.m_resolutionWidth);

		// The quality level is stored and applied
		oData.SetQualityLevel(4);
		Assert.Equal(4, QualitySettings.GetQualityLevel());
		Assert.Equal(4, oData.m_qualityLevel);
	}

	[Fact]
	public void PadsJoinFreeSlots_TheFirstInLeadsTheMenu_AGonePadLeavesUnlessPlayersAreRequired()
	{
		TestHost.Reset();
		BootScene.Start();
		RewiredManager oInput = RewiredManager.Instance;
		Joystick oPad1 = ReInput.controllers.ConnectJoystick();
		Joystick oPad2 = ReInput.controllers.ConnectJoystick();
		// Before any pad joins, the keyboard player leads the menu.
		Assert.Equal("Keyboard1", oInput.GetMenuPlayer().name);
		oInput.AllowPlayerJoining(true);
		// Button 9 (START) is pressed for one frame on each pad, Pad2 first, so Pad2 holds player
		// slot 0.
		foreach (Joystick oPad in new[] { oPad2, oPad1 })
		{
			oPad.SetButtonValue(9, true);
			TestHost.Frames(1);
			oPad.SetButtonValue(9, false);
		}
		Assert.Equal(2, oInput.GetPlayerCount());
		// With both pads joined, Pad2, which came in first, leads the menu.
		Assert.Equal(1, oInput.GetJoiningPlayerIndex());
		Assert.Equal("Pad2", oInput.GetMenuPlayer().name);

		// While playing players are required, player 0 stays joined after its pad is unplugged.
		// Clearing the requirement drops it on the next frame, and Pad1 takes the menu.
		oInput.RequirePlayingPlayers(true);
		ReInput.controllers.DisconnectJoystick(oPad2);
		TestHost.Frames(1);
		Assert.True(oInput.IsPlayerJoined(0));
		oInput.RequirePlayingPlayers(false);
		TestHost.Frames(1);
		Assert.False(oInput.IsPlayerJoined(0));
		Assert.Equal("Pad1", oInput.GetMenuPlayer().name);
	}

	[Fact]
	public void LoadLevelGoesThroughTheLoadingSceneUnlessToldNot_TheSongStaysOnlyWhenAsked()
	{
		TestHost.Reset();
		BootScene.Start();
		List<string> asLeft = new List<string>();
		// The handler records each scene as it is left, which gives the order of the path taken.
		LoadingManager.Instance.startLoadingScene += oScene => asLeft.Add(oScene.name);
		AudioClip oSong = AudioClip.Create("menuSong", 44100, 1, 44100, false);
		AudioManager.Instance.playSong(oSong);

		// The avatar editor loads directly within one frame, and the menu song keeps playing.
		MenuManager.Instance.LoadAvatarEditor();
		TestHost.Frames(1);
		Assert.Equal("avatarEditor", SceneManager.GetActiveScene().name);
		Assert.Equal(oSong, AudioManager.Instance.m_oCurrentSong);
		// Going back to the main menu takes one frame in LOADING and one more to arrive, and it
		// stops the song.
		LoadingManager.Instance.LoadLevel(Scenes.MAINMENU);	// as the editor goes back
		TestHost.Frames(1);
		Assert.Equal(Scenes.LOADING, SceneManager.GetActiveScene().name);
		TestHost.Frames(1);
		Assert.Equal(Scenes.MAINMENU, SceneManager.GetActiveScene().name);
		Assert.Null(AudioManager.Instance.m_oCurrentSong);
		Assert.Equal(new[] { Scenes.MAINMENU, "avatarEditor", Scenes.LOADING }, asLeft);
	}

	[Fact]
	public void MatchRulesSlidersReachGameCommonSaveAndParams_TheScreenReturnsOnSubmitCancelOrContinue()
	{
		TestHost.Reset();
		BootScene.Start();
		MenuManager oMenu = MenuManager.Instance;
		GameCommon oCommon = GameCommon.Instance;
		Slider[] aoSliders = new Slider[4];
		StateMachine oMachine;
		MachineState oOptions;
		MatchRulesBehavior oRules = MenuScreen<MatchRulesBehavior>(out oMachine, out oOptions, (oBehavior, oPrevious) =>
		{
			// Each slider is stored in the behaviour's field of the same name. Its maxValue sets
			// the index range: 0–2 for points and sets, 0–1 for the winning condition, 0–5 for
			// difficulty.
			string[] asFields = { "m_sliderPoints", "m_sliderSets", "m_sliderWinningCondition", "m_sliderDifficulty" };
			float[] afMax = { 2, 2, 1, 5 };
			for (int i = 0; i < 4; i++)
			{
				aoSliders[i] = TestHost.Add<Slider>(oBehavior.transform, asFields[i]);
				aoSliders[i].wholeNumbers = true;
				aoSliders[i].maxValue = afMax[i];
				TestHost.Set(oBehavior, asFields[i], aoSliders[i]);
			}
			oBehavior.m_previousState = oPrevious;
		});
		// The sliders reach the menu's setters only through these listeners, so the checks below
		// test the setters as the sliders drive them.
		aoSliders[0].onValueChanged.AddListener(oMenu.SetPointsPerSet);
		aoSliders[1].onValueChanged.AddListener(oMenu.SetSets);
		aoSliders[2].onValueChanged.AddListener(oMenu.SetVictoryType);
		aoSliders[3].onValueChanged.AddListener(oMenu.SetAITier);
		MachineState oScreen = oRules.GetComponent<MachineState>();

		oMachine.changeGlobalState(oScreen);
		// On entry the sliders show the saved rules as indexes; points index 1 stands for the
		// default 15 points.
		Assert.Equal(new[] { 1f, 1f, 0f, 2f }, Array.ConvertAll(aoSliders, s => s.value));
		aoSliders[0].value = 0;
		aoSliders[1].value = 2;
		aoSliders[2].value = 1;
		aoSliders[3].value = 4;
		oMenu.SetCrowd(0);
		// Control by one is set for both the left and the right side.
		oMenu.SetControlledByOne(1);
		SaveData oData = DataManager.Instance.m_saveData;
		// Indexes map to values: points 0 gives 11, sets 2 gives 5, and AI tier 4 gives the
		// difficulty of 80 checked below.
		Assert.Equal(new[] { 11, 5, 1, 4 }, new[] { oCommon.Points, oCommon.Sets, (int)oCommon.VictoryType, (int)oCommon.AITier });
		Assert.Equal(new[] { 11, 5, 1, 4 }, new[] { oData.m_points, oData.m_sets, oData.m_victoryType, oData.m_difficulty });
		Assert.Equal(80f, oCommon.GetAIDifficulty());
		// The sets and points also reach the localization parameters, as strings.
		Assert.Equal("5", LocalizationGlobalParameters.Instance.GetParameterValue("SETS"));
		Assert.Equal("11", LocalizationGlobalParameters.Instance.GetParameterValue("POINTS"));
		Assert.Equal(eCrowdQuantity.None, oCommon.m_iCrowdQuantity);
		Assert.True(oCommon.m_bLeftControlledBy1 && oCommon.m_bRightControlledBy1);

		// Return submits and goes back to "options". Reopening shows the last chosen indexes, not
		// the defaults. Escape and the "Continue" event also return.
		Press(KeyCode.Return);
		Assert.Equal(oOptions, oMachine.m_oCurrentState);
		oMachine.changeGlobalState(oScreen);
		Assert.Equal(new[] { 0f, 2f, 1f, 4f }, Array.ConvertAll(aoSliders, s => s.value));
		Press(KeyCode.Escape);
		Assert.Equal(oOptions, oMachine.m_oCurrentState);
		oMachine.changeGlobalState(oScreen);
		oMenu.TriggerEvent("Continue");
		Assert.Equal(oOptions, oMachine.m_oCurrentState);
	}

	[Fact]
	public void RemapKeyboardTakesTenNewKeys_SavedAndPutBackAfterAReload()
	{
		TestHost.Reset();
		BootScene.Start();
		TextMeshProUGUI[] aoTexts = new TextMeshProUGUI[10];
		GameObject oRemapScreen = null;
		TextMeshProUGUI oAsked = null;
		StateMachine oMachine;
		MachineState oOptions;
		RemapKeyboardBehavior oRemap = MenuScreen<RemapKeyboardBehavior>(out oMachine, out oOptions, (oBehavior, oPrevious) =>
		{
			for (int i = 0; i < 10; i++) aoTexts[i] = Text(oBehavior.transform, "Key" + i);
			// The remap screen starts hidden and is shown only while keys are being asked for.
			oRemapScreen = TestHost.Child(oBehavior.transform, "RemapScreen");
			oRemapScreen.SetActive(false);
			TestHost.Set(oBehavior, "m_inputTexts", aoTexts);
			TestHost.Set(oBehavior, "m_remappingScreen", oRemapScreen);
			oAsked = Text(oRemapScreen.transform, "Asked");
			TestHost.Set(oBehavior, "m_remappingText", oAsked);
			oBehavior.m_previousState = oPrevious;
		});
		oMachine.changeGlobalState(oRemap.GetComponent<MachineState>());
		// The defaults are listed in the order up, down, left, right, hit, pass, lob, jump,
		// accept, cancel, as the save fields below follow it.
		Assert.Equal("UpArrow,DownArrow,LeftArrow,RightArrow,X,Z,C,Space,Return,Escape", string.Join(",", Array.ConvertAll(aoTexts, t => t.text)));

		// Return is the default accept key, so it opens the remap screen.
		Press(KeyCode.Return);
		Assert.True(oRemapScreen.activeSelf);
		KeyCode[] aeKeys = { KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.J, KeyCode.K, KeyCode.L, KeyCode.U, KeyCode.Y, KeyCode.N };
		Press(KeyCode.W);
		Press(KeyCode.W);	// already taken: Down is asked again
		Assert.Equal("Down", oAsked.text);
		// The save's down key reads 0 while down is still unanswered.
		Assert.Equal(0, DataManager.Instance.m_saveData.m_downKeyCode);
		// W has already answered up, so the remaining nine keys go from index 1.
		for (int i = 1; i < aeKeys.Length; i++) Press(aeKeys[i]);
		Assert.False(oRemapScreen.activeSelf);
		Assert.Equal("W,S,A,D,J,K,L,U,Y,N", string.Join(",", Array.ConvertAll(aoTexts, t => t.text)));
		SaveData oData = DataManager.Instance.m_saveData;
		Assert.Equal(aeKeys, Array.ConvertAll(new[] { oData.m_upKeyCode, oData.m_downKeyCode, oData.m_leftKeyCode, oData.m_rightKeyCode,
			oData.m_hitKeyCode, oData.m_passKeyCode, oData.m_lobKeyCode, oData.m_jumpKeyCode, oData.m_acceptKeyCode, oData.m_cancelKeyCode }, k => (KeyCode)k));
		DataManager.Instance.SaveGame(true);

		// After the reboot the saved keys drive the keyboard player: J is hit and S gives -1 on
		// the vertical axis. X, the old hit key, no longer counts, and Y, the new accept key,
		// submits in the menu.
		BootScene.Start();
		Player oKeyboard = ReInput.players.GetPlayer("Keyboard1");
		Input.PressKey(KeyCode.J);
		Input.PressKey(KeyCode.S);
		EngineHost.RunFrame();
		Assert.True(oKeyboard.GetButtonDown("hit"));
		Assert.Equal(-1f, oKeyboard.GetAxis("left vertical"));
		Input.ReleaseKey(KeyCode.J);
		Input.ReleaseKey(KeyCode.S);
		Input.PressKey(KeyCode.X);
		Input.PressKey(KeyCode.Y);
		EngineHost.RunFrame();
		Assert.False(oKeyboard.GetButton("hit"));
		Assert.True(RewiredManager.Instance.GetMenuPlayerActionDown("UISubmit"));
	}

	[Fact]
	public void CountersCompleteAchievements_SavedAndUnlockedOnSteam_StatsComeBackFromSteam()
	{
		TestHost.Reset();
		BootScene.Start();
		AchievementType[] aeTypes = { AchievementType.SMASH_COUNT, AchievementType.BLOCK_COUNT, AchievementType.MATCHES_PLAYED, AchievementType.AVATARS_CREATED };
		AchievementsManager oAchievements = AchievementsManager.Instance;
		// Each achievement needs a count of 2, and its id is the enum's value.
		oAchievements.m_achievements = Array.ConvertAll(aeTypes, e => new Achievement { m_name = e.ToString(), m_id = (int)e, m_achievementType = e, m_requirement = 2 });
		List<string> asStored = new List<string>();
		// The Steam callback records the name of each achievement it stores.
		Callback<UserAchievementStored_t>.Create(p => asStored.Add(p.m_rgchAchievementName));
		SaveData oData = DataManager.Instance.m_saveData;

		// One smash and one block reach only half of the requirement.
		oAchievements.Smashed();
		oAchievements.Blocked();
		Assert.Empty(oData.m_achievementsCompleted);
		oData.m_matchesPlayed = 2;	// as a match end and the avatar editor count them
		oData.m_avatarsCreated = 2;
		oAchievements.CheckAchievements(AchievementType.MATCHES_PLAYED);
		oAchievements.CheckAchievements(AchievementType.AVATARS_CREATED);
		oAchievements.Smashed();
		oAchievements.Blocked();
		Assert.Equal(new[] { 1, 2, 3, 4 }, oData.m_achievementsCompleted);	// MATCHES_PLAYED, AVATARS_CREATED, SMASH_COUNT, BLOCK_COUNT
		// The stored-achievement callbacks are seen only after frames run.
		TestHost.Frames(70);
		Assert.Equal(new[] { "MATCHES_PLAYED", "AVATARS_CREATED", "SMASH_COUNT", "BLOCK_COUNT" }, asStored);

		// The save keeps the ids; Steam's stats overwrite the save's counters at the next start
		oData.m_smashCount = 0;
		DataManager.Instance.SaveGame(true);
		BootScene.Start();
		Assert.Equal(4, DataManager.Instance.m_saveData.m_achievementsCompleted.Count);
		Assert.Equal(2, DataManager.Instance.m_saveData.m_smashCount);
	}

	[Fact]
	public void ConfirmationShownThroughEventsCallsTheListenerForYesOnly()
	{
		TestHost.Reset();
		BootScene.Start();
		Button oYes;
		// The boot scene builds the confirmation and hands back its Yes button.
		ConfirmationMessage oConfirmation = BootScene.Confirmation(null, out oYes);
		int iYes = 0;
		EventManager.Instance.StartListening("YesPressed", () => iYes++);

		// Raising the event shows the screen with its yes/no buttons and the message.
		MenuManager.Instance.TriggerEvent("ShowConfirmationMessage");
		Assert.True(oConfirmation.m_screen.activeSelf && oConfirmation.m_buttonsYesNo.activeSelf);
		Assert.Equal("Delete?", oConfirmation.m_message.text);
		// A click on Yes raises "YesPressed" once and leaves the result true.
		oYes.onClick.Invoke();
		Assert.Equal(1, iYes);
		Assert.True(oConfirmation.IsFinished() && oConfirmation.GetResult());

		MenuManager.Instance.TriggerEvent("ShowConfirmationMessage");
		// Escape closes it as No: finished, result false, and no "YesPressed".
		Press(KeyCode.Escape);
		Assert.Equal(1, iYes);
		Assert.True(oConfirmation.IsFinished());
		Assert.False(oConfirmation.GetResult());
	}
}
