// The game's sound-on-start component (missing from the first commit): plays the sound at pathToFile
// through the audio manager when its object starts.
using UnityEngine;

public class PlaySound : MonoBehaviour
{
	public string pathToFile;
	public string category = BPAudioManager.Category.SFX;

	void Start()
	{
		if (!string.IsNullOrEmpty(pathToFile))
		{
			Singleton<BingoPop>.Instance.audioManager.PlaySound(pathToFile, category);
		}
	}
}
