// Stand-in for the Google Play Games plugin: the platform behind Social, signing in a local player; scores, achievements and their screens are logged.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get { return instance ?? (instance = new PlayGamesPlatform()); }
		}

		// Makes Play Games the platform that Social hands on to.
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return user; }
		}

		public void SignOut()
		{
			user.authenticated = false;
			Debug.Log("Play Games: signed out");
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Play Games: score " + score + " reported to " + board);
			if (callback != null)
				callback(user.authenticated);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Play Games: achievement " + achievementID + " at " + progress + "%");
			if (callback != null)
				callback(user.authenticated);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Play Games: achievements screen asked for");
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("Play Games: leaderboards screen asked for");
		}
	}
}
