/*
 * Animates copies of a hidden template icon around a closed spline, destroying each copy when its
 * tween ends. StartAnimations staggers several runs on timers and can fire a callback afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// moves copies of an icon along a closed path
public class PathAnimator : MonoBehaviour {
  public Vector3 startPoint;
  public List<Vector3> points;
  public bool relative;
  public GoEaseType easingType;
  GameObject _iconTemplate;
  public int numberOfAnimations = 1;
  public float durationOfEachAnimation = 1f;
  public float durationBetweenStartOfAnimations = 0.1f;

  public GameObject iconTemplate {
    get {
      return _iconTemplate;
    }
    // Deactivating the template keeps it hidden; PrepareObject activates each copy instead.
    set {
      _iconTemplate = value;
      _iconTemplate.SetActive(false);
    }
  }

  protected virtual GameObject StartAnimation(
    List<Vector3> points = null,
    Action completion = null
  ) {
    // With no points given, a copy of the configured list is used; an empty list creates no icon
    // and returns null.
    if (points == null) {
      points = new List<Vector3>(this.points);
    }
    if (points.Count == 0) {
      return null;
    }
    var icon = PrepareObject();
    var path = new GoSpline(points, false);
    path.closePath();
    Go.to(icon.transform, durationOfEachAnimation,
      new GoTweenConfig()
        .setEaseType(easingType)
        .positionPath(path, relative, false, GoLookAtType.None, null)
        .onComplete(tween => {
          // The completion callback runs before the icon is destroyed.
          if (completion != null) {
            completion();
          }
          Destroy(icon);
        }));
    return icon;
  }

  public virtual void StartAnimations(Action onFinish = null) {
    for (var i = 0; i < numberOfAnimations; i += 1) {
      BPTimerController.ScheduleTimer(durationBetweenStartOfAnimations * i,
        () => {
          StartAnimation(null, null);
        }, 0, "_timer");
    }
    // With 3 runs, 0.1 apart, lasting 1 second each, this fires at 3.3 seconds, after the last run
    // ends at 1.2.
    if (onFinish != null) {
      BPTimerController.ScheduleTimer(
        (durationBetweenStartOfAnimations + durationOfEachAnimation) *
        numberOfAnimations,
        () => {
          onFinish();
        }, 0, "_timer");
    }
  }

  protected virtual GameObject PrepareObject() {
    var instance = Instantiate(iconTemplate);
    instance.GetRectTransform().SetParent(
      ViewStackController.GetCanvas().transform, false);
    // The start point is applied only for relative paths.
    if (relative) {
      instance.transform.position = startPoint;
    }
    instance.SetActive(true);
    return instance;
  }
}
