// Stand-in for the Unity engine: Time, advanced by the frame loop by a fixed step per frame (EngineHost.FrameStep).
namespace UnityEngine
{
	public static class Time
	{
		// Kept as double so long runs stay exact; read as float like Unity.
		internal static double now;
		internal static double realNow;
		internal static double fixedNow;
		internal static double levelLoadTime;
		static float delta;
		static float unscaledDelta;

		public static float time { get { return (float)now; } }
		public static float unscaledTime { get { return (float)realNow; } }
		public static float realtimeSinceStartup { get { return (float)realNow; } }
		public static float timeSinceLevelLoad { get { return (float)(now - levelLoadTime); } }
		public static float deltaTime { get { return delta; } }
		public static float unscaledDeltaTime { get { return unscaledDelta; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDelta = step;
			delta = step * timeScale;
			realNow += step;
			now += delta;
		}

		internal static void Reset()
		{
			now = realNow = fixedNow = levelLoadTime = 0;
			delta = unscaledDelta = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
