/*
 * Drives the avatar customization screen. Awake prepares the avatar, the asset resources and every
 * category screen's panels and sliders. Start then either randomizes and autosaves one avatar per
 * gender on the first visit, or restores the last edited one from GameCommon. Category buttons
 * swap the main screen for a single category screen, and UICancel in Update steps back out again.
 * Save and load are modal: the editor disables itself and the main buttons and subscribes to
 * EventManager events, and the matching cancel handler re-enables everything and unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;


public class AvatarEditor : SceneSingleton<AvatarEditor> 
{
	public Avatar avatar;

	public GameObject[] categoriesScreens;
	public GameObject mainScreen;
	public GameObject modifiers;
	public ModifierSlider[] modifierSliders;
	public TextMeshProUGUI avatarName;
	public Button m_loadButton;

	/// <summary>
	/// Used as an index into categoriesScreens by SetCategory and Update, so the enum's integer
	/// values must follow the array's order.
	/// </summary>
	CustomizableCategoriesEnum currentCategory;
	/// <summary>
	/// True while the main screen is shown; Update uses it to decide whether UICancel returns to
	/// the main screen or leaves the editor.
	/// </summary>
	bool mainMenu = true;
	AssetPanel currentPanel;
	MenuCanvas mainMenuCanvas;
	Selectable[] mainMenuSelectables;

	/// <summary>
	/// Name shown under the avatar, prefilled in the keyboard when saving, and used as the save
	/// file name.
	/// </summary>
	private string m_sCurrentName;

	public override void Awake()
	{
		base.Awake();

        avatar.InitAvatar();

        SceneSingleton<AssetResources>.Instance.InitResources();

        mainMenuCanvas = mainScreen.GetComponent<MenuCanvas>();
		mainMenuSelectables = mainMenuCanvas.transform.GetComponentsInChildren<Selectable>();

		// Screens are hidden in Start, so sliders are collected with includeInactive true; only
		// enabled ColorsPanel components are initialized.
		for(int i=0;i<categoriesScreens.Length;i++)
		{
			if(categoriesScreens[i].GetComponent<AssetPanel>()!=null)
			{ 
				categoriesScreens[i].GetComponent<AssetPanel>().InitPanel();
			}

			ColorsPanel[] colorPanels=categoriesScreens[i].GetComponents<ColorsPanel>();

            foreach (ColorsPanel colorPanel in colorPanels)
			{
				if (colorPanel.enabled)
					colorPanel.InitColorsPanel();
			}

			CustomizationSlider[] sliders=categoriesScreens[i].transform.GetComponentsInChildren<CustomizationSlider>(true);

            foreach (CustomizationSlider slider in sliders)
			{
				slider.InitSlider();
			}					
		}		

		foreach (ModifierSlider slider in modifierSliders)
		{
			slider.InitSlider();
		}
		// Modifier sliders start hidden; SetCategory keeps them hidden for screens without an
		// AssetPanel.
		SetModifiersVisible(false);

	}

	/// <summary>
	/// Linear search over the category screens; returns the first panel whose avatarControlName
	/// matches, or null when none does.
	/// </summary>
	public AssetPanel GetAssetPanel(string controlName)
	{
		for(int i=0;i<categoriesScreens.Length;i++)
		{
			AssetPanel panel=categoriesScreens[i].GetComponent<AssetPanel>();

			if(panel != null && panel.avatarControlName==controlName) return panel;
		}		

		return null;
	}

	public void Start()
	{
		mainScreen.SetActive(true);

		m_loadButton.interactable = SceneSingleton<AvatarManager>.Instance.GetEditorAvatarsCount() > 0;

		SceneSingleton<TopButtons>.Instance.SetTopButtonsVisible(false);

		for(int i=0;i<categoriesScreens.Length;i++)
		{
			categoriesScreens[i].SetActive(false);	
		}

		// First visit: a gender 1 avatar is randomized and autosaved into the non-masculine slot,
		// then a gender 0 avatar into the masculine slot. The editor ends on the masculine one,
		// with EditorLastAvatarFemale false because that was the last autosave.
		if (!SceneSingleton<GameCommon>.Instance.EditorRandomDone)
        {
            SceneSingleton<GameCommon>.Instance.EditorRandomDone = true;

            avatar.SetFloat("gender", 1f);
			SceneSingleton<AvatarRandomizer>.Instance.RandomizeAvatar(avatar, false, false);
            m_sCurrentName = SceneSingleton<NameGenerator>.Instance.GetName(false);
            AutoSaveAvatar();



            avatar.SetFloat("gender", 0f);
			SceneSingleton<AvatarRandomizer>.Instance.RandomizeAvatar(avatar, false, false);
            m_sCurrentName = SceneSingleton<NameGenerator>.Instance.GetName(true);
            AutoSaveAvatar();

            UpdatePanels();
			avatarName.text = m_sCurrentName;
		}
        else
        {
            // Later visits reload the working copy of whichever gender was edited last.
            bool bMasculine = !SceneSingleton<GameCommon>.Instance.EditorLastAvatarFemale;
            avatarName.text = SceneSingleton<GameCommon>.Instance.GetEditorAvatarName(bMasculine);
            avatar.SetLoadingControlValues(true);
            SetAvatarControls(SceneSingleton<GameCommon>.Instance.GetEditorAvatar(bMasculine));
            avatar.SetLoadingControlValues(false);
            m_sCurrentName = avatarName.text;
        }
		
	}

	/// <summary>
	/// Shows only the chosen category screen and hides the main screen. A panelless screen hides
	/// the modifiers; otherwise its panel is activated.
	/// </summary>
	public void SetCategory(CustomizableCategoriesEnum newCategory)
	{
		currentCategory=newCategory;

        int indexCategory = (int) newCategory;

		currentPanel = categoriesScreens[indexCategory].GetComponent<AssetPanel>();

        for (int i=0;i<categoriesScreens.Length;i++)
		{
			categoriesScreens[i].SetActive(i==indexCategory);	
		}
			
		if(currentPanel==null)
		{
			SetModifiersVisible(false);
		} else 
		{ 
			currentPanel.ActivatePanel();				
		}

		SceneSingleton<TopButtons>.Instance.SetTopButtonsVisible(true);

		mainScreen.SetActive(false);

		mainMenu=false;
	}

	public void OnCategoryButtonPressed(CustomizableCategory category)	{

		SetCategory(category.category);

	}

	public void SetModifiersVisible(bool bVisible)
	{
		modifiers.SetActive(bVisible);
	}

	/// <summary>
	/// Each modifier slider stays visible only if allowedSliders has an entry of its modifierType;
	/// the first such entry gives its control name. Example: entries of two types show those two
	/// sliders and hide the rest; an empty array hides all.
	/// </summary>
	public void SetupModifiers(AssetPanel.ModifierControls[] allowedSliders)
	{
        foreach (ModifierSlider slider in modifierSliders)
		{
			bool listed=false;

			for(int i=0;i<allowedSliders.Length;i++)
			{
				AssetPanel.ModifierControls modControls=allowedSliders[i];

				if(slider.modifierSliderType==modControls.modifierType)
				{
					slider.SetControlName(modControls.avatarControlName);
					slider.UpdateSliderValue();
					listed=true;
					break;
				}
			}

			slider.gameObject.SetActive(listed);

		}
	}

	/// <summary>
	/// Disabling this component stops Update from reacting to UICancel while the keyboard is open.
	/// </summary>
	public void OnSavePressed()
    {
		enabled = false;
		EnableMainButtons(false);

		SceneSingleton<EventManager>.Instance.StartListening("NameEntered", OnNameEntered);

		SceneSingleton<EventManager>.Instance.StartListening("NameCancel", OnNameCancel);

        SceneSingleton<VirtualKeyboard>.Instance.SetInputText(m_sCurrentName);
        SceneSingleton<VirtualKeyboard>.Instance.ShowKeyboard(true);
    }

    /// <summary>
    /// Only names that do not exist yet increase m_avatarsCreated and trigger the achievement
    /// checks; overwrites are not counted.
    /// </summary>
    public void OnNameEntered()
    {
		string sName= SceneSingleton<VirtualKeyboard>.Instance.GetInputText();

		

		if (SceneSingleton<AvatarManager>.Instance.ExistsEditorAvatar(sName))
		{
			// The keyboard listeners stay subscribed while the confirmation is open, so after a
			// "No" the user can edit the name and fire NameEntered again.
			SceneSingleton<ConfirmationMessage>.Instance.Show(UnityUtils.getTranslation("editor/overwriteAvatar"),
																	ConfirmationClosedOverwrite, ConfirmationMessage.ConfirmationButtons.YesNo);
		}
		else
		{
			SaveWithName(sName);

            SceneSingleton<DataManager>.Instance.m_saveData.m_avatarsCreated++;
            SceneSingleton<DataManager>.Instance.SaveGame();

			//STATS
            StateMachineSingleton<AchievementsManager>.Instance.statChanged();
            //STATS
            StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.AVATARS_CREATED);
        }
    }

    public void ConfirmationClosedMaxAvatars()
    {
		OnNameCancel();
	}

	public void ConfirmationClosedOverwrite()
	{
		if (SceneSingleton<ConfirmationMessage>.Instance.GetResult())
        {
			SaveWithName(SceneSingleton<VirtualKeyboard>.Instance.GetInputText());
		}
		else
        {
			SceneSingleton<VirtualKeyboard>.Instance.ShowKeyboard(true);
		}
	}

	/// <summary>
	/// Stores the avatar in AvatarManager, writes it to the editor avatars path as name plus
	/// ".upc", and then closes the save mode through OnNameCancel.
	/// </summary>
	public void SaveWithName(string name)
	{
		m_sCurrentName = name;
		avatarName.text = m_sCurrentName;
		SceneSingleton<AvatarManager>.Instance.SetEditorAvatar(m_sCurrentName, avatar.GetAvatarData());
		avatar.SaveAvatarData(SceneSingleton<AvatarManager>.Instance.GetEditorAvatarsPath() + m_sCurrentName + ".upc");

		OnNameCancel();

		m_loadButton.interactable = SceneSingleton<AvatarManager>.Instance.GetEditorAvatarsCount() > 0;
	}

	/// <summary>
	/// Ends the save mode. It is also reached after a successful save and from
	/// ConfirmationClosedMaxAvatars.
	/// </summary>
	public void OnNameCancel()
	{

		enabled=true;

		EnableMainButtons(true);
		SceneSingleton<EventManager>.Instance.StopListening("NameEntered", OnNameEntered);
		SceneSingleton<EventManager>.Instance.StopListening("NameCancel", OnNameCancel);
	}

	public void OnLoadPressed()
    {
		enabled = false;
		EnableMainButtons(false);

		// Both handlers must be removed in OnAvatarSelectionCancel; OnAvatarSelectionDone reaches
		// it as its last step.
		SceneSingleton<EventManager>.Instance.StartListening("AvatarSelectionDone", OnAvatarSelectionDone);
	
		SceneSingleton<EventManager>.Instance.StartListening("AvatarSelectionCancel", OnAvatarSelectionCancel);

        //Evitar doble click
        SceneSingleton<RewiredManager>.Instance.LockInputs(0.1f);

        SceneSingleton<AvatarLoadPanel>.Instance.ShowLoadPanel(true);
    }

    /// <summary>
    /// The selected index is read from AvatarLoadPanel, which sets it just before it triggers
    /// AvatarSelectionDone.
    /// </summary>
    public void OnAvatarSelectionDone()
    {
		
        avatar.SetLoadingControlValues(true);
        SetAvatarControls(SceneSingleton<AvatarLoadPanel>.Instance.GetSelectedAvatar());
        avatar.SetLoadingControlValues(false);
        m_sCurrentName = SceneSingleton<AvatarLoadPanel>.Instance.GetSelectedName();
        avatarName.text = m_sCurrentName;
        OnAvatarSelectionCancel();
		
	}

	public void OnAvatarSelectionCancel()
	{
		enabled = true;
		EnableMainButtons(true);
		SceneSingleton<EventManager>.Instance.StopListening("AvatarSelectionDone", OnAvatarSelectionDone);
		
		SceneSingleton<EventManager>.Instance.StopListening("AvatarSelectionCancel", OnAvatarSelectionCancel);

		// Avatars may have been deleted in the load panel, so the load button's state is
		// recomputed.
		m_loadButton.interactable = SceneSingleton<AvatarManager>.Instance.GetEditorAvatarsCount() > 0;
	}

	/// <summary>
	/// Toggles every main-menu Selectable and the canvas. When disabling, it clears the EventSystem
	/// selection so no main button stays focused.
	/// </summary>
	void EnableMainButtons(bool value)
	{
		foreach(Selectable sel in mainMenuSelectables)
		{
			sel.enabled=value;
		}

		mainMenuCanvas.enabled=value;

		mainMenu=value;

		if(!value) EventSystem.current.SetSelectedGameObject(null);
	}

	/// <summary>
	/// The name is chosen from the gender the randomizer produced, and the asset panels are
	/// refreshed to match the new look.
	/// </summary>
	public void OnRandomPressed()
	{
		SceneSingleton<AvatarRandomizer>.Instance.RandomizeAvatar(avatar, true, false);
        m_sCurrentName = SceneSingleton<NameGenerator>.Instance.GetName(avatar.GetFloat("gender") == 0f);
        avatarName.text = m_sCurrentName;
        UpdatePanels();
	}

	private void UpdatePanels()
    {
        for (int i = 0; i < categoriesScreens.Length; i++)
        {
            if (categoriesScreens[i].GetComponent<AssetPanel>() != null)
                categoriesScreens[i].GetComponent<AssetPanel>().UpdateAssets();
        }
    }

	public void Update()
	{
		if(SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
			{ 
				if(!mainMenu)
				{
					// Returning to the main screen hides the current category and autosaves the
					// working copy.
					categoriesScreens[(int)currentCategory].SetActive(false);
					mainScreen.SetActive(true);
					mainMenu=true;
					SceneSingleton<TopButtons>.Instance.SetTopButtonsVisible(false);
					currentPanel=null;
					SetModifiersVisible(false);
                    AutoSaveAvatar();
					AudioHelper.PlayUIBack();
				} else
				{
					// Leaving the editor autosaves, loads the main menu and disables this
					// component so repeated UICancel presses are ignored while loading.
					AutoSaveAvatar();
					StateMachineSingleton<LoadingManager>.Instance.LoadLevel(Scenes.MAINMENU);
					SceneSingleton<EventManager>.Instance.TriggerEvent("AvatarEditorExit");

					AudioHelper.PlayUIBack();

					enabled=false;
                }

				
			}
	}

    /// <summary>
    /// Reads the gender already set on the avatar (0 means masculine) and swaps in that gender's
    /// stored working copy and name.
    /// </summary>
    public void GenderChanged()
    {
        bool bMasculine = avatar.GetFloat("gender") == 0f;

        avatar.SetLoadingControlValues(true);

        SetAvatarControls(SceneSingleton<GameCommon>.Instance.GetEditorAvatar(bMasculine));

        avatar.SetLoadingControlValues(false);
        m_sCurrentName = SceneSingleton<GameCommon>.Instance.GetEditorAvatarName(bMasculine);
        avatarName.text = m_sCurrentName;
        SceneSingleton<GameCommon>.Instance.EditorLastAvatarFemale = !bMasculine;
    }


    /// <summary>
    /// Stores the current avatar and name in the slot for its gender, so each gender keeps its own
    /// working copy between visits.
    /// </summary>
    public void AutoSaveAvatar()
    {
        bool bMasculine = avatar.GetFloat("gender") == 0f;

        SceneSingleton<GameCommon>.Instance.EditorLastAvatarFemale = !bMasculine;

        SceneSingleton<GameCommon>.Instance.SetEditorAvatarName(bMasculine, m_sCurrentName);
        SceneSingleton<GameCommon>.Instance.SetEditorAvatar(bMasculine, avatar.GetAvatarData());
    }

    public void SetAvatarControls(AvatarData controls)
	{
		avatar.SetAvatarData(controls);
	}
}
