// Stand-in for the Unity engine: texture wrapping.
namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}
}
