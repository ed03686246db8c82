// Stand-in for the Unity engine: the legacy animation player; its clips finish at once.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public bool playAutomatically { get; set; } = true;
		public bool isPlaying { get { return false; } }

		public bool Play()
		{
			return true;
		}

		public bool Play(string animation)
		{
			return true;
		}

		public bool IsPlaying(string name)
		{
			return false;
		}

		public void Stop()
		{
		}
	}
}
