/*
 * Moves its object to the scene root when it wakes, and can later place it back under a chosen
 * parent. Awake also subscribes onLevelFinishedLoading to every later scene load until it is
 * destroyed, and that handler's body is empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

// ------------------------------------------------------------------------------

/// <summary>
/// We need to put objects like lights and clip planes directly in the scene hierarchy.
/// As we are preventing this to happen by automatically destroying childs, we can instead parent them here!
/// </summary>
public class ParentAutoUpdater : MonoBehaviour
{
	/// <summary>
	/// This is the parent that onStartLoadingScene assigns. A null value keeps the object at the
	/// root.
	/// </summary>
	public Transform m_oParent;

	public bool m_bParentNullOnAwake = true;

	// ------------------------------------------------------------------------------

	void Awake()
	{
        if(m_bParentNullOnAwake)
            transform.parent = null;

        SceneManager.sceneLoaded += onLevelFinishedLoading;
    }

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= onLevelFinishedLoading;
	}

    // ------------------------------------------------------------------------------
    // Events
    // ------------------------------------------------------------------------------

    void onStartLoadingScene(Scene scene)
	{
        // A scene named exactly "loading" is skipped, so the current parent stays as it is.
        if(scene.name == Scenes.LOADING)
            return;
        
        transform.parent = m_oParent;
    }

    void onLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
    }
}
