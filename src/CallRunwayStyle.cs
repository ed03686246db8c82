/*
 * Fixed tuning values for the call runway: move size 96, move duration 0.3 and ball shrink factor
 * 0.8.
 */
using UnityEngine;

public class CallRunwayStyle
{
	//-------------
	//max/running
	//-------------
	public float MoveSize()
	{
		return 96f;
	}

	public float MoveDuration()
	{
		return 0.3f;
	}
	
	//----------------
	//scale down:
	//----------------
	public float BallShrink()
	{
		return 0.8f;
	}
}
