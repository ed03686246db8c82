// The game's Bezier path (missing from the first commit): cubic Bezier segments from each waypoint to the
// next, shaped by the waypoints' handles, travelled from start to end in SecondsForFullLoop.
using System.Collections.Generic;
using UnityEngine;

public class BezierCurveManager : MonoBehaviour
{
	public List<BezierWaypoint> waypoints = new List<BezierWaypoint>();
	public float SecondsForFullLoop = 1f;

	public BezierWaypoint GetWaypoint(int index)
	{
		return waypoints[index];
	}

	public Vector3 GetPositionAtTime(float time)
	{
		if (waypoints.Count == 0)
		{
			return Vector3.zero;
		}
		if (waypoints.Count == 1)
		{
			return waypoints[0].transform.position;
		}

		int segments = waypoints.Count - 1;
		float progress = Mathf.Clamp01(SecondsForFullLoop > 0f ? time / SecondsForFullLoop : 0f) * segments;
		int segment = Mathf.Min(Mathf.FloorToInt(progress), segments - 1);
		float t = progress - segment;

		BezierWaypoint from = waypoints[segment];
		BezierWaypoint to = waypoints[segment + 1];
		Vector3 p0 = from.transform.position;
		Vector3 p1 = from.RightPoint != null ? from.RightPoint.transform.position : p0;
		Vector3 p3 = to.transform.position;
		Vector3 p2 = to.LeftPoint != null ? to.LeftPoint.transform.position : p3;

		float u = 1f - t;
		return p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
	}
}
