// The game's timer controller: runs every scheduled BPTimer from BingoPop's frame update.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BPTimerController : BaseController
{
	private List<BPTimer> timers = new List<BPTimer>();

	// Starts a timer that calls callback after delay seconds (then every repeatInterval seconds when above 0).
	public static BPTimer ScheduleTimer(float delay, Action callback, float repeatInterval = 0f, string name = null)
	{
		BPTimer timer = PrepareTimer(delay, callback, repeatInterval, name);
		timer.StartTimer();
		return timer;
	}

	// Makes a timer that starts when its StartTimer is called.
	public static BPTimer PrepareTimer(float delay, Action callback, float repeatInterval = 0f, string name = null)
	{
		return new BPTimer(delay, callback, repeatInterval, name);
	}

	public void AddTimer(BPTimer timer)
	{
		if (!timers.Contains(timer))
		{
			timers.Add(timer);
		}
	}

	public override void Update()
	{
		float now = Time.time;
		foreach (BPTimer timer in timers.ToArray())
		{
			if (!timer.Tick(now))
			{
				timers.Remove(timer);
			}
		}
	}

	public override void Cleanup()
	{
		foreach (BPTimer timer in timers)
		{
			timer.Cancel();
		}
		timers.Clear();
	}
}
