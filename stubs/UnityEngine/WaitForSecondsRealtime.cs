// Stand-in for the Unity engine: WaitForSecondsRealtime, a coroutine wait in unscaled time.
namespace UnityEngine
{
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly double until;

		public WaitForSecondsRealtime(float time)
		{
			until = Time.realNow + time;
		}

		public override bool keepWaiting
		{
			get { return Time.realNow < until; }
		}
	}
}
