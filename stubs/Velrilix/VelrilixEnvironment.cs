// Replaces the maker's framework: the environment settings the inspector would hold, read from Resources/<T>.json,
// then overridden by <T>.json in Application.persistentDataPath where that file exists (so a run or a test can point elsewhere);
// read again when that folder or file changes (a new start of the program in the same process).
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

public class VelrilixEnvironment<T> where T : VelrilixEnvironment<T>, new()
{
	static readonly JsonSerializerOptions readOptions = new JsonSerializerOptions
	{
		Converters = { new JsonStringEnumConverter() }
	};

	static T instance;
	static string currentName;
	static string loadedForPath;
	static DateTime loadedWriteTime;

	// Made once, and made again when the persistent data path or its override file has changed since (a new test folder or start).
	public static T Instance
	{
		get
		{
			if (instance == null || loadedForPath != Application.persistentDataPath || loadedWriteTime != OverrideWriteTime())
			{
				Load();
			}
			return instance;
		}
	}

	// Where the settings came from: the shipped file's name, or the override file's path.
	public static string CurrentName()
	{
		T settings = Instance;
		return currentName;
	}

	static void Load()
	{
		string name = typeof(T).Name;
		T settings = new T();
		currentName = name;
		TextAsset shipped = Resources.Load<TextAsset>(name);
		if (shipped != null)
		{
			Apply(settings, shipped.text);
		}
		string overridePath = Path.Combine(Application.persistentDataPath, name + ".json");
		if (File.Exists(overridePath))
		{
			Apply(settings, File.ReadAllText(overridePath));
			currentName = overridePath;
		}
		instance = settings;
		loadedForPath = Application.persistentDataPath;
		loadedWriteTime = OverrideWriteTime();

		FieldInfo logLevel = typeof(T).GetField("logLevel");
		if (logLevel != null && logLevel.FieldType == typeof(VelrilixDebug.LogLevel))
		{
			VelrilixDebug.logLevel = (VelrilixDebug.LogLevel)logLevel.GetValue(settings);
		}
	}

	static DateTime OverrideWriteTime()
	{
		return File.GetLastWriteTimeUtc(Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json"));
	}

	// Sets each public field named in the JSON object.
	static void Apply(T settings, string json)
	{
		using (JsonDocument document = JsonDocument.Parse(json))
		{
			foreach (JsonProperty property in document.RootElement.EnumerateObject())
			{
				FieldInfo field = typeof(T).GetField(property.Name, BindingFlags.Public | BindingFlags.Instance);
				if (field == null)
				{
					VelrilixDebug.LogWarning(typeof(T).Name + ": no setting named " + property.Name);
					continue;
				}
				field.SetValue(settings, property.Value.Deserialize(field.FieldType, readOptions));
			}
		}
	}
}
