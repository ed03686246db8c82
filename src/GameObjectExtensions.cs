// The game's GameObject and Component helpers: the RectTransform of a UI object, and get-or-add of a component.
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
