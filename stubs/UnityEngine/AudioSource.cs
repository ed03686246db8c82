// Stand-in for the Unity engine: a sound player that makes no sound; it plays for its clip's length (at once for a blank clip).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool playing;
		double startTime;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float panStereo { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public int priority { get; set; } = 128;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;

		public bool isPlaying
		{
			get
			{
				if (!playing || clip == null)
					return false;
				if (loop)
					return true;
				return Time.now < startTime + clip.length / System.Math.Max(System.Math.Abs(pitch), 0.01f);
			}
		}

		public float time
		{
			get { return isPlaying ? (float)(Time.now - startTime) : 0f; }
		}

		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			playing = true;
			startTime = Time.now + delay;
		}

		/// <summary>
		/// Ignored here; Unity plays the clip once.
		/// </summary>
		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Stop()
		{
			playing = false;
		}

		/// <summary>
		/// Acts as Stop here; Unity keeps the position to resume.
		/// </summary>
		public void Pause()
		{
			playing = false;
		}
	}
}
