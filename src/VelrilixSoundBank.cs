/*
 * Serializable named group of sound events keyed by string. Its delete flag is set once by
 * SetDeleteFlag and read through ShouldDelete.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ArabicSupport;

[System.Serializable]
public class VelrilixSoundBank
{
	[SerializeField]
	public string soundBankName;

	[SerializeField]
	public SoundEventDictionary soundEvents = new SoundEventDictionary();

	List<VelrilixSoundEvent> currentlyLoopingSounds;

	/// <summary>
	/// Kept separate from the private delete flag, which only SetDeleteFlag sets.
	/// </summary>
	public bool confirmDelete = false;
	private bool delete = false;

	public VelrilixSoundBank(string aSoundBankName)
	{
		soundBankName = aSoundBankName;
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	public bool ShouldDelete()
	{
		return delete;
	}
	public void SetDeleteFlag()
	{
		delete = true;
	}

	void StopAllLoopingSounds()
	{
	}
}
