// Replaces the maker's framework: the saved login credential (a file under the persistent data path, and a copy in PlayerPrefs).
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Velrilix.Framework
{
	public class VelrilixCredential
	{
		const string UserIdKey = "credential_user_id";
		const string TokenKey = "credential_token";
		const string IdentifierKey = "credential_identifier";

		// Null for a guest who has never logged in.
		public string UserId;
		public string Token;
		public string Identifier;

		public static string FilePath()
		{
			return Path.Combine(Application.persistentDataPath, "credential.json");
		}

		// From the file, else from PlayerPrefs, else blank.
		public static VelrilixCredential Load()
		{
			VelrilixCredential credential = new VelrilixCredential();
			if (File.Exists(FilePath()))
			{
				Dictionary<string, object> saved = VelrilixJson.Parse(File.ReadAllText(FilePath())) as Dictionary<string, object>;
				if (saved != null)
				{
					credential.UserId = Read(saved, UserIdKey);
					credential.Token = Read(saved, TokenKey);
					credential.Identifier = Read(saved, IdentifierKey);
					return credential;
				}
			}
			credential.UserId = ReadPref(UserIdKey);
			credential.Token = ReadPref(TokenKey);
			credential.Identifier = ReadPref(IdentifierKey);
			return credential;
		}

		public void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath(), VelrilixJson.Serialize(new Dictionary<string, object>
			{
				{ UserIdKey, UserId },
				{ TokenKey, Token },
				{ IdentifierKey, Identifier }
			}));
		}

		public void SaveToPlayerPrefs()
		{
			PlayerPrefs.SetString(UserIdKey, UserId ?? string.Empty);
			PlayerPrefs.SetString(TokenKey, Token ?? string.Empty);
			PlayerPrefs.SetString(IdentifierKey, Identifier ?? string.Empty);
			PlayerPrefs.Save();
		}

		static string Read(Dictionary<string, object> saved, string key)
		{
			object value;
			saved.TryGetValue(key, out value);
			return value as string;
		}

		static string ReadPref(string key)
		{
			string value = PlayerPrefs.GetString(key);
			return string.IsNullOrEmpty(value) ? null : value;
		}
	}
}
