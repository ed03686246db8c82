// Stand-in for the Unity engine: a 2D box collider.
namespace UnityEngine
{
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		internal override Vector3 LocalSize()
		{
			return size;
		}
	}
}
