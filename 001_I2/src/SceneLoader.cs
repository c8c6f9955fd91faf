/*
 * On Awake, loads the named scene, asynchronously or immediately and additively or as a
 * replacement according to the flags, then deactivates and destroys itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour 
{
	public string scene = string.Empty;
	public bool additive = true;
	public bool asynchronous = true;

	void Awake()
	{
		if (scene!=null)
		{
			if (asynchronous)
			{
				SceneManager.LoadSceneAsync(scene, additive?LoadSceneMode.Additive:LoadSceneMode.Single);
			}
			else
			{
				SceneManager.LoadScene(scene, additive?LoadSceneMode.Additive:LoadSceneMode.Single);
			}
		}

		gameObject.SetActive(false);
		Destroy(gameObject);
	}
}
