// The avatar jobs: the catalogue and applying an avatar (J19), the avatar editor (J20).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TestHost;

/// <summary>
/// Every fact begins with TestHost.Reset and BootScene.Start, so the avatar lists and editor state
/// it checks come from that boot and from any files the fact writes before it.
/// </summary>
public class AvatarTests
{
	/// <summary>
	/// Reads the singleton on each access instead of caching it, so after a new boot it gives the
	/// instance that boot created.
	/// </summary>
	static AvatarManager Manager { get { return AvatarManager.Instance; } }

	/// <summary>
	/// First throws InvalidOperationException when the avatar has no control of that name, so a
	/// missing control fails the test right here.
	/// </summary>
	static Avatar.ControlValue V(AvatarData d, string name) { return d.values.First(v => v.name == name); }
	static float F(AvatarData d, string name) { return V(d, name).fValue; }
	static string S(AvatarData d, string name) { return V(d, name).strValue; }
	/// <summary>
	/// The stored colour is read as four floats in r, g, b, a order; an array shorter than four
	/// throws IndexOutOfRangeException.
	/// </summary>
	static Color Col(AvatarData d, string name) { float[] c = V(d, name).color; return new Color(c[0], c[1], c[2], c[3]); }
	/// <summary>
	/// Allows 0.01 either way: with fat 0.9 the expected blend weight is 90, and any weight from
	/// 89.99 to 90.01 passes.
	/// </summary>
	static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.01f, expected + 0.01f); }
	/// <summary>
	/// Only r, g and b are compared, so alpha never affects the result.
	/// </summary>
	static void Near(Color expected, Color actual) { Near(expected.r, actual.r); Near(expected.g, actual.g); Near(expected.b, actual.b); }
	static Transform Find(Component o, string name) { return UnityUtils.findChild(o.transform, name); }
	static T Part<T>(Component o, string name) { return Find(o, name).GetComponent<T>(); }
	/// <summary>
	/// The place editor avatars are saved to, as persistentDataPath/editor/&lt;name&gt;.upc;
	/// MadeBefore writes there and the save test reads and checks files there.
	/// </summary>
	static string EditorFile(string name) { return Application.persistentDataPath + "/editor/" + name + ".upc"; }

	/// <summary>Editor avatars made before: the game's avatars Bea and Carlos saved as Ann and Cid.</summary>
	static void MadeBefore()
	{
		// File.WriteAllBytes does not create missing folders, so the editor folder is made first.
		Directory.CreateDirectory(Application.persistentDataPath + "/editor");
		TextAsset[] game = AvatarScenes.LoadAvatars("Game");
		// Written before the boot that reads them: Cid holds Carlos's bytes and Ann holds Bea's,
		// so Ann is the female one.
		File.WriteAllBytes(EditorFile("Cid"), game.First(t => t.name == "Carlos").bytes);
		File.WriteAllBytes(EditorFile("Ann"), game.First(t => t.name == "Bea").bytes);
	}

	[Fact]
	public void BootListsEditorStoryAndGameAvatars()
	{
		TestHost.Reset();
		MadeBefore();
		BootScene.Start();
		Assert.Equal(Scenes.MAINMENU, SceneManager.GetActiveScene().name);
		List<AvatarData> all = null;
		List<string> names = null;
		List<Avatar.eAvatarType> types = null;
		// The three lists are kept and checked again after UpdateAvatarLists without calling this
		// again, so the test relies on them being refreshed in place.
		Manager.GetAllAvatars(ref all, ref names, ref types);
		string[] game = AvatarScenes.LoadAvatars("Game").Select(t => t.name).ToArray();
		// Cid is written first but Ann comes first, so editor avatars are listed by name, then the
		// game's in LoadAvatars order; with no chapter completed there are no story avatars yet.
		Assert.Equal(new[] { "Ann", "Cid" }.Concat(game), names);

		// two story avatars a chapter completed, between the editor's and the game's
		DataManager.Instance.m_saveData.SetMaxLevelCompleted(2);
		// Two chapters give four story avatars, A and B for each, at indices 2 to 5.
		Manager.UpdateAvatarLists();
		Assert.Equal(new[] { "Ann", "Cid", "Story1A", "Story1B", "Story2A", "Story2B" }.Concat(game), names);
		Assert.Equal(Avatar.eAvatarType.STORY, types[2]);
		Assert.Equal("hairLong", S(Manager.GetAvatar("Bea"), "hair"));
		Assert.Same(all[1], Manager.GetAvatar("Cid"));
		Assert.Same(all[2], Manager.GetStoryAvatar("Story1A"));
		// Index 6 is 2 editor plus 4 story avatars, so it is the first game avatar.
		Assert.Same(all[6], Manager.GetAvatar("Alex", Avatar.eAvatarType.GAME));
		string name;
		AvatarData rnd = Manager.GetRandomAvatar(out name);
		// The name given out locates the picked avatar in the shared lists.
		Assert.Same(all[names.IndexOf(name)], rnd);
		// a missing name gives a random avatar
		Assert.Contains(Manager.GetAvatar("Nobody"), all);
		Assert.Contains(Manager.GetStoryAvatar("Nobody"), all);
		Assert.Contains(Manager.GetAvatar("Nobody", Avatar.eAvatarType.EDITOR), all);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Checks every control against the part it drives: blend weights are the value times 100, the
	/// smile and blink go to the head Animator, and ears and head size are lerped.
	/// </summary>
	static void AssertShows(Avatar av, AvatarData d)
	{
		SkinnedMeshRenderer body = Part<SkinnedMeshRenderer>(av, "body"), shirt = Part<SkinnedMeshRenderer>(av, "shirt"), hair = Part<SkinnedMeshRenderer>(av, "hair");
		// On the body, shape 0 follows gender and shape 1 follows fat; the shirt's shape 0 follows
		// fat as well.
		Near(F(d, "gender") * 100, body.GetBlendShapeWeight(0));
		Near(F(d, "fat") * 100, body.GetBlendShapeWeight(1));
		Near(F(d, "fat") * 100, shirt.GetBlendShapeWeight(0));
		Animator head = Part<Animator>(av, "head");
		Near(F(d, "smile"), head.GetLayerWeight(1));
		Near(F(d, "blink"), head.GetFloat("blink"));
		// With earsUp 0.5 this gives up = 0 and ears at (-1, 0, 0) and (1, 0, 0); the check is
		// exact equality, not Near.
		float up = Mathf.Lerp(-0.1f, 0.1f, F(d, "earsUp"));
		Assert.Equal(new Vector3(-1, up, 0), Find(av, "earL").localPosition);
		Assert.Equal(new Vector3(1, up, 0), Find(av, "earR").localPosition);
		// earsTilt 0 means -30 degrees about z and 1 means +30; the angle between the two
		// rotations must be within 0.01.
		Near(0, Quaternion.Angle(Quaternion.Euler(0, 0, Mathf.Lerp(-30, 30, F(d, "earsTilt"))), Find(av, "ear").localRotation));
		Near(Mathf.Lerp(0.8f, 1.2f, F(d, "headSize")), head.transform.localScale.x);
		Assert.Equal(S(d, "shirt"), shirt.sharedMesh.name);
		Assert.Equal(S(d, "shirtPrint"), shirt.material.GetTexture("_diffuse").name);
		// An empty hair value means the hair renderer is disabled, so "" is compared in that case.
		Assert.Equal(S(d, "hair"), hair.enabled ? hair.sharedMesh.name : "");
		// The beard renderer is enabled exactly when the beard value is not empty.
		Assert.Equal(S(d, "beard") != "", Part<MeshRenderer>(av, "beard").enabled);
		Assert.Equal(S(d, "eyes"), Part<SpriteRenderer>(av, "eyes").sprite.name);
		Near(Col(d, "skin"), body.material.color);
		Near(Col(d, "skin"), Part<MeshRenderer>(av, "head").material.color);
		Near(Col(d, "hairColor"), hair.material.GetColor("_tint"));
	}

	[Fact]
	public void AvatarDataShowsOnEveryPart()
	{
		TestHost.Reset();
		BootScene.Start();
		// a game avatar loads its own when it wakes while nobody has joined (attract mode)
		Avatar av = AvatarScenes.Rig(null, Avatar.eAvatarType.GAME, "Carlos");
		AvatarData carlos = Manager.GetAvatar("Carlos");
		AssertShows(av, carlos);
		Assert.True(av.IsMale());
		// The beard colour is read from the mesh's first vertex colour, not from a material.
		Near(Col(carlos, "beardColor"), Part<MeshFilter>(av, "beard").mesh.colors[0]);

		// animated: the values morph over a few frames, then the avatar tells it is loaded
		int loaded = 0;
		av.OnAvatarLoaded += () => loaded++;
		AvatarData bea = Manager.GetAvatar("Bea");
		// The change is animated, so the event must not have fired yet; after 15 frames it has
		// fired exactly once.
		av.SetAvatarData(bea);
		Assert.Equal(0, loaded);
		TestHost.Frames(15);
		Assert.Equal(1, loaded);
		AssertShows(av, bea);
		Assert.False(av.IsMale());
		// headSize 1 scales the head by Lerp(0.8, 1.2, 1) = 1.2, and the eyes are scaled by 1/1.2
		// (about 0.833) along x only, while y stays at 1.
		av.SetFloat("headSize", 1f);
		Near(1f / 1.2f, Find(av, "eyes").localScale.x);
		Near(1f, Find(av, "eyes").localScale.y);
		Assert.Empty(EngineHost.Exceptions);
	}

	static AvatarEditor OpenEditor()
	{
		// The scene builder is registered before the menu asks for the scene, and two frames let
		// the load finish.
		EngineHost.RegisterScene("avatarEditor", AvatarScenes.BuildEditor);
		MenuManager.Instance.LoadAvatarEditor();
		TestHost.Frames(2);
		Assert.Equal("avatarEditor", SceneManager.GetActiveScene().name);
		return AvatarEditor.Instance;
	}

	static void Category(AvatarEditor ed, CustomizableCategoriesEnum category)
	{
		// Finds the category button by its enum among all CustomizableCategory objects; First
		// throws if none matches.
		ed.OnCategoryButtonPressed(Object.FindObjectsOfType<CustomizableCategory>().First(c => c.category == category));
	}

	[Fact]
	public void EditorFirstVisitRandomizesBothGendersAndCancelGoesBack()
	{
		TestHost.Reset();
		BootScene.Start();
		AvatarEditor ed = OpenEditor();
		GameCommon common = GameCommon.Instance;
		// On a first visit the male editor avatar has gender 0 and the female one gender 1, with
		// names from the generator's matching lists.
		Assert.Equal(0f, F(common.GetEditorAvatar(true), "gender"));
		Assert.Equal(1f, F(common.GetEditorAvatar(false), "gender"));
		Assert.Contains(common.GetEditorAvatarName(true), NameGenerator.Instance.m_asMaleNames);
		Assert.Contains(common.GetEditorAvatarName(false), NameGenerator.Instance.m_asFemaleNames);
		// With no saved editor avatars the load button is off; the save test writes two first and
		// finds it on.
		Assert.False(ed.m_loadButton.interactable);

		Press(KeyCode.Escape, 3);
		Assert.Equal(Scenes.MAINMENU, SceneManager.GetActiveScene().name);
		// the next visit goes on with the avatar being made
		ed = OpenEditor();
		TestHost.Frames(15);
		Assert.Equal(common.GetEditorAvatarName(true), ed.avatarName.text);
		Assert.Equal(S(common.GetEditorAvatar(true), "shirt"), ed.avatar.GetAsset("shirt"));
		Assert.True(ed.avatar.IsMale());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EditorCategoriesTabsPartsColoursAndModifiers()
	{
		TestHost.Reset();
		BootScene.Start();
		OpenEditor();
		// The editor is opened, left and opened again, so these checks run on a second visit.
		Press(KeyCode.Escape, 3);
		AvatarEditor ed = OpenEditor();
		Avatar av = ed.avatar;
		// Screens by index: 0 is the body and 3 the hair; the slider test uses 2.
		GameObject body = ed.categoriesScreens[0], hair = ed.categoriesScreens[3];
		Category(ed, CustomizableCategoriesEnum.Body);
		Assert.True(body.activeSelf);
		Assert.False(ed.mainScreen.activeSelf);
		Assert.True(TopButtons.Instance.topButtons.activeSelf);
		Assert.False(TopButtons.Instance.buttons[(int)AdjustPanelType.Modifiers].gameObject.activeSelf);
		// the shirts (and none) two a page
		Press(KeyCode.PageUp);
		// Page one holds no shirt ("") and shirtTee, page two shirtTank and shirtPolo, so "2/2"
		// means four entries two to a page.
		Assert.Equal(new[] { "", "shirtTee" }, body.GetComponentsInChildren<AssetButton>().Select(b => b.getAssetName()));
		Press(KeyCode.PageDown);
		AssetButton[] shown = body.GetComponentsInChildren<AssetButton>();
		Assert.Equal(new[] { "shirtTank", "shirtPolo" }, shown.Select(b => b.getAssetName()));
		Assert.Equal("2/2", body.GetComponentInChildren<PageMarker>().pageText.text);
		// another shirt: the print follows to the new shirt's list
		AssetButton other = shown.First(b => b.getAssetName() != av.GetAsset("shirt"));
		body.GetComponent<AssetPanel>().OnButtonPressed(other);
		SkinnedMeshRenderer shirt = Part<SkinnedMeshRenderer>(av, "shirt");
		Assert.Equal(other.getAssetName(), shirt.sharedMesh.name);
		Assert.Contains(av.GetAsset("shirtPrint"), AssetResources.Instance.GetAssetResource("shirtPrint").GetResourceList().Select(o => o.name));
		Assert.Equal(av.GetAsset("shirtPrint"), shirt.material.GetTexture("_diffuse").name);

		// the next tab (past the hidden modifiers): the skin colours, on body and head
		Press(KeyCode.E);
		Assert.False(Find(body.transform, "main").gameObject.activeSelf);
		// The second colour button must give exactly the second allowed skin colour, on both the
		// body and the head.
		Find(body.transform, "colors").GetComponentsInChildren<Button>()[1].onClick.Invoke();
		Color skin = AssetResources.Instance.GetAllowedColors("skin")[1];
		Assert.Equal(skin, Part<SkinnedMeshRenderer>(av, "body").material.color);
		Assert.Equal(skin, Part<MeshRenderer>(av, "head").material.color);

		// hair: its modifiers on the shared sliders, then its colour tinting the beard too
		Press(KeyCode.Escape);
		Category(ed, CustomizableCategoriesEnum.Hair);
		Press(KeyCode.E);
		Assert.True(ed.modifiers.activeSelf);
		// The modifier sliders are shared: for hair slider 1 is hidden, and slider 2 drives
		// headSize, so value 1 gives a head scale of 1.2.
		Assert.False(ed.modifierSliders[1].gameObject.activeSelf);
		ed.modifierSliders[2].GetComponent<Slider>().value = 1f;
		Near(1.2f, Find(av, "head").localScale.x);
		Press(KeyCode.E);
		// The colour is taken by highlighting a button and pressing Delete; the hair colour is
		// written to beardColor too.
		hair.GetComponent<ColorsPanel>().OnHighlighted(Find(hair.transform, "colors").GetComponentsInChildren<Button>()[1]);
		Press(KeyCode.Delete);
		Assert.Equal(Color.red, Part<SkinnedMeshRenderer>(av, "hair").material.GetColor("_tint"));
		Assert.Equal(Color.red, Col(av.GetAvatarData(), "beardColor"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EditorSlidersGenderSwitchAndRandomize()
	{
		TestHost.Reset();
		BootScene.Start();
		AvatarEditor ed = OpenEditor();
		SkinnedMeshRenderer body = Part<SkinnedMeshRenderer>(ed.avatar, "body");
		Category(ed, CustomizableCategoriesEnum.Ears);
		Transform shape = ed.categoriesScreens[2].transform;
		// fat 0.9 gives weight 90 on body shape 1 and on shirt shape 0.
		Part<Slider>(shape, "fat").value = 0.9f;
		Near(90, body.GetBlendShapeWeight(1));
		Near(90, Part<SkinnedMeshRenderer>(ed.avatar, "shirt").GetBlendShapeWeight(0));
		// the related slider shows the mean of its sliders and moves them all
		Slider both = Part<Slider>(shape, "fatAndSmile");
		// With smile s the combined slider reads (0.9 + s) / 2; setting it to 1 puts fat at 1
		// (weight 100) and smile at 1 (layer weight 1).
		Near((0.9f + Part<Slider>(shape, "smile").value) / 2, both.value);
		both.value = 1f;
		Near(100, body.GetBlendShapeWeight(1));
		Near(1, Part<Animator>(ed.avatar, "head").GetLayerWeight(1));

		// switching gender keeps this man and brings the woman made before
		Press(KeyCode.Escape);
		Slider gender = Part<Slider>(ed.mainScreen.transform, "gender");
		// Gender 1 brings in the female editor avatar and her name; going back to 0 restores the
		// man with his fat still at 100.
		gender.value = 1f;
		TestHost.Frames(15);
		Assert.False(ed.avatar.IsMale());
		Near(100, body.GetBlendShapeWeight(0));
		Assert.Equal(GameCommon.Instance.GetEditorAvatarName(false), ed.avatarName.text);
		gender.value = 0f;
		TestHost.Frames(15);
		Assert.True(ed.avatar.IsMale());
		Near(100, body.GetBlendShapeWeight(1));

		ed.OnRandomPressed();
		TestHost.Frames(15);
		// A randomized fat weight of 20 to 80 means fat from 0.2 to 0.8; the name from the male
		// list shows the gender stayed male.
		Assert.InRange(body.GetBlendShapeWeight(1), 20, 80);
		Assert.Contains(ed.avatarName.text, NameGenerator.Instance.m_asMaleNames);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EditorSavesUnderATypedNameLoadsAndDeletes()
	{
		TestHost.Reset();
		MadeBefore();
		BootScene.Start();
		AvatarEditor ed = OpenEditor();
		// On here because MadeBefore wrote two editor avatars.
		Assert.True(ed.m_loadButton.interactable);
		ed.OnSavePressed();
		VirtualKeyboard kb = VirtualKeyboard.Instance;
		// The keyboard opens holding the current name.
		Assert.Equal(ed.avatarName.text, kb.GetInputText());
		while (kb.GetInputText().Length > 0) Press(KeyCode.Backspace);
		// the first letter upper case; twenty letters at most
		for (int i = 0; i < 25; i++) kb.m_aoLetters[1].onClick.Invoke();
		// 25 presses keep only 20 letters: one capital B and then 19 b.
		Assert.Equal("B" + new string('b', 19), kb.GetInputText());
		while (kb.GetInputText().Length > 0) Press(KeyCode.Backspace);
		foreach (KeyCode e in new[] { KeyCode.B, KeyCode.O, KeyCode.B }) Press(e);
		// Shift makes only the next letter upper case, so B, O, B, shift, X gives "BobX".
		kb.OnShiftPressed();
		Press(KeyCode.X);
		Assert.Equal("BobX", kb.GetInputText());
		Press(KeyCode.Return);
		Assert.Equal("BobX", ed.avatarName.text);
		ed.OnSavePressed();
		Press(KeyCode.Z);
		Press(KeyCode.Escape);
		Assert.Equal("BobX", kb.GetInputText());	// cancelled: the letter typed is dropped
		AvatarData saved = new AvatarData();
		// Reading the file back shows the first save wrote it under the typed name.
		saved.LoadFromBinary(EditorFile("BobX"));
		SaveData save = DataManager.Instance.m_saveData;
		Assert.Equal(1, save.m_avatarsCreated);
		// Achievement 3 is the one the boot defines for avatars created, with requirement 1, so
		// one save completes it.
		Assert.Contains(3, save.m_achievementsCompleted);

		// the same name again: asked before it is overwritten (no: back to the keyboard)
		ed.avatar.SetFloat("fat", 0.31f);
		ed.OnSavePressed();
		// Return on a name that already exists opens the confirmation; Cancel goes back to the
		// keyboard, Return asks again, and Accept overwrites.
		Press(KeyCode.Return);
		Assert.False(ConfirmationMessage.Instance.IsFinished());
		ConfirmationMessage.Instance.Cancel();
		Press(KeyCode.Return);
		ConfirmationMessage.Instance.Accept();
		saved.LoadFromBinary(EditorFile("BobX"));
		Assert.Equal(0.31f, F(saved, "fat"));
		// Overwriting still leaves one avatar created, so saving under an existing name is not
		// counted as a new avatar.
		Assert.Equal(1, save.m_avatarsCreated);

		// the load panel: two a page, by name; pressing one loads it into the editor
		AvatarLoadPanel panel = AvatarLoadPanel.Instance;
		ed.OnLoadPressed();
		TestHost.Frames(8);
		Button[] buttons = panel.m_oPanel.GetComponentsInChildren<Button>();
		// Ann, BobX and Cid are listed by name, two to a page, so Cid is alone on page two.
		Assert.Equal(new[] { "Ann", "BobX" }, buttons.Select(b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));
		Assert.Equal("1/2", panel.m_pageMarker.pageText.text);
		buttons[0].onClick.Invoke();
		TestHost.Frames(15);
		Assert.Equal("Ann", ed.avatarName.text);
		// Ann is the copy of Bea, so the loaded avatar is female.
		Assert.False(ed.avatar.IsMale());
		Assert.Equal(S(Manager.GetEditorAvatar("Ann"), "shirt"), ed.avatar.GetAsset("shirt"));

		// the third, on the next page, deleted once confirmed
		ed.OnLoadPressed();
		TestHost.Frames(8);
		Press(KeyCode.RightArrow);
		Press(KeyCode.RightArrow);
		Assert.Equal("2/2", panel.m_pageMarker.pageText.text);
		// Deleting after confirmation removes both Cid's file and the manager's entry, leaving Ann
		// and BobX.
		Press(KeyCode.Delete);
		ConfirmationMessage.Instance.Accept();
		TestHost.Frames(2);
		Assert.False(File.Exists(EditorFile("Cid")));
		Assert.False(Manager.ExistsEditorAvatar("Cid"));
		Assert.Equal(2, Manager.GetEditorAvatarsCount());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RandomizerGivesFacialHairAsOftenAsAsked()
	{
		TestHost.Reset();
		BootScene.Start();
		AvatarRandomizer rnd = AvatarRandomizer.Instance;
		// Both probabilities are 1, so each of the 20 rounds must give a beard and no moustache;
		// gender 0 makes the rig male first.
		rnd.faceHairProb = rnd.beardVsMoustacheProb = 1f;
		Avatar av = AvatarScenes.Rig(null, Avatar.eAvatarType.EDITOR);
		av.SetFloat("gender", 0f);
		for (int i = 0; i < 20; i++)
		{
			rnd.RandomizeAvatar(av);
			Assert.NotEqual("", av.GetAsset("beard"));
			Assert.Equal("", av.GetAsset("moustache"));
		}
	}
}
