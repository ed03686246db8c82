// Stand-in for the GoKit tween library: a flow, running each of its tweens from its own start time.
public class GoTweenFlow : AbstractGoTweenCollection
{
	public GoTweenFlow insert(float startTime, AbstractGoTween tween)
	{
		add(startTime, tween);
		return this;
	}
}
