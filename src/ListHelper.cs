// The game's list helpers: shuffling, random and weighted random picks, and lists of objects for list views.
using System;
using System.Collections.Generic;

public static class ListHelper
{
	public static List<object> CastToObjectList<T>(IEnumerable<T> list)
	{
		List<object> objects = new List<object>();
		foreach (T item in list)
		{
			objects.Add(item);
		}
		return objects;
	}

	public static void Shuffle<T>(IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T item = list[i];
			list[i] = list[j];
			list[j] = item;
		}
	}

	public static T SelectRandom<T>(IList<T> list)
	{
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	// Picks one item with a chance proportional to its weight; false (and default) when no item has a weight above 0.
	public static bool TrySelectRandomWeighted<T>(IList<T> list, Func<T, double> weight, out T selected)
	{
		double total = 0;
		foreach (T item in list)
		{
			total += Math.Max(0, weight(item));
		}
		selected = default(T);
		if (total <= 0)
		{
			return false;
		}
		double pick = UnityEngine.Random.Range(0f, (float)total);
		foreach (T item in list)
		{
			double itemWeight = Math.Max(0, weight(item));
			if (itemWeight <= 0)
			{
				continue;
			}
			selected = item;
			if (pick < itemWeight)
			{
				break;
			}
			pick -= itemWeight;
		}
		return true;
	}
}
