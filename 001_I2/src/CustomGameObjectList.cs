/*
 * Picks a prefab from a weighted list. ObjectProbability pairs a GameObject with the weight and
 * probability it inherits, and CustomGameObjectList declares an unseeded pick and a seeded pick.
 * GameObjectSelector answers both by passing its list and a seed to getRandomProbabilityElement,
 * then returns the object of the chosen entry.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectProbability : SomethingProbability
{
	public GameObject m_oObject;
}

//----------------------------------------------------------------

[System.Serializable]
public abstract class CustomGameObjectList : MonoBehaviour
{
	public abstract GameObject getRandom();

    public abstract GameObject getRandom(string _sSeed);
}

[System.Serializable]
public class GameObjectSelector : CustomGameObjectList
{
	public List<ObjectProbability> m_aoObjectProbabilities = new List<ObjectProbability>();

    private void Awake()
    {
        // A lone entry with zero weight is raised to 1, so normalizing can give it the whole
        // probability.
        if(m_aoObjectProbabilities.Count == 1 && m_aoObjectProbabilities[0].m_fWeight == 0)
            m_aoObjectProbabilities[0].m_fWeight = 1f;
        m_aoObjectProbabilities.normalizeProbabilities();
    }

	public override GameObject getRandom()
	{
        // Always passes the same fixed seed string.
        return getRandom("ELSE");
	}

    public override GameObject getRandom(string _sSeed)
    {
        ObjectProbability oElement = m_aoObjectProbabilities.getRandomProbabilityElement(_sSeed);
        // If the pick yields null, for example while every probability is still 0, reading
        // m_oObject throws a NullReferenceException.
        return oElement.m_oObject;
    }
}
