// Replaces the maker's framework: folder listing under the persistent data path.
using System.IO;

namespace Velrilix.Framework
{
	public static class VelrilixDirectory
	{
		// Full paths of the files in the folder; none when the folder does not exist.
		public static string[] GetFiles(string path)
		{
			return Directory.Exists(path) ? Directory.GetFiles(path) : new string[0];
		}
	}
}
