// Stand-in for the Unity engine: facts about the device, which is this machine.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel
		{
			get { return "Stand-in Phone"; }
		}

		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription; }
		}

		// Kept in the persistent data folder, so it stays the same for one player's data.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string folder = Application.persistentDataPath;
				if (string.IsNullOrEmpty(folder))
					return "00000000000000000000000000000000";
				string file = Path.Combine(folder, "device_id");
				if (File.Exists(file))
					return File.ReadAllText(file).Trim();
				string id = Guid.NewGuid().ToString("N");
				Directory.CreateDirectory(folder);
				File.WriteAllText(file, id);
				return id;
			}
		}
	}
}
