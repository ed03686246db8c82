// Stand-in for the Unity engine: SerializeField, marks a non-public field as an inspector field.
using System;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute
	{
	}
}
