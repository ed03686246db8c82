// Replaces the maker's framework: file access for the app's saved data (full paths, under the persistent data path).
using System.IO;

namespace Velrilix.Framework
{
	public static class VelrilixFile
	{
		public static bool Exists(string path)
		{
			return File.Exists(path);
		}

		public static Stream OpenRead(string path)
		{
			return File.OpenRead(path);
		}

		// A new, empty file (an old one is replaced).
		public static Stream OpenWrite(string path)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			return File.Create(path);
		}

		// Commits what the stream holds so far to its file.
		public static void SaveStream(Stream stream, string path)
		{
			stream.Flush();
		}

		public static void Delete(string path)
		{
			File.Delete(path);
		}

		public static void Move(string sourcePath, string destinationPath)
		{
			File.Move(sourcePath, destinationPath);
		}
	}
}
