using UnityEngine;

/// <summary>
/// Managed audio source.
/// 
/// Lets you specify the category of an AudioSource directly on the play button that uses it.
/// ManagedAudioSource component will automatically get added during play, as well as the AudioSource
/// it depends on.  
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class ManagedAudioSource : MonoBehaviour
{
	public string category = "unset";

	void Awake()
	{
		Update();
	}

	void Update()
	{
		if (enabled)
		{
			BingoPop.Instance.audioManager.SetCategorySource(GetComponent<AudioSource>(), category);
			enabled = false;
		}
	}
}
