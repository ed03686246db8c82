// Stand-in for the Unity engine: the project's layer names.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		// The built-in layers, then the project's own.
		static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "playingCard", "playingCardNoCollide" };

		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(layerNames, layerName);
		}
	}
}
