/*
 * Instantiates each prefab in m_managers at Awake and parents every copy under this object.
 */
using UnityEngine;

public class ManagerContainer : MonoBehaviour
{
    public GameObject[] m_managers;

	public void Awake ()
    {
        foreach(GameObject manager in m_managers)
        {
            GameObject instance = Instantiate(manager);
            instance.transform.parent = transform;
        }
	}
}
