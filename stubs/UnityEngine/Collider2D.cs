// Stand-in for the Unity engine: the base of 2D colliders.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		public PhysicsMaterial2D sharedMaterial { get; set; }

		// World-space box of the collider.
		public Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 centre = transform.position + new Vector3(offset.x * scale.x, offset.y * scale.y, 0f);
				return new Bounds(centre, Vector3.Scale(LocalSize(), scale));
			}
		}

		internal virtual Vector3 LocalSize()
		{
			return Vector3.zero;
		}
	}
}
