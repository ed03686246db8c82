// Stand-in for the GoKit tween library: one named field or property of a tween's target (a float, Vector2, Vector3, Color or Quaternion, or a position along a path), moved from its start to its end value.
using System;
using System.Reflection;
using UnityEngine;

internal sealed class GoTweenProperty
{
	const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	internal readonly string name;
	readonly object endValue;
	readonly bool isRelative;

	object target;
	PropertyInfo property;
	FieldInfo field;
	object from;
	object to;
	Vector3 pathOffset;

	internal GoTweenProperty(string name, object endValue, bool isRelative)
	{
		this.name = name;
		this.endValue = endValue;
		this.isRelative = isRelative;
	}

	// A copy of this property for one target, with the target's member of that name and type found; null where it has none.
	internal GoTweenProperty BoundTo(object target)
	{
		GoTweenProperty bound = new GoTweenProperty(name, endValue, isRelative);
		bound.target = target;
		for (Type type = target.GetType(); type != null && bound.property == null && bound.field == null; type = type.BaseType)
		{
			bound.property = type.GetProperty(name, Members);
			if (bound.property == null)
				bound.field = type.GetField(name, Members);
		}
		if (bound.property == null && bound.field == null)
			return null;
		Type memberType = bound.property != null ? bound.property.PropertyType : bound.field.FieldType;
		return memberType == (endValue is GoSpline ? typeof(Vector3) : endValue.GetType()) ? bound : null;
	}

	internal void Prepare(bool isFrom)
	{
		object current = Get();
		if (endValue is GoSpline)
		{
			pathOffset = isRelative ? (Vector3)current : Vector3.zero;
			return;
		}
		object end = isRelative ? Add(current, endValue) : endValue;
		if (isFrom)
		{
			from = end;
			to = current;
			Set(from);
		}
		else
		{
			from = current;
			to = end;
		}
	}

	internal void Apply(float t)
	{
		GoSpline path = endValue as GoSpline;
		if (path != null)
		{
			Set(pathOffset + path.getPointOnPath(Mathf.Clamp01(t)));
			return;
		}
		if (from is float)
			Set((float)from + ((float)to - (float)from) * t);
		else if (from is Vector2)
			Set(Vector2.LerpUnclamped((Vector2)from, (Vector2)to, t));
		else if (from is Vector3)
			Set(Vector3.LerpUnclamped((Vector3)from, (Vector3)to, t));
		else if (from is Color)
			Set(Color.LerpUnclamped((Color)from, (Color)to, t));
		else if (from is Quaternion)
			Set(Quaternion.SlerpUnclamped((Quaternion)from, (Quaternion)to, t));
	}

	static object Add(object current, object value)
	{
		if (current is float)
			return (float)current + (float)value;
		if (current is Vector2)
			return (Vector2)current + (Vector2)value;
		if (current is Vector3)
			return (Vector3)current + (Vector3)value;
		if (current is Color)
			return (Color)current + (Color)value;
		return (Quaternion)current * (Quaternion)value;
	}

	object Get()
	{
		return property != null ? property.GetValue(target) : field.GetValue(target);
	}

	void Set(object value)
	{
		if (property != null)
			property.SetValue(target, value);
		else
			field.SetValue(target, value);
	}
}
