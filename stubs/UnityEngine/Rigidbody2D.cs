// Stand-in for the Unity engine: a 2D physics body, holding its motion settings (no physics runs).
namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public float mass { get; set; } = 1f;
		public float gravityScale { get; set; } = 1f;
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public bool freezeRotation { get; set; }
		public bool isKinematic { get; set; }

		// A force over one physics step changes the velocity by force / mass * step.
		public void AddForce(Vector2 force)
		{
			velocity += force / mass * Time.fixedDeltaTime;
		}
	}
}
