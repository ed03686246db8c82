// The game's particle well (missing from the first commit): a particle system whose particles are drawn
// to a target (the well object, or a position) and end when they reach it.
using UnityEngine;

public class BPParticleWell : BPParticleSystem
{
	public GameObject well;
	public float attraction = 3000f;
	public float arriveDistance = 10f;
	public float maxFlightTime = 10f;

	private bool hasTargetPosition = false;
	private Vector3 targetPosition;

	public void SetTarget(Vector3 position)
	{
		targetPosition = position;
		hasTargetPosition = true;
	}

	protected override bool MoveParticle(BPParticleSystem.Particle particle, float deltaTime)
	{
		if (well == null && !hasTargetPosition)
		{
			return base.MoveParticle(particle, deltaTime);
		}

		Vector3 target = well != null ? well.transform.position : targetPosition;
		Vector3 toTarget = target - particle.position;
		if (toTarget.magnitude <= arriveDistance)
		{
			return false;
		}
		particle.velocity += toTarget.normalized * attraction * deltaTime;
		Vector3 step = particle.velocity * deltaTime;
		if (step.magnitude >= toTarget.magnitude)
		{
			return false;
		}
		particle.position += step;
		return particle.age < maxFlightTime;
	}
}
