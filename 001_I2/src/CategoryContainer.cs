/*
 * Switches a customization category between its asset, color and modifier views. On enable it
 * tells TopButtons which tabs exist: modifiers when an AssetPanel with allowed modifiers or a
 * modifiers object is present, colors when a colors object is set. When there is no modifiers
 * object, the modifiers tab shows the AvatarEditor's own modifier view instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CategoryContainer : MonoBehaviour, ITopButtonReceiver
{
    public GameObject main;
    public GameObject colors;
    public GameObject modifiers;

	private AssetPanel assetPanel = null;

	private void Awake()
	{
		assetPanel = GetComponent<AssetPanel>();
	}

	void OnEnable()
    {
		SceneSingleton<TopButtons>.Instance.InitButtons((assetPanel != null && assetPanel.allowedModifiers.Length > 0) || modifiers != null, colors != null, this);
	}
	
    public void OnAssetsPressed()
    {
        main.SetActive(true);
        if (assetPanel != null) assetPanel.enabled = true;
        if (colors != null) colors.SetActive(false);
        if (modifiers) modifiers.SetActive(false);
        SceneSingleton<AvatarEditor>.Instance.SetModifiersVisible(false);
    }

    public void OnModifiersPressed()
    {
        main.SetActive(false);
        if (assetPanel != null) assetPanel.enabled = false;
        if (colors != null) colors.SetActive(false);
        if (modifiers) modifiers.SetActive(true);
        else SceneSingleton<AvatarEditor>.Instance.SetModifiersVisible(true);
    }

    public void OnColorsPressed()
    {
        main.SetActive(false);
        if (assetPanel != null) assetPanel.enabled = false;
        // Not null-checked, unlike the other views, so colors must be set wherever this tab can be
        // pressed.
        colors.SetActive(true);
        if (modifiers) modifiers.SetActive(false);
        SceneSingleton<AvatarEditor>.Instance.SetModifiersVisible(false);
    }
}
