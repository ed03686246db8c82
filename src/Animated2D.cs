// The game's small scale animations (missing from the first commit): a pop-and-jiggle and an endless
// pulse, run as GoKit tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Animated2D
{
	// The scale each pulsing transform had before its pulse began, restored when the pulse pauses.
	private static Dictionary<Transform, Vector3> pulseBaseScales = new Dictionary<Transform, Vector3>();

	// Pops the object up past its size, jiggles it back down and settles it at its own scale.
	public static void PopAndJiggle(GameObject target, float duration, float delay, Action onComplete = null)
	{
		Transform transform = target.transform;
		Vector3 baseScale = transform.localScale;

		GoTweenChain chain = new GoTweenChain();
		if (delay > 0f)
		{
			chain.appendDelay(delay);
		}
		chain.append(new GoTween(transform, duration * 0.4f, new GoTweenConfig().scale(baseScale * 1.3f, false).setEaseType(GoEaseType.QuadOut)));
		chain.append(new GoTween(transform, duration * 0.3f, new GoTweenConfig().scale(baseScale * 0.9f, false).setEaseType(GoEaseType.QuadInOut)));
		chain.append(new GoTween(transform, duration * 0.3f, new GoTweenConfig().scale(baseScale, false).setEaseType(GoEaseType.QuadIn)));
		chain.setOnCompleteHandler(_ =>
		{
			if (onComplete != null)
			{
				onComplete();
			}
		});
		chain.play();
	}

	// Grows the transform to the given scale and back, over and over, each way taking the duration.
	public static GoTween Pulse(Transform target, float duration, Vector3 scale)
	{
		foreach (Transform gone in new List<Transform>(pulseBaseScales.Keys))
		{
			if (gone == null)
			{
				pulseBaseScales.Remove(gone);
			}
		}
		if (!pulseBaseScales.ContainsKey(target))
		{
			pulseBaseScales[target] = target.localScale;
		}
		return Go.to(target, duration, new GoTweenConfig().scale(scale, false).setEaseType(GoEaseType.SineInOut).setIterations(-1, GoLoopType.PingPong));
	}

	// Stops a pulse and puts the transform back at the scale it had before pulsing.
	public static void PausePulse(Transform target, GoTween pulse)
	{
		if (pulse != null)
		{
			pulse.pause();
		}
		Vector3 baseScale;
		if (target != null && pulseBaseScales.TryGetValue(target, out baseScale))
		{
			target.localScale = baseScale;
		}
	}
}
