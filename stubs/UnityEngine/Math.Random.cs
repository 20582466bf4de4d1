// Stand-in for UnityEngine.Random (pseudo-random numbers).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();
		static int currentSeed;

		public static int seed
		{
			get => currentSeed;
			set
			{
				currentSeed = value;
				rng = new System.Random(value);
			}
		}
		public static void InitState(int seed) { Random.seed = seed; }

		// float: min and max inclusive
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
		// int: max exclusive (returns min when max <= min)
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return rng.Next(min, max);
		}

		// in [0, 1] inclusive
		public static float value => (float)(rng.Next(0, 16777217) / 16777216.0);

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				float a = Range(0f, 2f * Mathf.PI);
				float r = (float)Math.Sqrt(1f - z * z);
				return new Vector3(r * (float)Math.Cos(a), r * (float)Math.Sin(a), z);
			}
		}
		public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);
		public static Vector2 insideUnitCircle
		{
			get
			{
				float a = Range(0f, 2f * Mathf.PI);
				float r = (float)Math.Sqrt(value);
				return new Vector2(r * (float)Math.Cos(a), r * (float)Math.Sin(a));
			}
		}
		public static Quaternion rotation
		{
			get
			{
				// uniform random unit quaternion
				double u1 = rng.NextDouble(), u2 = rng.NextDouble() * 2 * Math.PI, u3 = rng.NextDouble() * 2 * Math.PI;
				double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
				return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
			}
		}
		public static Quaternion rotationUniform => rotation;
		public static Color ColorHSV()
		{
			// Unity's ColorHSV() picks a random hue, saturation and value and converts them from
			// HSV to RGB. This stub uses three independent random numbers directly as red, green
			// and blue, so its colours are not distributed like Unity's. Alpha is 1 in both.
			return new Color(value, value, value, 1f);
		}
	}
}
