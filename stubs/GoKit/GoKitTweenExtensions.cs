// Stand-in for the GoKit tween library: the Transform shortcuts that start a tween of one property.
using UnityEngine;

public static class GoKitTweenExtensions
{
	public static GoTween scaleTo(this Transform self, float duration, float endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().scale(endValue, isRelative));
	}

	public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().scale(endValue, isRelative));
	}

	public static GoTween positionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().vector3Prop("position", endValue, isRelative));
	}

	public static GoTween localPositionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().localPosition(endValue, isRelative));
	}

	// Starts the transform at the given local position and moves it back to where it is.
	public static GoTween localPositionFrom(this Transform self, float duration, Vector3 startValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().localPosition(startValue, isRelative).setIsFrom());
	}

	public static GoTween localEularAnglesTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().vector3Prop("localEulerAngles", endValue, isRelative));
	}

	public static GoTween anchoredPositionTo(this RectTransform self, float duration, Vector2 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().anchoredPosition(endValue, isRelative));
	}
}
