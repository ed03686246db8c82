// Stand-in for the Unity engine: the shared random number source.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();
		static int currentSeed;

		public static void InitState(int seed)
		{
			currentSeed = seed;
			generator = new System.Random(seed);
		}

		public static int seed
		{
			get { return currentSeed; }
			set { InitState(value); }
		}

		// 0 to 1, both inclusive
		public static float value
		{
			get { return (float)(generator.Next(0, 16777217) / 16777216.0); }
		}

		// min inclusive, max inclusive
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// min inclusive, max exclusive; when max is below min, from min down to max + 1
		public static int Range(int min, int max)
		{
			if (max == min)
				return min;
			if (max > min)
				return generator.Next(min, max);
			return min - generator.Next(0, min - max);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = generator.NextDouble() * 2.0 * Math.PI;
				double radius = Math.Sqrt(generator.NextDouble());
				return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
			}
		}
	}
}
