/*
 * A state machine of which the scene holds one: Instance is the first one awake (or found).
 */
using UnityEngine;

public class StateMachineSingleton<T> : StateMachine where T : StateMachineSingleton<T>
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
