/*
 * Parents this object under the target transform on Awake, then unparents it and unsubscribes when
 * the loading manager starts loading a scene; it also unsubscribes when it is destroyed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AttachDeattachOnSceneChange : MonoBehaviour 
{
	public FENVERIXTransform m_oTarget;

	public void Awake()
	{
		m_oTarget.initialize();

		transform.parent = m_oTarget.m_oT;
		StateMachineSingleton<LoadingManager>.Instance.startLoadingScene += deattach;
	}

	void deattach( Scene _oScene )
	{
		transform.parent = null;
		StateMachineSingleton<LoadingManager>.Instance.startLoadingScene -= deattach;
	}

	void OnDestroy()
	{
		StateMachineSingleton<LoadingManager>.Instance.startLoadingScene -= deattach;
	}
}
