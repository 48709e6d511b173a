// Stand-in for the Unity engine's Random (stubs/): one seedable System.Random, so a seed repeats a run.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int seed) { rng = new System.Random(seed); }

		// A float in [0, 1], both ends included.
		public static float value { get { return rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

		// Both ends included; swapped when min > max.
		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		// max excluded; min returned when they are equal; swapped when min > max.
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive) return minInclusive;
			if (minInclusive > maxExclusive) return rng.Next(maxExclusive + 1, minInclusive + 1);
			return rng.Next(minInclusive, maxExclusive);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = (float)(rng.NextDouble() * 2.0 * Math.PI);
				float radius = Mathf.Sqrt(value);
				return new Vector2(radius * Mathf.Cos(angle), radius * Mathf.Sin(angle));
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				// Uniform on the sphere: uniform height and uniform angle around Y.
				float y = Range(-1f, 1f);
				float angle = (float)(rng.NextDouble() * 2.0 * Math.PI);
				float r = Mathf.Sqrt(Math.Max(0f, 1f - y * y));
				return new Vector3(r * Mathf.Cos(angle), y, r * Mathf.Sin(angle));
			}
		}
	}
}
