// The game's saved Google Play sign-in and age-confirmation flags (a GooglePlayDataStore in a file of the persistent data).
using System;
using System.Collections.Generic;

public class GooglePlayFileController : BaseController
{
	/// <summary>
	/// Starts with defaults, so reads before Initialize return false.
	/// </summary>
	private GooglePlayDataStore data = new GooglePlayDataStore();

	public override void Initialize()
	{
		base.Initialize();
		// Load replaces data completely, so values set before Initialize are lost.
		Load();
	}

	public bool HasSeenAutoLogin()
	{
		return data.sawAutoSignin;
	}

	public void SetHasSeenAutoSignin()
	{
		data.sawAutoSignin = true;
		// Every setter writes the whole store to the file at once.
		Save();
	}

	public bool IsLoggedIn()
	{
		return data.isLoggedIn;
	}

	public void SetIsLoggedIn(bool loggedIn)
	{
		data.isLoggedIn = loggedIn;
		Save();
	}

	// Counts the player's tries at setting their age: once, then twice.
	public void IncrementTriedSetAge()
	{
		// The first call sets only triedSetAgeOnce. The second call also sets triedSetAgeTwice.
		// Later calls change nothing but still save.
		if (data.triedSetAgeOnce)
		{
			data.triedSetAgeTwice = true;
		}
		data.triedSetAgeOnce = true;
		Save();
	}

	private string FilePath()
	{
		return FileHelper.PrivatePersistentPath() + "/googleplay" + FileHelper.FILE_EXTENSION;
	}

	private void Load()
	{
		data = new GooglePlayDataStore();
		// When the file is missing or does not parse to a dictionary, the fresh defaults from the
		// line above stay in place.
		Dictionary<string, object> node = JSONHelper.Parse(FileHelper.Load(FilePath())) as Dictionary<string, object>;
		if (node == null)
		{
			return;
		}
		// A key that is missing or null keeps its default, so a file written with fewer keys still
		// loads.
		if (node.ContainsKeyAndValueNotNull("sawAutoSignin")) data.sawAutoSignin = Convert.ToBoolean(node["sawAutoSignin"]);
		if (node.ContainsKeyAndValueNotNull("isLoggedIn")) data.isLoggedIn = Convert.ToBoolean(node["isLoggedIn"]);
		if (node.ContainsKeyAndValueNotNull("triedSetAgeOnce")) data.triedSetAgeOnce = Convert.ToBoolean(node["triedSetAgeOnce"]);
		if (node.ContainsKeyAndValueNotNull("triedSetAgeTwice")) data.triedSetAgeTwice = Convert.ToBoolean(node["triedSetAgeTwice"]);
		if (node.ContainsKeyAndValueNotNull("timeSeen")) data.timeSeen = Convert.ToDouble(node["timeSeen"]);
		if (node.ContainsKeyAndValueNotNull("confirmedOver18")) data.confirmedOver18 = Convert.ToBoolean(node["confirmedOver18"]);
	}

	private void Save()
	{
		// All six fields are written on every save.
		Dictionary<string, object> node = new Dictionary<string, object>();
		node["sawAutoSignin"] = data.sawAutoSignin;
		node["isLoggedIn"] = data.isLoggedIn;
		node["triedSetAgeOnce"] = data.triedSetAgeOnce;
		node["triedSetAgeTwice"] = data.triedSetAgeTwice;
		node["timeSeen"] = data.timeSeen;
		node["confirmedOver18"] = data.confirmedOver18;
		FileHelper.Save(FilePath(), JSONHelper.ToJson(node));
	}
}
