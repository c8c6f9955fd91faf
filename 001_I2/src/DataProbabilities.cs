/*
 * Extension methods for lists of weighted entries. normalizeProbabilities turns the weights into
 * probabilities that sum to 1. getRandomProbabilityElement then compares one random draw against a
 * running sum of those probabilities. It reads only m_fProbability, so normalizing must happen
 * first. IntProbability carries an int as its payload.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class IntProbability : SomethingProbability
{
	public int m_iNumber;
}

//----------------------------------------------------------------

public static class DataProbabilityHelper
{
    public static T getRandomProbabilityElement<T>(this List<T> _ao, string _sSeed) where T : SomethingProbability
    {
        // A non-empty seed takes the draw from RandomUtils.getFloat, and otherwise the draw comes
        // from Random.value in [0,1].
        float fRandom = UnityUtils.isNullOrEmpty(_sSeed) ? Random.value : RandomUtils.getFloat(_sSeed);
        float fTotal = 0;
        for(int i = 0; i < _ao.Count; ++i)
        {
			fTotal += _ao[i].m_fProbability;
			// With probabilities 0.2, 0.5 and 0.3 and a draw of 0.6, the running sums are 0.2 and
			// then 0.7, so the second entry is returned.
			if(fRandom < fTotal)
				return _ao[i];
        }
        // Reached on an empty list, or when the draw is not below the final sum, such as a draw of
        // exactly 1.
        return null;
    }

    public static void normalizeProbabilities<T>(this List<T> _ao) where T : SomethingProbability
	{
        float fTotal = 0;
        if (_ao.Count == 1)
            _ao[0].m_fWeight = 1f;
		for(int i = 0; i < _ao.Count; ++i)
		{
			fTotal += _ao[i].m_fWeight;
		}

        // When every weight is zero, the existing probabilities are left untouched instead of
        // dividing by zero.
        if (fTotal == 0f) return;

		for(int i = 0; i < _ao.Count; ++i)
		{
            // Weights 1 and 3 give a total of 4, so the probabilities become 0.25 and 0.75.
            _ao[i].m_fProbability = _ao[i].m_fWeight / fTotal;
		}
	}
}
