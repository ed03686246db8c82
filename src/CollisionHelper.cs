/*
 * Static geometry helpers for input handling: a drag test that compares pointer travel with the
 * EventSystem's pixel threshold, and an overlap test for two Bounds that ignores z.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CollisionHelper
  {
    private const float dpiMin = 150f;
    private const float dpiMax = 600f;
    private const float dragThresholdMin = 5f;
    private const float dragThresholdMax = 30f;
    public static float mouseDragThreshold = 0.03f;

    public static bool WasMouseDragged(Vector2 mouseStart, Vector2 mouseEnd, EventSystem system)
    {
      // The distance is measured in the same units as the two positions passed in, and a move of
      // exactly the threshold does not count as a drag.
      return (double) (mouseStart - mouseEnd).magnitude > (double) system.pixelDragThreshold;
    }

    public static bool AreBoundsCollidingIn2DXYPlane(Bounds b1, Bounds b2)
    {
      // All four comparisons are strict, so boxes that only touch, such as b1.max.x equal to
      // b2.min.x, do not count as colliding.
      return (double) b1.max.x > (double) b2.min.x && (double) b1.max.y > (double) b2.min.y && (double) b1.min.x < (double) b2.max.x && (double) b1.min.y < (double) b2.max.y;
    }
  }
