// The game's Bezier curve (missing from the first commit): the curve whose control points are the given
// transforms, with its point and velocity at a time from 0 (first point) to 1 (last point).
using System.Collections.Generic;
using UnityEngine;

public class BezierController : MonoBehaviour
{
	public RectTransform[] BezierPoints = new RectTransform[0];

	public Vector3 GetPointOnLine(float time)
	{
		return Evaluate(ControlPoints(), Mathf.Clamp01(time));
	}

	// The curve's derivative: (n-1) times the curve through the differences of neighbouring points.
	public Vector3 GetVelocityOnLine(float time)
	{
		Vector3[] points = ControlPoints();
		if (points.Length < 2)
		{
			return Vector3.zero;
		}
		Vector3[] differences = new Vector3[points.Length - 1];
		for (int i = 0; i < differences.Length; i++)
		{
			differences[i] = (points[i + 1] - points[i]) * differences.Length;
		}
		return Evaluate(differences, Mathf.Clamp01(time));
	}

	private Vector3[] ControlPoints()
	{
		List<Vector3> points = new List<Vector3>();
		foreach (RectTransform point in BezierPoints)
		{
			if (point != null)
			{
				points.Add(point.position);
			}
		}
		return points.ToArray();
	}

	// De Casteljau's construction.
	private static Vector3 Evaluate(Vector3[] points, float time)
	{
		if (points.Length == 0)
		{
			return Vector3.zero;
		}
		Vector3[] work = (Vector3[])points.Clone();
		for (int level = work.Length - 1; level > 0; level--)
		{
			for (int i = 0; i < level; i++)
			{
				work[i] = Vector3.Lerp(work[i], work[i + 1], time);
			}
		}
		return work[0];
	}
}
