/*
 * A component of which the scene holds one: Instance is the first one awake (or found).
 */
using UnityEngine;

public class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T s_oInstance;

	public static T Instance
	{
		get
		{
			if (s_oInstance == null)
			{
				s_oInstance = FindObjectOfType<T>();
			}
			return s_oInstance;
		}
	}

	public virtual void Awake()
	{
		if (s_oInstance == null)
		{
			s_oInstance = this as T;
		}
	}
}
