// Replaces the maker's framework: the sound banks asset, read from Resources/VelrilixSoundData.json where the game ships it:
// {"<bank>": {"<event>": {"volume", "delay", "loops", "sounds": [{"audioPath", "volume", "useRandomPitch", "pitchMin", "pitchMax"}]}}}.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SoundBanks builds the banks on first read and keeps them for the process; with no asset they
/// stay empty, and a missing key falls back to volume 1, delay 0, pitch 1, no loop and no random
/// pitch.
/// </summary>
public static class VelrilixSoundData
{
	static SoundBankDictionary soundBanks;

	public static SoundBankDictionary SoundBanks
	{
		get
		{
			if (soundBanks == null)
			{
				soundBanks = Load();
			}
			return soundBanks;
		}
	}

	// Marks the asset changed for the editor to save; outside the editor there is nothing to save.
	public static void DirtyEditor()
	{
	}

	static SoundBankDictionary Load()
	{
		SoundBankDictionary banks = new SoundBankDictionary();
		TextAsset asset = Resources.Load<TextAsset>("VelrilixSoundData");
		if (asset == null)
		{
			return banks;
		}
		foreach (KeyValuePair<string, object> bankEntry in (Dictionary<string, object>)VelrilixJson.Parse(asset.text))
		{
			VelrilixSoundBank bank = new VelrilixSoundBank(bankEntry.Key);
			foreach (KeyValuePair<string, object> eventEntry in (Dictionary<string, object>)bankEntry.Value)
			{
				Dictionary<string, object> data = (Dictionary<string, object>)eventEntry.Value;
				VelrilixSoundEvent soundEvent = new VelrilixSoundEvent(eventEntry.Key);
				soundEvent.volume = Number(data, "volume", 1f);
				soundEvent.delay = Number(data, "delay", 0f);
				soundEvent.loops = data.ContainsKey("loops") && Convert.ToBoolean(data["loops"]);
				if (data.ContainsKey("sounds"))
				{
					foreach (object item in (List<object>)data["sounds"])
					{
						Dictionary<string, object> soundData = (Dictionary<string, object>)item;
						VelrilixSound sound = new VelrilixSound();
						sound.audioPath = soundData.ContainsKey("audioPath") ? (string)soundData["audioPath"] : null;
						sound.volume = Number(soundData, "volume", 1f);
						sound.useRandomPitch = soundData.ContainsKey("useRandomPitch") && Convert.ToBoolean(soundData["useRandomPitch"]);
						sound.pitchMin = Number(soundData, "pitchMin", 1f);
						sound.pitchMax = Number(soundData, "pitchMax", 1f);
						soundEvent.sounds.Add(sound);
					}
				}
				bank.soundEvents[eventEntry.Key] = soundEvent;
			}
			banks[bankEntry.Key] = bank;
		}
		return banks;
	}

	static float Number(Dictionary<string, object> data, string key, float fallback)
	{
		return data.ContainsKey(key) ? Convert.ToSingle(data[key]) : fallback;
	}
}
