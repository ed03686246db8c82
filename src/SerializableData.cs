/*
 * Compares a stored serialized version against a required minimum version.
 */
using System;

[System.Serializable]
public class SerializableData
{
    public float version;

    public bool IsCompatibleVersion(int minVersion)
    {
        return version >= minVersion;
    }
}
