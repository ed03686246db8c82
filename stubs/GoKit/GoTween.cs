// Stand-in for the GoKit tween library: a tween moving the properties that its config names on one target, eased, over its duration.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTween : AbstractGoTween
{
	public object target { get; private set; }
	public GoEaseType easeType { get; set; }

	readonly List<GoTweenProperty> properties;
	readonly bool isFrom;

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
	{
		this.target = target;
		this.duration = duration;
		delay = config.delay;
		iterations = config.iterations;
		loopType = config.loopType;
		easeType = config.easeType;
		isFrom = config.isFrom;
		properties = new List<GoTweenProperty>();
		foreach (GoTweenProperty property in config.properties)
		{
			GoTweenProperty bound = property.BoundTo(target);
			if (bound == null)
				Debug.LogWarning("GoKit: " + target.GetType().Name + " has no field or property " + property.name + " of the tweened type; the tween leaves it out");
			else
				properties.Add(bound);
		}
		onCompleteHandler = onComplete ?? config.onCompleteHandler;
	}

	internal override bool isValid()
	{
		UnityEngine.Object unityTarget = target as UnityEngine.Object;
		return unityTarget is null ? target != null : unityTarget != null;
	}

	protected override void onBegin()
	{
		foreach (GoTweenProperty property in properties)
			property.Prepare(isFrom);
	}

	protected override void applyIterationTime(float time)
	{
		float eased = GoEase.Apply(easeType, duration > 0f ? time / duration : 1f);
		foreach (GoTweenProperty property in properties)
			property.Apply(eased);
	}

	public override string ToString()
	{
		return "GoTween of " + target + " (" + state + ", " + totalElapsedTime + " of " + totalDuration + " s)";
	}
}
