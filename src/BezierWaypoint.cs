// The game's Bezier waypoint (missing from the first commit): a point of a BezierCurveManager's path with
// the handles that shape the curve on each side of it, and their places as laid out.
using UnityEngine;

public class BezierWaypoint : MonoBehaviour
{
	public GameObject LeftPoint;
	public GameObject RightPoint;
	public GameObject leftPointOriginal;
	public GameObject rightPointOriginal;
}
