/*
 * Path animator that flies copies of a cherry prefab along a three-point arc. Awake copies the
 * shared static defaults into the instance and loads the template. SetAnimationEndLocation
 * replaces the end point. StartAnimations schedules one flight per animation, each starting 0.2 s
 * after the previous one, and gives each flight its own jittered middle point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CherryAnimator : PathAnimator
{
    static List<Vector3> pointsStatic = new List<Vector3>(){Vector3.zero, new Vector3(-10f, 4f, 0f), new Vector3(0f, 8f, 0f)};
    static float durationOfEachAnimationStatic = 1.0f;
    static float durationBetweenStartOfAnimationsStatic = 0.2f;
    static bool relativeStatic = true;
    /// <summary>
    /// Random ranges for the middle point's x and y offsets, each from -5 to 5.
    /// </summary>
    static List<Vector2> middlePointRangesStatic = new List<Vector2>(){new Vector2(-5f, 5f), new Vector2(-5f, 5f)};

    private void Awake()
    {
        // The list is copied so that SetAnimationEndLocation changes only this instance and not
        // the shared static list.
        this.points = new List<Vector3>(CherryAnimator.pointsStatic);
        this.durationOfEachAnimation = CherryAnimator.durationOfEachAnimationStatic;
        this.durationBetweenStartOfAnimations = CherryAnimator.durationBetweenStartOfAnimationsStatic;
        this.relative = CherryAnimator.relativeStatic;
        this.iconTemplate = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/LobbyView/Cherry")) as GameObject;
        this.easingType = GoEaseType.SineInOut;
    }
    public void SetAnimationEndLocation(Vector3 endPosition)
    {
        // Index 2 is the end of the three-point path.
        this.points[2] = endPosition;
    }
    public override void StartAnimations(Action onFinish = null)
    {
        this.iconTemplate.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        for (int i = 0; i < this.numberOfAnimations; i++)
        {
            // The delay is the interval times the index: with 0.2 s, the third flight (i = 2)
            // starts at 0.4 s.
            BPTimerController.ScheduleTimer(this.durationBetweenStartOfAnimations * i, (() => {
                // Each flight jitters its own copy, so offsets never build up in the stored
                // points; a middle of (-10, 4) becomes anywhere from (-15, -1) to (-5, 9).
                List<Vector3> newPoints = new List<Vector3>(this.points);
                newPoints[1] = new Vector3(newPoints[1].x + UnityEngine.Random.Range(CherryAnimator.middlePointRangesStatic[0].x, CherryAnimator.middlePointRangesStatic[0].y), newPoints[1].y + UnityEngine.Random.Range(CherryAnimator.middlePointRangesStatic[1].x, CherryAnimator.middlePointRangesStatic[1].y), newPoints[1].z);
                this.StartAnimation(newPoints, null);
            }), 0.0f);
        }
    }
}
