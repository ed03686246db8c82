// The game's persistent component singleton: one instance of T on a GameObject kept across scenes.
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;
	private static bool applicationIsQuitting = false;

	// The live instance, found or made on first use; null once it was destroyed, until ResetFromQuit.
	public static T Instance
	{
		get
		{
			if (applicationIsQuitting)
			{
				return null;
			}
			if (_instance == null)
			{
				_instance = (T)Object.FindObjectOfType(typeof(T));
				if (_instance == null)
				{
					GameObject singleton = new GameObject(typeof(T).Name);
					_instance = singleton.AddComponent<T>();
					DontDestroyOnLoad(singleton);
				}
			}
			return _instance;
		}
	}

	// Lets Instance make a new instance again after the old one was destroyed (a relaunch).
	public static void ResetFromQuit()
	{
		applicationIsQuitting = false;
	}

	protected virtual void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
			applicationIsQuitting = true;
		}
	}
}
