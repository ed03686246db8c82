/*
 * Serializable sound event: a named list of sounds with volume, delay and looping, plus a delete
 * flag like the bank's. SoundEventDictionary maps names to events.
 */
using System;
using System.Collections.Generic;
using ArabicSupport;

[System.Serializable]
public class VelrilixSoundEvent
{
	[UnityEngine.SerializeField]
	public string soundEventName;
	[UnityEngine.SerializeField]
	public List<VelrilixSound> sounds = new List<VelrilixSound>();
	[UnityEngine.SerializeField]
	public float volume = 1;
	[UnityEngine.SerializeField]
	public float delay;
	[UnityEngine.SerializeField]
	public bool loops;
	
	public bool confirmDelete = false;
	private bool delete = false;

	/// <summary>
	/// Copy constructor: each sound is rebuilt through VelrilixSound's own copy constructor. The
	/// delete flags are not copied, so the copy starts unflagged.
	/// </summary>
	public VelrilixSoundEvent(VelrilixSoundEvent aSoundEvent)
	{
		soundEventName = aSoundEvent.soundEventName;
		for (int i = 0; i < aSoundEvent.sounds.Count; i++)
		{
			sounds.Add(new VelrilixSound(aSoundEvent.sounds[i]));
		}
		volume = aSoundEvent.volume;
		delay = aSoundEvent.delay;
		loops = aSoundEvent.loops;
	}

	public VelrilixSoundEvent(string aSoundEventName)
	{
		soundEventName = aSoundEventName;
	}

	public bool ShouldDelete()
	{
		return delete;
	}
	public void SetDeleteFlag()
	{
		delete = true;
	}
}

[System.Serializable]
public class SoundEventDictionary : SerializableDictionary<string, VelrilixSoundEvent>
{
}
