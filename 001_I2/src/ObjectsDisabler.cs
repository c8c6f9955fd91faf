/*
 * Deactivates every listed game object when this component awakes.
 */
using UnityEngine;

public class ObjectsDisabler : MonoBehaviour {
	public GameObject[] gos;

	void Awake() {
		foreach(GameObject go in gos)
			go.SetActive(false);
	}
}
