// Stand-in for the GoKit tween library: the base of tweens, chains and flows (timing, iterations, state, start and complete handlers).
using System;

public abstract class AbstractGoTween
{
	public GoTweenState state { get; protected set; } = GoTweenState.Paused;
	public float delay { get; protected set; }
	// One iteration's length; a negative iteration count repeats forever.
	public float duration { get; protected set; }
	public int iterations { get; protected set; } = 1;
	public GoLoopType loopType { get; protected set; }
	public float totalElapsedTime { get; private set; }

	// Set on a tween that a chain or flow runs, so that Go does not run it too.
	internal bool inCollection;

	bool started;
	Action<AbstractGoTween> onStart;
	protected Action<AbstractGoTween> onCompleteHandler;

	public float totalDuration
	{
		get { return iterations < 0 ? float.PositiveInfinity : delay + duration * iterations; }
	}

	public bool isComplete
	{
		get { return state == GoTweenState.Complete; }
	}

	public AbstractGoTween setOnStartHandler(Action<AbstractGoTween> onStart)
	{
		this.onStart = onStart;
		return this;
	}

	public AbstractGoTween setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}

	public void play()
	{
		if (state == GoTweenState.Complete || state == GoTweenState.Destroyed)
			return;
		state = GoTweenState.Running;
		if (!inCollection)
			Go.addTween(this);
	}

	public void pause()
	{
		if (state == GoTweenState.Running)
			state = GoTweenState.Paused;
	}

	// Jumps to the end (of the first iteration, for one that repeats forever) and calls the complete handler.
	public void complete()
	{
		if (state == GoTweenState.Complete || state == GoTweenState.Destroyed)
			return;
		if (iterations < 0)
			iterations = 1;
		goTo(totalDuration);
	}

	public void destroy()
	{
		state = GoTweenState.Destroyed;
		Go.removeTween(this);
	}

	// False once a target that the tween moves has been destroyed.
	internal abstract bool isValid();

	// Called once, when the delay has passed: reads the values that the tween starts from.
	protected abstract void onBegin();

	// Puts the tween at this time of an iteration (0..duration).
	protected abstract void applyIterationTime(float time);

	internal void update(float deltaTime)
	{
		goTo(totalElapsedTime + deltaTime);
	}

	// Puts the tween at this time counted from its start (delay included); completes it at the end.
	internal void goTo(float time)
	{
		totalElapsedTime = time;
		if (time < delay)
			return;
		if (!started)
		{
			started = true;
			onBegin();
			if (onStart != null)
				onStart(this);
		}
		bool done = time >= totalDuration;
		float active = time - delay;
		int iteration = 0;
		float iterationTime = duration;
		if (done)
			iteration = iterations - 1;
		else if (duration > 0f)
		{
			iteration = (int)(active / duration);
			iterationTime = active - iteration * duration;
		}
		if (loopType == GoLoopType.PingPong && iteration % 2 == 1)
			iterationTime = duration - iterationTime;
		applyIterationTime(iterationTime);
		if (done && state != GoTweenState.Destroyed)
		{
			state = GoTweenState.Complete;
			Go.removeTween(this);
			if (onCompleteHandler != null)
				onCompleteHandler(this);
		}
	}
}
