// Stand-in for the Unity engine: Caching, which asset bundle versions were downloaded in this run.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Caching
	{
		static readonly HashSet<(string, int)> cached = new HashSet<(string, int)>();

		public static bool IsVersionCached(string url, int version)
		{
			return cached.Contains((url, version));
		}

		internal static void Add(string url, int version)
		{
			cached.Add((url, version));
		}

		internal static void Reset()
		{
			cached.Clear();
		}
	}
}
