// Stand-in for the GoKit tween library: the easing curves, mapping a tween's linear progress (0..1) to its eased progress.
using System;

internal static class GoEase
{
	const float BackOvershoot = 1.70158f;

	internal static float Apply(GoEaseType type, float t)
	{
		switch (type)
		{
			case GoEaseType.SineIn: return 1f - (float)Math.Cos(t * Math.PI / 2);
			case GoEaseType.SineOut: return (float)Math.Sin(t * Math.PI / 2);
			case GoEaseType.SineInOut: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
			case GoEaseType.QuadIn: return PowerIn(t, 2);
			case GoEaseType.QuadOut: return PowerOut(t, 2);
			case GoEaseType.QuadInOut: return PowerInOut(t, 2);
			case GoEaseType.CubicIn: return PowerIn(t, 3);
			case GoEaseType.CubicOut: return PowerOut(t, 3);
			case GoEaseType.CubicInOut: return PowerInOut(t, 3);
			case GoEaseType.QuintIn: return PowerIn(t, 5);
			case GoEaseType.QuintOut: return PowerOut(t, 5);
			case GoEaseType.QuintInOut: return PowerInOut(t, 5);
			case GoEaseType.ExpoIn: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
			case GoEaseType.ExpoOut: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
			case GoEaseType.ExpoInOut:
				if (t <= 0f || t >= 1f)
					return t <= 0f ? 0f : 1f;
				return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
			case GoEaseType.CircIn: return 1f - (float)Math.Sqrt(1 - t * t);
			case GoEaseType.CircOut: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
			case GoEaseType.CircInOut:
				return t < 0.5f
					? (1f - (float)Math.Sqrt(1 - 4 * t * t)) / 2f
					: ((float)Math.Sqrt(1 - (-2 * t + 2) * (-2 * t + 2)) + 1f) / 2f;
			case GoEaseType.ElasticIn: return 1f - ElasticOut(1f - t);
			case GoEaseType.ElasticOut: return ElasticOut(t);
			case GoEaseType.ElasticInOut: return t < 0.5f ? (1f - ElasticOut(1f - 2 * t)) / 2f : (1f + ElasticOut(2 * t - 1)) / 2f;
			case GoEaseType.BackIn: return BackIn(t, BackOvershoot);
			case GoEaseType.BackOut: return 1f - BackIn(1f - t, BackOvershoot);
			case GoEaseType.BackInOut:
				return t < 0.5f ? BackIn(2 * t, BackOvershoot * 1.525f) / 2f : (2f - BackIn(2 - 2 * t, BackOvershoot * 1.525f)) / 2f;
			case GoEaseType.BounceIn: return 1f - BounceOut(1f - t);
			case GoEaseType.BounceOut: return BounceOut(t);
			case GoEaseType.BounceInOut: return t < 0.5f ? (1f - BounceOut(1f - 2 * t)) / 2f : (1f + BounceOut(2 * t - 1)) / 2f;
			default: return t;
		}
	}

	static float PowerIn(float t, int power)
	{
		return (float)Math.Pow(t, power);
	}

	static float PowerOut(float t, int power)
	{
		return 1f - (float)Math.Pow(1 - t, power);
	}

	static float PowerInOut(float t, int power)
	{
		return t < 0.5f ? (float)Math.Pow(2 * t, power) / 2f : 1f - (float)Math.Pow(2 - 2 * t, power) / 2f;
	}

	static float BackIn(float t, float overshoot)
	{
		return (overshoot + 1f) * t * t * t - overshoot * t * t;
	}

	static float ElasticOut(float t)
	{
		if (t <= 0f || t >= 1f)
			return t <= 0f ? 0f : 1f;
		return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
	}

	static float BounceOut(float t)
	{
		const float n = 7.5625f;
		const float d = 2.75f;
		if (t < 1f / d)
			return n * t * t;
		if (t < 2f / d)
		{
			t -= 1.5f / d;
			return n * t * t + 0.75f;
		}
		if (t < 2.5f / d)
		{
			t -= 2.25f / d;
			return n * t * t + 0.9375f;
		}
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}
}
