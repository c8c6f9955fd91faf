/*
 * Named random streams: each name draws from its own generator, seeded from Unity's Random when
 * the name is first used.
 */
using System.Collections.Generic;

public static class RandomUtils
{
	static Dictionary<string, System.Random> s_aoStreams = new Dictionary<string, System.Random>();

	static System.Random getStream(string _sName)
	{
		System.Random oStream;
		if (!s_aoStreams.TryGetValue(_sName, out oStream))
		{
			oStream = new System.Random(UnityEngine.Random.Range(int.MinValue, int.MaxValue));
			s_aoStreams.Add(_sName, oStream);
		}
		return oStream;
	}

	/// <summary>An int from _iMin to _iMax, _iMax excluded.</summary>
	public static int getInt(string _sName, int _iMin, int _iMax)
	{
		return _iMax <= _iMin ? _iMin : getStream(_sName).Next(_iMin, _iMax);
	}

	/// <summary>A float in [0, 1).</summary>
	public static float getFloat(string _sName)
	{
		return (float)getStream(_sName).NextDouble();
	}
}
