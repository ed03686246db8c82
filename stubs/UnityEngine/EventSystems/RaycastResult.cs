// Stand-in for the Unity engine: what a pointer ray hit.
namespace UnityEngine.EventSystems
{
	public struct RaycastResult
	{
		public GameObject gameObject;
	}
}
