// The game's GameObject and Component helpers: the RectTransform of a UI object, get-or-add of a component, a component of the object or its parents.
using UnityEngine;

public static class GameObjectExtensions
{
	public static RectTransform GetRectTransform(this GameObject gameObject)
	{
		return gameObject.transform as RectTransform;
	}

	public static RectTransform GetRectTransform(this Component component)
	{
		return component.transform as RectTransform;
	}

	// The first T on the object or on one of its parents (null when none has one).
	public static T GetComponentInParents<T>(this GameObject gameObject) where T : Component
	{
		return gameObject.GetComponentInParent<T>();
	}

	public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
	{
		T component = gameObject.GetComponent<T>();
		if (component == null)
		{
			component = gameObject.AddComponent<T>();
		}
		return component;
	}
}
