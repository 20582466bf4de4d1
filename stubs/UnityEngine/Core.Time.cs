// Stand-in for the Unity engine: Time, driven by EngineLoop on a virtual clock (frameDelta per frame).
using System;

namespace UnityEngine
{
	public static class Time
	{
		static float frameTime, frameDeltaTime, unscaledT, unscaledDelta, fixedT, levelLoadTime, smoothDelta = 1f / 60f;
		static float scale = 1f, fixedDelta = 0.02f, stepDelta = 0.02f;
		static bool inFixedStep;
		static int frames;

		// inside FixedUpdate, time and deltaTime are the fixed step's (as it began: a script that sets
		// fixedDeltaTime changes the next step)
		public static float time => inFixedStep ? fixedT : frameTime;
		public static float deltaTime => inFixedStep ? stepDelta : frameDeltaTime;
		public static float fixedTime => fixedT;
		public static float fixedDeltaTime { get { return fixedDelta; } set { fixedDelta = Math.Max(value, 0.0001f); } }
		public static float unscaledDeltaTime => unscaledDelta;
		public static float unscaledTime => unscaledT;
		/// <summary>
		/// This is the sum of the virtual frame deltas, not the wall clock that Unity reads, so it
		/// stands still between frames.
		/// </summary>
		public static float realtimeSinceStartup => unscaledT;
		public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
		public static int frameCount => frames;
		public static float smoothDeltaTime => smoothDelta;
		public static float timeSinceLevelLoad => time - levelLoadTime;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static int captureFramerate { get; set; }

		internal static void BeginFrame(float delta)
		{
			if (captureFramerate > 0) delta = 1f / captureFramerate;
			frames++;
			unscaledDelta = delta;
			unscaledT += delta;
			frameDeltaTime = Math.Min(delta, maximumDeltaTime) * scale;
			frameTime += frameDeltaTime;
			smoothDelta += (frameDeltaTime - smoothDelta) * 0.2f;
		}
		internal static void BeginFixedStep() { stepDelta = fixedDelta; fixedT += fixedDelta; inFixedStep = true; }
		internal static void EndFixedStep() { inFixedStep = false; }
		internal static void Reset()
		{
			frameTime = frameDeltaTime = unscaledT = unscaledDelta = fixedT = levelLoadTime = 0f;
			smoothDelta = 1f / 60f;
			scale = 1f;
			fixedDelta = 0.02f;
			inFixedStep = false;
			frames = 0;
			captureFramerate = 0;
		}
		internal static void LevelLoaded() { levelLoadTime = frameTime; }
	}
}
