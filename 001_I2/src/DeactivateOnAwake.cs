/*
 * Deactivates its GameObject as soon as it awakens.
 */
using UnityEngine;

public class DeactivateOnAwake : MonoBehaviour
{
	void Awake()
	{
		gameObject.SetActive( false );
	}
}
