/*
 * Pairs a scene asset with its serialized name and exposes only the name, which the implicit
 * conversion returns.
 */
using UnityEngine; 

[System.Serializable]
public class SceneField 
{
	[SerializeField]
	public Object	m_SceneAsset;

	[SerializeField]
	private string	m_SceneName = string.Empty;

	public string SceneName	{ get { return m_SceneName; } }

	// makes it work with the existing Unity methods (LoadLevel/LoadScene)
	public static implicit operator string(SceneField sceneField)
	{
		return sceneField.SceneName;
	}
}
