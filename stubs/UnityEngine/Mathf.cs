// Stand-in for the Unity engine (UnityEngine): Mathf and Random. Not the real engine; only what the game calls.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		// Halves go to the even neighbour, as Unity's does.
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		// min inclusive, max exclusive (min when max <= min).
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		// Both ends inclusive.
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}
}
