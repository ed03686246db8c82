// Stand-in for the Unity engine: HideInInspector, keeps a serialized field out of the inspector.
using System;

namespace UnityEngine
{
	public sealed class HideInInspector : Attribute
	{
	}
}
