// Stand-in for Unity's UnityEngine.Random: one seeded generator shared by the game.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_oRandom = new System.Random();

		public static void InitState(int seed) { s_oRandom = new System.Random(seed); }

		/// <summary>In [0, 1], both ends included like Unity's.</summary>
		public static float value { get { return (float)(s_oRandom.Next(0, 16777217) / 16777216.0); } }

		/// <summary>Float range, both ends included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// <summary>Int range, max excluded (returns min when max &lt;= min).</summary>
		public static int Range(int min, int max) { return max <= min ? min : s_oRandom.Next(min, max); }

		public static Vector2 insideUnitCircle
		{
			get
			{
				float a = value * 2f * Mathf.PI;
				float r = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
			}
		}
	}
}
