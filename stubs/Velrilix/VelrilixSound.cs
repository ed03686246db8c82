// Replaces the maker's framework: one sound of a sound event (its clip's resource path, volume and pitch range).
using System;

[Serializable]
public class VelrilixSound
{
	public string audioPath;
	public float volume = 1f;
	public bool useRandomPitch;
	public float pitchMin = 1f;
	public float pitchMax = 1f;

	public VelrilixSound()
	{
	}

	public VelrilixSound(VelrilixSound aSound)
	{
		audioPath = aSound.audioPath;
		volume = aSound.volume;
		useRandomPitch = aSound.useRandomPitch;
		pitchMin = aSound.pitchMin;
		pitchMax = aSound.pitchMax;
	}
}
