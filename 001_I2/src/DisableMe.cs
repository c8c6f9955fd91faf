/*
 * Deactivates its GameObject at Start when m_disableOnStart is set, or on demand.
 */
using UnityEngine;

public class DisableMe : MonoBehaviour
{
	public bool m_disableOnStart = true;

	public void Start()
	{
		if (m_disableOnStart)
		{
			gameObject.SetActive(false);
		}
	}

	public void SetDisabled()
	{
		gameObject.SetActive(false);
	}
}
