// The avatars as the game's scenes hold them: the boot scene's avatar catalogue (with the built-in avatars
// of 001_I2/Avatars), an avatar's rig (a character's customizable parts) and the avatar editor scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static TestHost;
using CC = Avatar.CustomizationControl;
using CT = Avatar.ControlType;
using AR = AssetResources;

/// <summary>
/// Builds in code the avatar objects and scenes the tests use, filling each component's fields
/// directly: the catalogue prefabs, a rig of customizable parts and the editor scene. The editor
/// reuses the rig builder for its own avatar and for the load panel's button template.
/// </summary>
public static class AvatarScenes
{
	/// <summary>The built-in avatars of a folder (Game, Story) as TextAssets named after their files, in name order.</summary>
	public static TextAsset[] LoadAvatars(string folder)
	{
		// Files are sorted by ordinal comparison, so the order does not depend on culture or on
		// how the file system lists them. Each file becomes a TextAsset named without its
		// extension, so Avatars/Game/a.bytes gives one named "a". A missing folder makes
		// Directory.GetFiles throw.
		return Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Avatars", folder), "*.bytes").OrderBy(f => f, StringComparer.Ordinal)
			.Select(f => new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
	}

	/// <summary>
	/// Calls create once per name, so every name gets its own instance: Named(NewMesh, "a", "b")
	/// gives two distinct meshes named a and b. No names gives an empty array.
	/// </summary>
	static T[] Named<T>(Func<T> create, params string[] names) where T : Object
	{
		return names.Select(s => { T o = create(); o.name = s; return o; }).ToArray();
	}

	/// <summary>
	/// The three vertices give the mesh a vertex count of 3, the only non-empty length the stub
	/// Mesh accepts for its colours. The stub keeps the "fat" blend shape by name only.
	/// </summary>
	static Mesh NewMesh()
	{
		Mesh m = new Mesh { vertices = new Vector3[3] };
		m.AddBlendShapeFrame("fat", 100, null, null, null);
		return m;
	}

	/// <summary>
	/// A null res becomes an empty array, and the male, female, editor and exclusive lists all
	/// start as the same shared empty array. Callers that need gender lists replace them
	/// afterwards, as the hair entry does. With no deps given, the params array is empty, not null.
	/// </summary>
	static AR.sAssetResource Res(string control, bool empty, Object[] res, string parent = "", params AR.DependantResource[] deps)
	{
		Object[] none = new Object[0];
		return new AR.sAssetResource { avatarControlName = control, allowEmptyOption = empty, m_parentControl = parent, m_resources = res ?? none,
			m_resourcesMale = none, m_resourcesFemale = none, m_resourcesEditor = none, m_resourcesExclusive = none, m_dependantResources = deps };
	}

	/// <summary>
	/// Builds one set of 4×4 textures tied to a key. Dep("shirtTee", "printStripes", "printDots")
	/// gives two textures filed under the shirt mesh name shirtTee.
	/// </summary>
	static AR.DependantResource Dep(string key, params string[] textures)
	{
		return new AR.DependantResource { m_keyValue = key, m_resources = Named(() => new Texture2D(4, 4), textures) };
	}

	/// <summary>
	/// With no colours given, allowedColors is an empty array. beardColor is built that way and
	/// names hairColor in getFromControl instead.
	/// </summary>
	static AR.sAssetColors Colors(string control, string from, params Color[] colors)
	{
		return new AR.sAssetColors { avatarControlName = control, getFromControl = from, allowedColors = colors };
	}

	/// <summary>
	/// The axis is stored in the control's min field and defaults to the zero vector. For example,
	/// R("earsUp", -0.1f, 0.1f, Vector3.up) gives range (-0.1, 0.1) and min (0, 1, 0).
	/// </summary>
	static CC R(string name, float min, float max, Vector3 axis = default(Vector3))
	{
		return new CC { name = name, range = new Vector2(min, max), min = axis };
	}

	/// <summary>The avatar catalogue's manager prefabs (the built-in avatars, the customizable controls, the parts, the randomizer).</summary>
	public static void Catalogue(Transform prefabs)
	{
		AvatarManager am = Add<AvatarManager>(prefabs, "AvatarManager");
		AvatarControls ac = am.gameObject.AddComponent<AvatarControls>();
		// headSize is the only entry built with scale limits instead of a range: 0.8 to 1.2, with
		// scaleVector (1, 0, 1).
		ac.m_controlList = new List<CC> { R("gender", 0, 100), R("fat", 0, 100), R("smile", 0, 1), R("blink", 0, 1),
			R("earsUp", -0.1f, 0.1f, Vector3.up), R("earsTilt", -30, 30, Vector3.forward),
			new CC { name = "headSize", scaleMin = 0.8f, scaleMax = 1.2f, scaleVector = new Vector3(1, 0, 1) } };
		Set(am, "m_avatarControls", ac);
		// The built-in avatars are read from disk when the catalogue is built, so the Avatars/Game
		// and Avatars/Story folders must sit under the test binaries' base directory.
		Set(am, "m_gameAvatars", LoadAvatars("Game"));
		Set(am, "m_storyAvatars", LoadAvatars("Story"));
		Set(am, "m_crowdAvatars", new AvatarManager.SceneCrowdAvatar[0]);

		AR res = Add<AR>(prefabs, "AssetResources");
		// Entry order matters, because the hair entry is later reached by index: 0 shirt, 1
		// shirtPrint, 2 hair, 3 beard, 4 moustache, 5 eyes. shirtPrint has no options of its own;
		// it names shirt as its parent and holds two prints per shirt mesh, keyed by those mesh
		// names.
		res.m_aAssetResources = new[] { Res("shirt", true, Named(NewMesh, "shirtTee", "shirtTank", "shirtPolo")),
			Res("shirtPrint", false, null, "shirt", Dep("shirtTee", "printStripes", "printDots"), Dep("shirtTank", "printPlain", "printLogo"), Dep("shirtPolo", "printCheck", "printWave")),
			Res("hair", true, null), Res("beard", true, Named(NewMesh, "beardFull", "beardGoatee")), Res("moustache", true, Named(NewMesh, "moustacheThin")),
			Res("eyes", false, Named(() => new Sprite(), "eyesRound", "eyesNarrow", "eyesWide")) };
		// Index 2 is hair: its general list is empty, and its options come only from the male and
		// female lists set next.
		res.m_aAssetResources[2].dependsOnGender = true;
		res.m_aAssetResources[2].m_resourcesMale = Named(NewMesh, "hairShort", "hairSpiky");
		res.m_aAssetResources[2].m_resourcesFemale = Named(NewMesh, "hairLong", "hairBun");
		// skin and hairColor get three colours each; beardColor gets none of its own.
		res.m_aAssetColors = new[] { Colors("skin", "", new Color(1f, 0.87f, 0.77f), new Color(0.6f, 0.4f, 0.26f), new Color(0.36f, 0.22f, 0.13f)),
			Colors("hairColor", "", Color.black, Color.red, Color.yellow), Colors("beardColor", "hairColor") };

		AvatarRandomizer rnd = Add<AvatarRandomizer>(prefabs, "AvatarRandomizer");
		// The male and female fields are given the same array instances, so changing an element of
		// one changes the other.
		rnd.randomizableAssets = rnd.randomizableAssets_female = new[] { "shirt", "shirtPrint", "eyes" };
		// The skin entry lists no colours, while the second entry drives hairColor and beardColor
		// together from black and red.
		rnd.randomizableColors = rnd.randomizableColors_female = new[] {
			new AvatarRandomizer.ColorControl { avatarControlName = new[] { "skin" }, colors = new Color[0] },
			new AvatarRandomizer.ColorControl { avatarControlName = new[] { "hairColor", "beardColor" }, colors = new[] { Color.black, Color.red } } };
		rnd.randomizableFloats = rnd.randomizableFloats_female = new[] { new AvatarRandomizer.sFloatControl { avatarControlName = "fat", limits = new Vector2(0.2f, 0.8f) } };
		// These names must match the hair, beard and moustache entries of the asset resources
		// above.
		rnd.hairControl = "hair";
		rnd.beardControl = "beard";
		rnd.moustacheControl = "moustache";

	}

	/// <summary>
	/// Builds a control on one object, with an empty linkedControls list and no counter-scale
	/// objects. For a blend shape control, ints holds the shape's index on the target mesh: body's
	/// shapes are added as gender then fat, so fat on body is index 1.
	/// </summary>
	static CC C(string name, CT type, Transform obj, string index = "", params int[] ints)
	{
		return new CC { name = name, controlType = type, controlObjects = new[] { obj }, controlIndexString = index,
			controlIndexInts = ints, linkedControls = new List<string>(), counterScaleObjects = new Transform[0] };
	}

	/// <summary>
	/// Each part gets its own Standard material, and a MeshRenderer part also gets an empty
	/// MeshFilter. Shape names may be given only when T is SkinnedMeshRenderer: for any other
	/// renderer the as-cast gives null and the assignment throws. A part built without shapes has
	/// no mesh.
	/// </summary>
	static Transform Part<T>(Transform parent, string name, params string[] shapes) where T : Renderer
	{
		T r = Add<T>(parent, name);
		r.sharedMaterial = new Material(Shader.Find("Standard"));
		if (r is MeshRenderer) r.gameObject.AddComponent<MeshFilter>();
		if (shapes.Length == 0) return r.transform;
		Mesh m = new Mesh();
		foreach (string s in shapes) m.AddBlendShapeFrame(s, 100, null, null, null);
		(r as SkinnedMeshRenderer).sharedMesh = m;
		return r.transform;
	}

	/// <summary>A character with its customizable parts (the avatar prefab); its Avatar wakes when it is active.</summary>
	public static Avatar Rig(Transform parent, Avatar.eAvatarType type, string toLoad = "")
	{
		// The root stays inactive while its parts and controls are set up, so the Avatar added
		// below does not wake until its control list is complete.
		GameObject root = Child(parent, "avatar");
		root.SetActive(false);
		// body carries gender as shape 0 and fat as shape 1, while shirt carries fat as shape 0.
		// These indices are the ints the controls below pass.
		Transform body = Part<SkinnedMeshRenderer>(root.transform, "body", "gender", "fat"), shirt = Part<SkinnedMeshRenderer>(root.transform, "shirt", "fat");
		Transform neck = Child(root.transform, "CUSTOM_neck").transform, head = Part<MeshRenderer>(neck, "head");
		// The smile control names the "smile" layer, which is listed after the base layer.
		head.gameObject.AddComponent<Animator>().layerNames = new[] { "Base Layer", "smile" };
		// earL and earR are pivots under the neck, one unit to each side. Only earL holds the
		// "ear" child, which the earsTilt control turns.
		Transform earL = Child(neck, "earL").transform, earR = Child(neck, "earR").transform, ear = Child(earL, "ear").transform;
		earL.localPosition = Vector3.left;
		earR.localPosition = Vector3.right;
		// hair is a skinned part with no blend shapes; beard is a plain mesh part.
		Transform hair = Part<SkinnedMeshRenderer>(head, "hair"), beard = Part<MeshRenderer>(head, "beard");
		Avatar av = root.AddComponent<Avatar>();
		av.avatarType = type;
		av.avatarToLoad = toLoad;
		// The code below relies on these positions in the list: 5 earsUp, 7 headSize, 13 eyes, 14
		// skin. fat appears twice, so one value drives both the body shape and the shirt shape.
		av.controlList = new List<CC> { C("gender", CT.Blendshape, body, "", 0), C("fat", CT.Blendshape, body, "", 1),
			C("fat", CT.Blendshape, shirt, "", 0), C("smile", CT.AnimationLayer, head, "smile"), C("blink", CT.AnimatorParameterFloat, head, "blink"),
			C("earsUp", CT.MoveRelative, earL), C("earsTilt", CT.RotateAxis, ear), C("headSize", CT.Scale, head),
			C("shirt", CT.MeshChange, shirt), C("shirtPrint", CT.TextureChange, shirt), C("hair", CT.MeshChange, hair),
			C("beard", CT.MeshChange, beard), C("moustache", CT.MeshChange, Part<MeshRenderer>(head, "moustache")),
			C("eyes", CT.SpriteChange, Child(head, "eyes", typeof(SpriteRenderer)).transform),
			C("skin", CT.Color, body), C("hairColor", CT.Color, hair, "_tint"), C("beardColor", CT.VertexColor, beard) };
		// Replaces the objects of entry i and stores the entry back into the list, so the change
		// holds even when the entry read out is a copy.
		Action<int, Transform[]> Objects = (i, a) => { CC c = av.controlList[i]; c.controlObjects = a; av.controlList[i] = c; };
		// earsUp moves both ear pivots.
		Objects(5, new[] { earL, earR });
		// skin colours both the body and the head.
		Objects(14, new[] { body, head });
		// Index 7 is headSize; its counter-scale list is the eyes control's own array, not a copy.
		CC size = av.controlList[7];
		size.counterScaleObjects = av.controlList[13].controlObjects;	// the eyes keep their size on a wider head
		av.controlList[7] = size;
		// Activating the root now lets the Avatar wake with the full control list.
		root.SetActive(true);
		return av;
	}

	/// <summary>A category screen: a paged grid of parts (two a page) and, when given, its colours and its top-button tabs.</summary>
	static GameObject Screen(Transform ui, string name, string control, AssetButton.AssetType type, string colors = null)
	{
		AssetPanel panel = Add<AssetPanel>(ui, name);
		Transform screen = panel.transform, main = Child(screen, "main", typeof(RectTransform)).transform;
		panel.avatarControlName = control;
		// Two columns by one row give two parts a page.
		panel.maxColumns = 2;
		panel.maxRows = 1;
		panel.referenceButton = Add<AssetButton>(main, "assetButton", typeof(RectTransform));
		panel.referenceButton.assetType = type;
		panel.referenceButton.target = new GameObject[0];
		panel.selected = Add<Image>(main, "selected", typeof(RectTransform));
		panel.m_pageMarker = Fill(Add<PageMarker>(screen, "pageMarker"), 1);
		// No modifiers are allowed by default; the hair screen replaces this list after it is
		// built.
		panel.allowedModifiers = new AssetPanel.ModifierControls[0];
		// The print screen takes this return, so it gets no CategoryContainer or ColorsPanel.
		if (colors == null) return screen.gameObject;
		// The container gets the parts grid as main and a colors child, which holds the colour
		// button template and its selection image.
		CategoryContainer cc = screen.gameObject.AddComponent<CategoryContainer>();
		cc.main = main.gameObject;
		cc.colors = Child(screen, "colors");
		ColorsPanel cp = screen.gameObject.AddComponent<ColorsPanel>();
		cp.avatarControlName = colors;
		cp.referenceButton = Add<Button>(cc.colors.transform, "colorButton", typeof(Image));
		cp.selected = Add<Image>(cc.colors.transform, "selected");
		return screen.gameObject;
	}

	/// <summary>
	/// The component is added together with a Slider. control is used only when T is, or derives
	/// from, CustomizationSlider, and is ignored otherwise.
	/// </summary>
	static T Slider<T>(Transform parent, string name, string control = "") where T : Component
	{
		T s = Add<T>(parent, name, typeof(Slider));
		if (s is CustomizationSlider) (s as CustomizationSlider).controlName = control;
		return s;
	}

	/// <summary>The avatar editor scene.</summary>
	public static void BuildEditor()
	{
		Child(null, "EventSystem", typeof(EventSystem));
		Child(null, "Main Camera", typeof(Camera)).tag = "MainCamera";
		Transform ui = Child(null, "Canvas").transform;
		AvatarEditor ed = Add<AvatarEditor>(ui, "AvatarEditor");
		// The editor's avatar is a full rig at the scene root, not under the canvas.
		ed.avatar = Rig(null, Avatar.eAvatarType.EDITOR);
		ed.mainScreen = Child(ui, "mainScreen", typeof(MenuCanvas));
		Transform main = ed.mainScreen.transform;
		ed.m_loadButton = Add<Button>(main, "load");
		ed.avatarName = Text(main, "name");
		// Makes one button per category from Body to Hair, each named after its value. This relies
		// on those enum values running in that order.
		for (CustomizableCategoriesEnum e = CustomizableCategoriesEnum.Body; e <= CustomizableCategoriesEnum.Hair; e++)
		{
			Add<CustomizableCategory>(main, e.ToString(), typeof(Button)).category = e;
		}
		Slider<GenderSlider>(main, "gender", "gender");
		ed.modifiers = Child(ui, "modifiers");
		// ToArray runs the lazy Select once, making one slider per type, in the order Move,
		// Rotate, Scale.
		ed.modifierSliders = new[] { ModifierSliderType.Move, ModifierSliderType.Rotate, ModifierSliderType.Scale }.Select(t => {
			ModifierSlider s = Slider<ModifierSlider>(ed.modifiers.transform, t.ToString());
			s.modifierSliderType = t;
			return s; }).ToArray();

		// categories: Body (shirts, skin colour), Head (the shirt's prints), Ears (shape sliders), Hair (hair, its colour, modifiers)
		Transform shape = Child(ui, "shape").transform;
		// fat and smile are built first because the RelatedSlider below holds their Slider
		// components.
		Slider fat = Slider<CustomizationSlider>(shape, "fat", "fat").GetComponent<Slider>(), smile = Slider<CustomizationSlider>(shape, "smile", "smile").GetComponent<Slider>();
		Slider<RelatedSlider>(shape, "fatAndSmile").relatedSliders = new[] { fat, smile };
		// The hair screen is built before the array so that its extras can be set: Scale drives
		// headSize and Move drives earsUp, and its colour panel lists beardColor in m_tintOthers.
		GameObject hair = Screen(ui, "hair", "hair", AssetButton.AssetType.Mesh, "hairColor");
		hair.GetComponent<AssetPanel>().allowedModifiers = new[] {
			new AssetPanel.ModifierControls { modifierType = ModifierSliderType.Scale, avatarControlName = "headSize" },
			new AssetPanel.ModifierControls { modifierType = ModifierSliderType.Move, avatarControlName = "earsUp" } };
		hair.GetComponent<ColorsPanel>().m_tintOthers = new[] { "beardColor" };
		ed.categoriesScreens = new[] { Screen(ui, "body", "shirt", AssetButton.AssetType.Mesh, "skin"),
			Screen(ui, "print", "shirtPrint", AssetButton.AssetType.Texture), shape.gameObject, hair };

		TopButtons top = Add<TopButtons>(ui, "TopButtons");
		top.topButtons = Child(top.transform, "bar");
		// The handlers below are tied to array positions (0 assets, 1 modifiers, 2 colors), so
		// reordering these names would swap which button calls which handler.
		top.buttons = new[] { "assets", "modifiers", "colors" }.Select(s => Add<Button>(top.topButtons.transform, s)).ToArray();
		top.buttons[0].onClick.AddListener(top.OnAssetButtonPressed);
		top.buttons[1].onClick.AddListener(top.OnModifiersButtonPressed);
		top.buttons[2].onClick.AddListener(top.OnColorsButtonPressed);
		top.selected = Child(top.topButtons.transform, "selected").transform;

		VirtualKeyboard kb = Add<VirtualKeyboard>(ui, "VirtualKeyboard");
		kb.m_aKeyboard = Add<Animator>(kb.transform, "keys");
		Transform keys = kb.m_aKeyboard.transform;
		kb.m_oKeyboard = keys.gameObject;
		kb.m_asLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		// ToArray builds one Button per letter, A to Z in order, each named after its letter and
		// given a Text child.
		kb.m_aoLetters = kb.m_asLetters.Select(c => { Button b = Add<Button>(keys, c.ToString()); Text(b.transform); return b; }).ToArray();
		kb.m_oEnter = Add<Button>(keys, "enter");
		kb.m_oInputText = Text(keys, "input");
		kb.m_aoShiftImages = new[] { Child(keys, "lower"), Child(keys, "upperOnce"), Child(keys, "upper") };

		// Builds the confirmation dialog under the canvas; its out value is not needed here.
		BootScene.Confirmation(ui, out _);

		AvatarLoadPanel lp = Add<AvatarLoadPanel>(ui, "AvatarLoadPanel");
		lp.m_menuCanvas = Add<MenuCanvas>(lp.transform, "panel", typeof(Animator));
		lp.m_oPanel = lp.m_menuCanvas.gameObject;
		// The load panel starts hidden.
		lp.m_oPanel.SetActive(false);
		lp.m_aAnimator = lp.m_oPanel.GetComponent<Animator>();
		lp.sourceButton = Child(lp.m_oPanel.transform, "avatarButton", typeof(Button));
		Text(lp.sourceButton.transform);
		// The button template holds a full rig. Because the panel is already inactive, the rig's
		// own SetActive(true) leaves it inactive in the hierarchy, so this template's Avatar does
		// not wake here.
		Rig(lp.sourceButton.transform, Avatar.eAvatarType.EDITOR);
		// Two columns by one row give two avatar buttons a page.
		lp.maxCols = 2;
		lp.maxRows = 1;
		lp.m_pageMarker = Fill(Add<PageMarker>(lp.m_oPanel.transform, "pageMarker"), 1);
		lp.marker = Add<RectTransform>(lp.m_oPanel.transform, "marker");
	}
}
