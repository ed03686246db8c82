// A view of the view stack whose transitions move its transitionable views in and out, over transitionInTime / transitionOutTime when animated.
using System;
using UnityEngine;

public class GenericSceneController : StackableViewController
{
	public TransitionView[] transitionableViews = new TransitionView[0];
	public float transitionInTime = 0.5f;
	public float transitionOutTime = 0.5f;

	public override void TransitionIn(StackableViewController fromView, Action completion, bool animated = true)
	{
		TransitionInStart();
		// Entries left null in the array are skipped.
		foreach (TransitionView view in transitionableViews)
		{
			if (view != null)
			{
				view.TransitionIn(animated);
			}
		}
		// When not animated, or with a time of zero or less, completion runs at once, before
		// TransitionIn returns.
		if (animated && transitionInTime > 0f)
		{
			BPTimerController.ScheduleTimer(transitionInTime, () => TransitionInComplete(completion), 0f, "GenericSceneController: transition in");
		}
		else
		{
			TransitionInComplete(completion);
		}
	}

	public override void TransitionOut(StackableViewController toView, Action completion, bool animated = true)
	{
		TransitionOutStart();
		foreach (TransitionView view in transitionableViews)
		{
			if (view != null)
			{
				// Views get no animated flag on the way out. Only the timing below depends on it.
				view.TransitionOut();
			}
		}
		if (animated && transitionOutTime > 0f)
		{
			// With transitionOutTime 0.5, completion runs half a second after the views were told
			// to leave.
			BPTimerController.ScheduleTimer(transitionOutTime, () => TransitionOutComplete(completion), 0f, "GenericSceneController: transition out");
		}
		else
		{
			TransitionOutComplete(completion);
		}
	}
}
