// Stand-in for the Unity engine: the default game-services platform, kept on this machine; its user signs in at once.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Its user signs in on the first Authenticate; reports before that fail through the callback,
	/// and after it keep each board's highest score and each achievement's last progress.
	/// </summary>
	public class Local : ISocialPlatform
	{
		sealed class LocalUser : ILocalUser
		{
			public string id { get { return "local"; } }
			public string userName { get { return "Local Player"; } }
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				if (callback != null)
					callback(true);
			}
		}

		readonly LocalUser user = new LocalUser();
		readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		readonly Dictionary<string, double> progress = new Dictionary<string, double>();

		public ILocalUser localUser { get { return user; } }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = user.authenticated;
			if (ok)
			{
				long best;
				if (!scores.TryGetValue(board, out best) || score > best)
					scores[board] = score;
				Debug.Log("Social: score " + score + " reported to " + board);
			}
			if (callback != null)
				callback(ok);
		}

		public void ReportProgress(string achievementID, double value, Action<bool> callback)
		{
			bool ok = user.authenticated;
			if (ok)
			{
				progress[achievementID] = value;
				Debug.Log("Social: achievement " + achievementID + " at " + value + "%");
			}
			if (callback != null)
				callback(ok);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Social: achievements shown");
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("Social: leaderboards shown");
		}
	}
}
