// Stand-in for the Unity engine: horizontal text overflow.
namespace UnityEngine
{
	public enum HorizontalWrapMode
	{
		Wrap,
		Overflow
	}
}
