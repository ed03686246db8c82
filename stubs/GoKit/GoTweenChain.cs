// Stand-in for the GoKit tween library: a chain, running its tweens and delays one after another.
public class GoTweenChain : AbstractGoTweenCollection
{
	public GoTweenChain append(AbstractGoTween tween)
	{
		add(duration, tween);
		return this;
	}

	public GoTweenChain appendDelay(float delay)
	{
		duration += delay;
		return this;
	}

	// Moves everything in the chain later by the delay.
	public GoTweenChain prependDelay(float delay)
	{
		foreach (Item item in items)
			item.startTime += delay;
		duration += delay;
		return this;
	}
}
