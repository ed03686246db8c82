// The game's value range (missing from the first commit): a span from min to max, both included, that
// particle settings draw their random values from.
using System;

[Serializable]
public class Range
{
	public float min;
	public float max;

	public Range()
	{
	}

	public Range(float min, float max)
	{
		this.min = min;
		this.max = max;
	}

	public float RandomValue()
	{
		return UnityEngine.Random.Range(min, max);
	}
}
