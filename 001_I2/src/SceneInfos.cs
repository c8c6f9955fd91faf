/*
 * Inspector-edited list matching scenes to map info strings. getSceneInfo returns the first entry
 * whose scene name equals the argument, or null.
 */
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class SceneInfo
{
	public SceneField m_oObject;
	public string m_sMapInfo;
}

[System.Serializable]
public class SceneInfos : MonoBehaviour
{
	public string[] m_asMandatoryScenes;
	public List<SceneInfo> m_aoSceneInfos = new List<SceneInfo>();

	public SceneInfo getSceneInfo( string _s )
	{
		for( int i = 0; i < m_aoSceneInfos.Count; i++ )
		{
			if( _s == m_aoSceneInfos[i].m_oObject.SceneName )
			{
				return m_aoSceneInfos[i];
			}
		}

		return null;
	}
}
