// Stand-in for the GoKit tween library: a path through nodes (a Catmull-Rom curve, or straight lines), walked at an even speed.
using System.Collections.Generic;
using UnityEngine;

public class GoSpline
{
	const int SamplesPerSegment = 16;

	readonly List<Vector3> nodes;
	readonly bool useStraightLines;
	bool closed;
	float[] segmentLengths;
	float length;

	public GoSpline(List<Vector3> nodes, bool useStraightLines = false)
	{
		this.nodes = new List<Vector3>(nodes);
		this.useStraightLines = useStraightLines;
	}

	// Joins the last node back to the first.
	public void closePath()
	{
		if (nodes[0] != nodes[nodes.Count - 1])
			nodes.Add(nodes[0]);
		closed = true;
		segmentLengths = null;
	}

	// The point at this share (0..1) of the path's length.
	internal Vector3 getPointOnPath(float t)
	{
		if (nodes.Count == 1)
			return nodes[0];
		if (segmentLengths == null)
			Measure();
		float distance = t * length;
		int last = nodes.Count - 2;
		for (int i = 0; i <= last; i++)
		{
			if (distance <= segmentLengths[i] || i == last)
				return PointInSegment(i, segmentLengths[i] > 0f ? Mathf.Clamp01(distance / segmentLengths[i]) : 1f);
			distance -= segmentLengths[i];
		}
		return nodes[nodes.Count - 1];
	}

	void Measure()
	{
		segmentLengths = new float[nodes.Count - 1];
		length = 0f;
		for (int i = 0; i < segmentLengths.Length; i++)
		{
			Vector3 previous = nodes[i];
			for (int s = 1; s <= SamplesPerSegment; s++)
			{
				Vector3 point = PointInSegment(i, (float)s / SamplesPerSegment);
				segmentLengths[i] += Vector3.Distance(previous, point);
				previous = point;
			}
			length += segmentLengths[i];
		}
	}

	Vector3 PointInSegment(int i, float u)
	{
		Vector3 p1 = nodes[i];
		Vector3 p2 = nodes[i + 1];
		// Any path that is not straight is one Catmull-Rom curve through all its nodes in this
		// stub, even with three or four nodes; GoKit solves those as a quadratic or cubic Bézier
		// curve.
		if (useStraightLines)
			return Vector3.LerpUnclamped(p1, p2, u);
		Vector3 p0 = i > 0 ? nodes[i - 1] : (closed ? nodes[nodes.Count - 2] : p1);
		Vector3 p3 = i + 2 < nodes.Count ? nodes[i + 2] : (closed ? nodes[1] : p2);
		float u2 = u * u;
		float u3 = u2 * u;
		return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
	}
}
