// Replaces the maker's framework: the user's A/B test groups, fetched from the server.
// GET AbTestsUrl (user_id, user_create_date) answers {"<test>": "<group>" or null, ...};
// asking InGroup about a listed test the user is not in joins it: POST JoinAbTestUrl + test answers {"group": "<group>"}.
using System;
using System.Collections.Generic;

public static class VelrilixAb
{
	public static IVelrilixAbConfig config;

	// Test name to the user's group; null where the user has not joined the test.
	static readonly Dictionary<string, string> groups = new Dictionary<string, string>();
	static readonly HashSet<string> joining = new HashSet<string>();

	public static void Initialize()
	{
		groups.Clear();
		joining.Clear();
	}

	// Fetches the tests and the user's groups. The completion gets true either way: a failed fetch leaves the user in no group.
	public static void FetchTestData(Action<bool> completion)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>
		{
			{ "user_id", config.UserId },
			{ "user_create_date", config.UserCreateDate }
		};
		VelrilixWeb.MakeRequest(config.AbTestsUrl, VelrilixRequestType.GET, parameters,
			(request) =>
			{
				groups.Clear();
				foreach (KeyValuePair<string, object> test in (Dictionary<string, object>)request.json)
				{
					groups[test.Key] = test.Value as string;
				}
				if (completion != null)
				{
					completion(true);
				}
			},
			(request) =>
			{
				if (completion != null)
				{
					completion(true);
				}
			},
			null, 1, null, true);
	}

	// The user's group in the test, or null.
	public static string GroupName(string test)
	{
		string group;
		groups.TryGetValue(test, out group);
		return group;
	}

	public static bool InGroup(string test, string group)
	{
		string current;
		if (groups.TryGetValue(test, out current) && current == null)
		{
			Join(test);
		}
		return current != null && current == group;
	}

	static void Join(string test)
	{
		if (!joining.Add(test))
		{
			return;
		}
		Dictionary<string, object> parameters = new Dictionary<string, object>
		{
			{ "user_id", config.UserId },
			{ "user_create_date", config.UserCreateDate }
		};
		VelrilixWeb.MakeRequest(config.JoinAbTestUrl + test, VelrilixRequestType.POST, parameters,
			(request) =>
			{
				joining.Remove(test);
				groups[test] = ((Dictionary<string, object>)request.json)["group"] as string;
			},
			(request) =>
			{
				joining.Remove(test);
			},
			null, 1, null, true);
	}
}
