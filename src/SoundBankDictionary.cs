/*
 * Serializable string-keyed dictionary of sound banks, closing the generic SerializableDictionary.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SoundBankDictionary : SerializableDictionary<string, VelrilixSoundBank>
{
}
