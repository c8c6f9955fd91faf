using UnityEngine;
using UnityEngine.UI;

public class BallBasura : MonoBehaviour
{

	// Update is called once per frame
	void Update () {

		transform.LookAt(transform.position - Vector3.up,Vector3.back);
	}
}
