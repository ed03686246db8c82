// Stand-in for the Unity engine: a handle on a Java class. There is no Java here; only the Android
// log is known, and its calls (Log.d, Log.i, ...: tag, message) go to the console.
namespace UnityEngine
{
	public class AndroidJavaClass
	{
		readonly string className;

		public AndroidJavaClass(string className)
		{
			this.className = className;
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			if (className == "android.util.Log" && args.Length >= 2)
				Debug.Log(methodName.ToUpperInvariant() + "/" + args[0] + ": " + args[1]);
			return default(ReturnType);
		}
	}
}
