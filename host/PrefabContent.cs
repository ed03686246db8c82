// What the host's prefab and scene content is built with: a placeholder child carrying a script, and a reference's blank
// placeholder swapped for the prefab's or scene's own object.
using UnityEngine;

public static class PrefabContent
{
	// A placeholder child carrying the script, part of the prefab.
	public static T Child<T>(GameObject parent, string name) where T : Component
	{
		T child = Resources.Load<T>(parent.name + "/" + name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	// Swaps the blank placeholder made for a reference for the prefab's or scene's own object.
	public static void Replace<T>(ref T reference, T value) where T : Component
	{
		if (reference != null && reference != value)
		{
			Object.DestroyImmediate(reference.gameObject);
		}
		reference = value;
	}
}
