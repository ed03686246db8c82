// Stand-in for the Facebook SDK for Unity: the local player's profile and friends, read from Facebook/friends.json beside the game's assembly, answering graph paths.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Facebook.Unity
{
	internal static class FacebookData
	{
		static Dictionary<string, object> me;
		static List<object> friends;

		// The friends that the file lists, each a node of graph fields.
		internal static List<object> Friends
		{
			get
			{
				Load();
				return friends;
			}
		}

		// The graph's answer to a path such as "/me?fields=a,b", "/me/friends?fields=..." or "/<id>?fields=...".
		internal static FacebookResult Query(string query, string playerId)
		{
			Load();
			string path = query;
			HashSet<string> fields = null;
			int question = query.IndexOf('?');
			if (question >= 0)
			{
				path = query.Substring(0, question);
				foreach (string parameter in query.Substring(question + 1).Split('&'))
					if (parameter.StartsWith("fields="))
						fields = new HashSet<string>(parameter.Substring("fields=".Length).Split(','));
			}
			path = path.Trim('/');
			if (path == "me/friends")
			{
				List<object> data = new List<object>();
				foreach (Dictionary<string, object> friend in friends)
					data.Add(Pick(friend, fields));
				Dictionary<string, object> answer = new Dictionary<string, object>();
				answer["data"] = data;
				return new FacebookResult(answer);
			}
			if (path == "me" || path == playerId)
			{
				Dictionary<string, object> node = new Dictionary<string, object>(me);
				node["id"] = playerId;
				return new FacebookResult(Pick(node, fields));
			}
			foreach (Dictionary<string, object> friend in friends)
				if ((string)friend["id"] == path)
					return new FacebookResult(Pick(friend, fields));
			return FacebookResult.Failed("Unsupported get request. Object with ID '" + path + "' does not exist");
		}

		// The node's id and the asked fields that it has (all its fields where none are asked).
		static Dictionary<string, object> Pick(Dictionary<string, object> node, HashSet<string> fields)
		{
			Dictionary<string, object> picked = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> field in node)
				if (fields == null || field.Key == "id" || fields.Contains(field.Key))
					picked[field.Key] = field.Value;
			return picked;
		}

		static void Load()
		{
			if (me != null)
				return;
			string file = Path.Combine(Path.GetDirectoryName(typeof(FacebookData).Assembly.Location), "Facebook", "friends.json");
			Dictionary<string, object> root = (Dictionary<string, object>)VelrilixJson.Parse(File.ReadAllText(file));
			me = (Dictionary<string, object>)root["me"];
			friends = (List<object>)root["friends"];
		}
	}
}
