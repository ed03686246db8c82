// The game's component that keeps its GameObject alive across scene loads.
using UnityEngine;

public class PersistThroughScenes : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
