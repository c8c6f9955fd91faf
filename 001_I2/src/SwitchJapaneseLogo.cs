/*
 * Deactivates its game object as soon as it wakes.
 */
using UnityEngine;

public class SwitchJapaneseLogo : MonoBehaviour
{
	void Awake()
	{
		gameObject.SetActive(false);
	}
}
