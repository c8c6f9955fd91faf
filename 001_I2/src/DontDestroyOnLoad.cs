/*
 * Keeps a single baseSystems-tagged object across scene loads: a copy that finds another destroys
 * itself, otherwise Start makes it persistent.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    void Awake()
    {
        GameObject[] oBaseSystems = GameObject.FindGameObjectsWithTag("baseSystems");
        if (oBaseSystems.Length > 1)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
