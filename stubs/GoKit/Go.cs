// Stand-in for the GoKit tween library: Go, which starts tweens and runs every playing one from a hidden, persistent object's Update.
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour
{
	static Go instance;

	readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();

	// Makes a tween of the target and plays it at once.
	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		tween.play();
		return tween;
	}

	// Writes every tween that Go runs to the log.
	public static void DumpTweens()
	{
		List<AbstractGoTween> running = instance == null ? new List<AbstractGoTween>() : instance.tweens;
		Debug.Log("Go: " + running.Count + " tweens");
		foreach (AbstractGoTween tween in running)
			Debug.Log("Go: " + tween);
	}

	internal static void addTween(AbstractGoTween tween)
	{
		if (instance == null)
		{
			GameObject holder = new GameObject("GoKit");
			instance = holder.AddComponent<Go>();
			DontDestroyOnLoad(holder);
		}
		if (!instance.tweens.Contains(tween))
			instance.tweens.Add(tween);
	}

	internal static void removeTween(AbstractGoTween tween)
	{
		if (instance != null)
			instance.tweens.Remove(tween);
	}

	// Moves each playing tween on by the frame's time; one whose target was destroyed is dropped.
	private void Update()
	{
		foreach (AbstractGoTween tween in tweens.ToArray())
		{
			if (tween.state != GoTweenState.Running)
				continue;
			if (!tween.isValid())
				tween.destroy();
			else
				tween.update(Time.deltaTime);
		}
	}
}
