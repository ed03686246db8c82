// The game's particle system (missing from the first commit): emits maxParticles particles at emissionRate
// a second for duration seconds from its place, each with a random lifetime, speed, size and direction,
// and moves them, slowed by Friction, until their lifetime ends. It keeps the particles as data; drawing
// them is the engine's part.
using System.Collections.Generic;
using UnityEngine;

public class BPParticleSystem : MonoBehaviour
{
	public class Particle
	{
		public Vector3 position;
		public Vector3 velocity;
		public float size;
		public float age;
		public float lifetime;
	}

	public Sprite particleSprite;
	public bool playOnAwake = true;
	public int maxParticles = 20;
	public float emissionRate = 40f;
	public float duration = 0.5f;
	public float Friction = 1f;
	public Range startLifetimeRange = new Range(1f, 1.5f);
	public Range startSpeedRange = new Range(100f, 300f);
	public Range startSizeRange = new Range(20f, 40f);

	protected List<Particle> particles = new List<Particle>();
	private bool emitting = false;
	private float emitTime;
	private int emitted;

	protected virtual void Start()
	{
		if (playOnAwake && !emitting)
		{
			StartEmitting(true);
		}
	}

	// Starts a new emission; restart drops the particles still flying.
	public void StartEmitting(bool restart)
	{
		if (restart)
		{
			particles.Clear();
		}
		emitting = true;
		emitTime = 0f;
		emitted = 0;
	}

	void Update()
	{
		float deltaTime = Time.deltaTime;
		if (emitting)
		{
			emitTime += deltaTime;
			int due = Mathf.Min(maxParticles, Mathf.CeilToInt(Mathf.Min(emitTime, duration) * emissionRate));
			if (duration <= 0f)
			{
				due = maxParticles;
			}
			while (emitted < due)
			{
				particles.Add(NewParticle());
				emitted++;
			}
			if (emitted >= maxParticles || emitTime >= duration)
			{
				emitting = false;
			}
		}

		for (int i = particles.Count - 1; i >= 0; i--)
		{
			Particle particle = particles[i];
			particle.age += deltaTime;
			particle.velocity *= Mathf.Max(0f, 1f - Friction * deltaTime);
			if (!MoveParticle(particle, deltaTime))
			{
				particles.RemoveAt(i);
			}
		}
	}

	private Particle NewParticle()
	{
		float angle = Random.Range(0f, Mathf.PI * 2f);
		Particle particle = new Particle();
		particle.position = transform.position;
		particle.velocity = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * startSpeedRange.RandomValue();
		particle.size = startSizeRange.RandomValue();
		particle.lifetime = startLifetimeRange.RandomValue();
		return particle;
	}

	// Moves a particle one step; false when it is done.
	protected virtual bool MoveParticle(Particle particle, float deltaTime)
	{
		particle.position += particle.velocity * deltaTime;
		return particle.age < particle.lifetime;
	}
}
