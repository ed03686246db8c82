// Stand-in for the Unity engine: a 2D physics body, holding its motion settings (no physics runs).
namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public float gravityScale { get; set; } = 1f;
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public bool freezeRotation { get; set; }

		// A force over one physics step changes the velocity by force * step (a body of mass 1).
		public void AddForce(Vector2 force)
		{
			velocity += force * Time.fixedDeltaTime;
		}
	}
}
