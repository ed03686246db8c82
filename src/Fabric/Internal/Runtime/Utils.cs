/*
 * Sends a debug message, tagged with the kit, to the Android log, creating the Java class handle
 * once on first use.
 */
using UnityEngine;
using Fabric.Internal.Runtime;


namespace Fabric.Internal.Runtime
{
	public static class Utils
	{
		public static AndroidJavaClass logClass;

		public static void Log(string kit,string message)
		{
			if (logClass == null)
			{
				logClass = new AndroidJavaClass("android.util.Log");
			}
			logClass.CallStatic<int>("d", kit, message);
		}
	}
}
