// Stand-in for the Unity engine: the legacy animation player; its clips finish at once.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public bool isPlaying { get { return false; } }

		public bool Play()
		{
			return true;
		}
	}
}
