// The game's dictionary that the editor can serialize (sound banks and their events by name).
using System;
using System.Collections.Generic;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
