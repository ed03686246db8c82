// Stand-in for the GoKit tween library: how a tween with several iterations runs each one.
public enum GoLoopType
{
	RestartFromBeginning,
	PingPong
}
