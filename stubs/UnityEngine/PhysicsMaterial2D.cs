// Stand-in for the Unity engine: friction and bounce for 2D colliders.
namespace UnityEngine
{
	public class PhysicsMaterial2D : Object
	{
		public float friction { get; set; } = 0.4f;
		public float bounciness { get; set; }
	}
}
