// Stand-in for the GoKit tween library: the states of a tween, chain or flow.
public enum GoTweenState
{
	Running,
	Paused,
	Complete,
	Destroyed
}
