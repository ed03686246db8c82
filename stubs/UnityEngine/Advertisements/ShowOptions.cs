// Stand-in for the ad service: what to do when an ad ends, and whom it was shown to.
using System;

namespace UnityEngine.Advertisements
{
	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
		public string gamerSid { get; set; }
	}
}
