// The game's array helpers.
public static class ArrayHelper
{
	/// <summary>
	/// Fisher–Yates shuffle in place, using Unity's random generator.
	/// </summary>
	public static void Shuffle<T>(this T[] array)
	{
		for (int i = array.Length - 1; i > 0; i--)
		{
			// Max is exclusive, so j spans 0..i.
			int j = UnityEngine.Random.Range(0, i + 1);
			T item = array[i];
			array[i] = array[j];
			array[j] = item;
		}
	}
}
