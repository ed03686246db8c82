// Stand-in for the GoKit tween library: what a tween moves (each a named field or property of its target, with its end value), its ease, delay, iterations and complete handler.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
	internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();
	internal float delay;
	internal int iterations = 1;
	internal GoLoopType loopType;
	internal GoEaseType easeType;
	internal bool isFrom;
	internal Action<AbstractGoTween> onCompleteHandler;

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		return vector3Prop("localPosition", endValue, isRelative);
	}

	public GoTweenConfig anchoredPosition(Vector2 endValue, bool isRelative = false)
	{
		properties.Add(new GoTweenProperty("anchoredPosition", endValue, isRelative));
		return this;
	}

	public GoTweenConfig scale(float endValue, bool isRelative = false)
	{
		return vector3Prop("localScale", new Vector3(endValue, endValue, endValue), isRelative);
	}

	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		return vector3Prop("localScale", endValue, isRelative);
	}

	// Turns through the Euler angles, so that a turn of more than half a circle goes the way it is asked.
	public GoTweenConfig localRotation(Vector3 endValue, bool isRelative = false)
	{
		return vector3Prop("localEulerAngles", endValue, isRelative);
	}

	public GoTweenConfig localRotation(Quaternion endValue, bool isRelative = false)
	{
		properties.Add(new GoTweenProperty("localRotation", endValue, isRelative));
		return this;
	}

	public GoTweenConfig rotation(Quaternion endValue, bool isRelative = false)
	{
		properties.Add(new GoTweenProperty("rotation", endValue, isRelative));
		return this;
	}

	// Moves the transform along the path; isLocal moves its localPosition instead of its position.
	public GoTweenConfig positionPath(GoSpline path, bool isRelative, bool isLocal, GoLookAtType lookAtType, Transform lookTarget)
	{
		properties.Add(new GoTweenProperty(isLocal ? "localPosition" : "position", path, isRelative));
		return this;
	}

	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
	{
		properties.Add(new GoTweenProperty(propertyName, endValue, isRelative));
		return this;
	}

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		properties.Add(new GoTweenProperty(propertyName, endValue, isRelative));
		return this;
	}

	public GoTweenConfig vector3Prop(string propertyName, Vector3 endValue, bool isRelative = false)
	{
		properties.Add(new GoTweenProperty(propertyName, endValue, isRelative));
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	// A negative count repeats forever.
	public GoTweenConfig setIterations(int iterations, GoLoopType loopType = GoLoopType.RestartFromBeginning)
	{
		this.iterations = iterations;
		this.loopType = loopType;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}

	// The tween starts at the values given and moves to the values the target has when it starts.
	internal GoTweenConfig setIsFrom()
	{
		isFrom = true;
		return this;
	}
}
