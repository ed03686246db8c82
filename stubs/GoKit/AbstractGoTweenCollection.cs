// Stand-in for the GoKit tween library: the base of chains and flows, which run their tweens each from its own start time.
using System.Collections.Generic;

public abstract class AbstractGoTweenCollection : AbstractGoTween
{
	// A tween of the collection and its start time, counted from the collection's start.
	protected sealed class Item
	{
		internal float startTime;
		internal readonly AbstractGoTween tween;

		internal Item(float startTime, AbstractGoTween tween)
		{
			this.startTime = startTime;
			this.tween = tween;
		}
	}

	protected readonly List<Item> items = new List<Item>();

	protected void add(float startTime, AbstractGoTween tween)
	{
		tween.inCollection = true;
		Go.removeTween(tween);
		items.Add(new Item(startTime, tween));
		if (startTime + tween.totalDuration > duration)
			duration = startTime + tween.totalDuration;
	}

	internal override bool isValid()
	{
		foreach (Item item in items)
			if (item.tween.state != GoTweenState.Complete && item.tween.state != GoTweenState.Destroyed && !item.tween.isValid())
				return false;
		return true;
	}

	protected override void onBegin()
	{
	}

	// Runs, in the order they were added, each tween whose start time has come and that has not ended.
	protected override void applyIterationTime(float time)
	{
		foreach (Item item in items.ToArray())
			if (time >= item.startTime && item.tween.state != GoTweenState.Complete && item.tween.state != GoTweenState.Destroyed)
				item.tween.goTo(time - item.startTime);
	}

	public override string ToString()
	{
		return GetType().Name + " of " + items.Count + " tweens (" + state + ", " + totalElapsedTime + " of " + totalDuration + " s)";
	}
}
