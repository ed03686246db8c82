/*
 * Path animator that flies fading copies of a collectible icon toward a mountain destination.
 * SetupAndPlayCollectibleAnimation caps the count, builds a start point, a raised middle point and
 * an end point, scales the timing to the count, and starts the flights. Each StartAnimation
 * jitters the middle point and fades the copy to transparent. PrepareObject places each copy where
 * the source icon sits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectibleAnimator : PathAnimator
{
    private const int MaximumAnimated = 20;
    private const float JumpHeight = 1.5f;
    private const float ArcRandomness = 1f;
    public GameObject objectToClone;
    public GameObject mountainDestination;

    public void SetupAndPlayCollectibleAnimation(int times)
    {
        // There are at most 20 flights, however many items were taken.
        this.numberOfAnimations = Math.Min(CollectibleAnimator.MaximumAnimated, times);

        Vector3 startPosition = this.objectToClone.transform.position;
        // The end point is offset by half the rect's width to the right and half its height down
        // in the parent's local space, then converted to world space; z is copied from the start
        // so the path stays in the icon's plane.
        Vector3 rectPosition = this.mountainDestination.transform.localPosition;
        Vector3 newRectPosition = rectPosition + new Vector3(
            mountainDestination.GetRectTransform().rect.width / 2,
            -mountainDestination.GetRectTransform().rect.height / 2,
            0);
        Vector3 endPosition = this.mountainDestination.transform.parent.TransformPoint(newRectPosition);
        endPosition.z = startPosition.z;

        // The middle point is the midpoint of the straight line, lifted 1.5 units: start (0,0) and
        // end (4,2) give (2, 2.5).
        Vector3 middlePosition = startPosition + (endPosition - startPosition) / 2 + new Vector3(0, 1f, 0) * CollectibleAnimator.JumpHeight;
        this.points = new List<Vector3>() { startPosition, middlePosition, endPosition };

        // Larger counts animate faster, with times/20 driving the lerp: 1 item takes about 1.36 s
        // per flight, 10 take 0.95 s, and 20 or more take 0.5 s because Lerp clamps at 1.
        this.durationOfEachAnimation = Mathf.Lerp(1.4f, 0.5f, (float)times / CollectibleAnimator.MaximumAnimated);
        this.durationBetweenStartOfAnimations = Mathf.Lerp(0.4f, 0.1f, (float)times / CollectibleAnimator.MaximumAnimated);
        // The source object itself becomes the template, and it is activated.
        this.iconTemplate = this.objectToClone;
        this.iconTemplate.SetActive(true);

        this.StartAnimations();
    }

    protected override GameObject StartAnimation(List<Vector3> points, Action completion = null)
    {
        if (points == null)
        {
            // With null, the instance's own list is used, so the jitter below also changes the
            // stored middle point.
            points = this.points;
        }
        if (points != null && points.Count == 3)
        {
            // The offset lies within a unit circle scaled by ArcRandomness (1), so the middle
            // point moves at most one unit.
            var randomNum = UnityEngine.Random.insideUnitCircle * CollectibleAnimator.ArcRandomness;
            points[1] = points[1] + new Vector3(randomNum.x, randomNum.y, 0);
        }
        var gameObject = base.StartAnimation(points, completion);

        // The copy's image tweens to transparent white over one flight duration, with an
        // exponential ease-in.
        Go.to(gameObject.GetComponent<Image>(), this.durationOfEachAnimation, new GoTweenConfig().colorProp("color", new Color(1,1,1,0)).setEaseType(GoEaseType.ExpoIn));

        return gameObject;
    }

    protected override GameObject PrepareObject()
    {
        var newGameObject = base.PrepareObject();
        newGameObject.transform.SetParent(this.objectToClone.transform.parent, false);
        newGameObject.transform.localScale = this.objectToClone.transform.localScale;
        newGameObject.transform.localPosition = this.objectToClone.transform.localPosition;
        newGameObject.GetRectTransform().sizeDelta = Vector2.zero;
        return newGameObject;
    }
}
