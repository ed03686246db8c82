// Stand-in for the Unity engine: AsyncOperation, the progress of a scene load (done in the frame the load runs).
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		bool allowActivation = true;

		public bool isDone
		{
			get { return done; }
		}

		// Unity holds a load at 0.9 while activation is not allowed.
		public float progress
		{
			get { return done ? 1f : 0.9f; }
		}

		public bool allowSceneActivation
		{
			get { return allowActivation; }
			set { allowActivation = value; }
		}
	}
}
