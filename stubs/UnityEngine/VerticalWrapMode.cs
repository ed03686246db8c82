// Stand-in for the Unity engine: vertical text overflow.
namespace UnityEngine
{
	public enum VerticalWrapMode
	{
		Truncate,
		Overflow
	}
}
