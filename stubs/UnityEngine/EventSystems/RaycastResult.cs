// Stand-in for the Unity engine: what a pointer ray hit.
namespace UnityEngine.EventSystems
{
	public struct RaycastResult
	{
		public GameObject gameObject;
		public float distance;
		public Vector3 worldPosition;
		public Vector2 screenPosition;

		public bool isValid { get { return gameObject != null; } }
	}
}
