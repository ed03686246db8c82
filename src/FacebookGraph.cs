/*
 * The game's Facebook graph reader, over the Facebook SDK's graph API: users' names (kept once read), the
 * player's own profile, and the player's friends (kept in an observable list that the gifting window watches).
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;

public class FacebookGraph : BaseController
{
	/// <summary>
	/// The fields asked for each user, both for one user and for the friends list; ParseUser reads
	/// these same keys, so a field added here is used only if ParseUser reads it too.
	/// </summary>
	public const string UserFields = "id,name,first_name,last_name,installed";

	/// <summary>
	/// Observable, so views watching it see the Clear and then each Add made by QueryFriendsList.
	/// </summary>
	public ObservableCollection<FacebookUserData> friends = new ObservableCollection<FacebookUserData>();

	/// <summary>
	/// Users cached by Facebook id, filled by GetUserData on success and by QueryFriendsList for
	/// each friend; a failed lookup stores nothing, so a later call asks the graph again.
	/// </summary>
	private Dictionary<string, FacebookUserData> users = new Dictionary<string, FacebookUserData>();

	// The user's data, or FacebookUserData.UnknownId when the graph cannot tell.
	public void GetUserData(string facebookId, Action<FacebookUserData> onComplete)
	{
		FacebookUserData known;
		// A cached user is answered at once, within this call, without a graph request.
		if (users.TryGetValue(facebookId, out known))
		{
			onComplete(known);
			return;
		}
		FB.API("/" + facebookId + "?fields=" + UserFields, HttpMethod.GET, delegate(IGraphResult result)
		{
			IDictionary<string, object> node = result.ResultDictionary;
			// A reply without an "id" key counts as a failure, just like an error text or a
			// missing dictionary.
			if (!string.IsNullOrEmpty(result.Error) || node == null || !node.ContainsKey("id"))
			{
				onComplete(FacebookUserData.UnknownId);
				return;
			}
			FacebookUserData user = ParseUser(node);
			users[facebookId] = user;
			onComplete(user);
		});
	}

	public void GetMyUserData(string fields, Action<FacebookUserInfo> onComplete)
	{
		FB.API("/me?fields=" + fields, HttpMethod.GET, delegate(IGraphResult result)
		{
			IDictionary<string, object> node = result.ResultDictionary;
			if (!string.IsNullOrEmpty(result.Error) || node == null)
			{
				return;
			}
			FacebookUserInfo info = new FacebookUserInfo();
			info.id = Text(node, "id");
			info.name = Text(node, "name");
			info.firstName = Text(node, "first_name");
			info.lastName = Text(node, "last_name");
			info.email = Text(node, "email");
			info.gender = Text(node, "gender");
			info.locale = Text(node, "locale");
			info.timezone = Text(node, "timezone");
			// age_range is a nested object; its min and max are read from it as text.
			IDictionary<string, object> ageRange = node.ContainsKey("age_range") ? node["age_range"] as IDictionary<string, object> : null;
			if (ageRange != null)
			{
				info.ageRangeMin = Text(ageRange, "min");
				info.ageRangeMax = Text(ageRange, "max");
			}
			info.devices = node.ContainsKey("devices") ? node["devices"] as List<object> : null;
			onComplete(info);
		});
	}

	// Reads the player's friends into friends; the callback gets them, or false when the graph failed.
	public void QueryFriendsList(Action<bool, List<FacebookUserData>> onComplete)
	{
		FB.API("/me/friends?fields=" + UserFields, HttpMethod.GET, delegate(IGraphResult result)
		{
			IDictionary<string, object> node = result.ResultDictionary;
			List<object> data = node != null && node.ContainsKey("data") ? node["data"] as List<object> : null;
			if (!string.IsNullOrEmpty(result.Error) || data == null)
			{
				if (onComplete != null)
				{
					onComplete(false, null);
				}
				return;
			}
			List<FacebookUserData> list = new List<FacebookUserData>();
			foreach (object item in data)
			{
				IDictionary<string, object> friendNode = item as IDictionary<string, object>;
				if (friendNode != null)
				{
					FacebookUserData friend = ParseUser(friendNode);
					// Friends also fill the user cache, so later GetUserData calls for them need
					// no request.
					users[friend.id] = friend;
					list.Add(friend);
				}
			}
			// The observable list is replaced only after every friend is parsed, so a failed
			// request returns earlier and leaves the previous friends in place.
			friends.Clear();
			foreach (FacebookUserData friend in list)
			{
				friends.Add(friend);
			}
			if (onComplete != null)
			{
				onComplete(true, list);
			}
		});
	}

	private static FacebookUserData ParseUser(IDictionary<string, object> node)
	{
		FacebookUserData user = new FacebookUserData(Text(node, "id"), Text(node, "name"), Text(node, "first_name"), Text(node, "last_name"));
		// installed stays null when the graph leaves the field out, which keeps "unknown" apart
		// from false.
		if (node.ContainsKey("installed") && node["installed"] != null)
		{
			user.installed = Convert.ToBoolean(node["installed"]);
		}
		return user;
	}

	private static string Text(IDictionary<string, object> node, string key)
	{
		// A missing key and a null value both give null; any other value gives its ToString, so an
		// age_range min of 21 becomes "21".
		return node.ContainsKey(key) && node[key] != null ? node[key].ToString() : null;
	}
}
