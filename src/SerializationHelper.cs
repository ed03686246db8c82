// The game's reader of the binary files that older versions saved (.NET binary serialization).
using System;
using System.IO;

public static class SerializationHelper
{
	// The .NET runtime this port runs on no longer reads BinaryFormatter files: such a file is reported, not read.
	public static object ReadBinaryFile(string path)
	{
		throw new NotSupportedException("Cannot read the binary-serialized file " + Path.GetFileName(path) + ": BinaryFormatter is not available on this runtime.");
	}
}
