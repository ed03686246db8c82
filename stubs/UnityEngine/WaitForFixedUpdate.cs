// Stand-in for the Unity engine: WaitForFixedUpdate, resumes a coroutine in the next frame.
namespace UnityEngine
{
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
