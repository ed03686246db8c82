// Replaces the maker's framework: the hidden, persistent object whose coroutines carry its web requests and timers.
using UnityEngine;

public class VelrilixRunner : MonoBehaviour
{
	static VelrilixRunner instance;

	// Made on first use, and again after the engine has destroyed it.
	public static VelrilixRunner Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject holder = new GameObject("VelrilixRunner");
				Object.DontDestroyOnLoad(holder);
				instance = holder.AddComponent<VelrilixRunner>();
			}
			return instance;
		}
	}
}
