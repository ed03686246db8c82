// The game's timer: calls its callback once its delay has passed, then every repeat interval if it has one.
using System;
using UnityEngine;

public class BPTimer
{
	private string name;
	private float delay;
	private float repeatInterval;
	private Action callback;
	private float fireTime;
	private bool running;

	public BPTimer()
	{
	}

	public BPTimer(float delay, Action callback, float repeatInterval = 0f, string name = null)
	{
		this.delay = delay;
		this.callback = callback;
		this.repeatInterval = repeatInterval;
		this.name = name;
	}

	public void StartTimer()
	{
		fireTime = Time.time + delay;
		running = true;
		Singleton<BingoPop>.Instance.timerController.AddTimer(this);
	}

	public void Cancel()
	{
		running = false;
	}

	// Seconds left until the timer fires; 0 when it is not running.
	public float TimeRemaining()
	{
		return running ? Mathf.Max(0f, fireTime - Time.time) : 0f;
	}

	// Fires the callback when due; returns whether the timer still runs afterwards.
	public bool Tick(float now)
	{
		if (!running)
		{
			return false;
		}
		if (now < fireTime)
		{
			return true;
		}
		if (repeatInterval > 0f)
		{
			fireTime += repeatInterval;
		}
		else
		{
			running = false;
		}
		if (callback != null)
		{
			callback();
		}
		return running;
	}
}
