// The game's file helper: text files under the app's persistent data folder.
using System.IO;
using UnityEngine;

public static class FileHelper
{
	public const string FILE_EXTENSION = ".json";

	public static string PersistentPath()
	{
		return Application.persistentDataPath;
	}

	// A folder of the persistent data that holds the game's own saved data.
	public static string PrivatePersistentPath()
	{
		string path = Path.Combine(Application.persistentDataPath, "private");
		Directory.CreateDirectory(path);
		return path;
	}

	// The file's text, or null when there is no such file.
	public static string Load(string path)
	{
		return File.Exists(path) ? File.ReadAllText(path) : null;
	}

	public static void Save(string path, string text)
	{
		string folder = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(folder))
		{
			Directory.CreateDirectory(folder);
		}
		File.WriteAllText(path, text);
	}

	// "Audio/Music/Track.ogg" becomes "Audio/Music/Track".
	public static string RemoveExtension(string path)
	{
		int dot = path.LastIndexOf('.');
		return dot > path.LastIndexOf('/') ? path.Substring(0, dot) : path;
	}
}
