// Stand-in for the Google Play Games plugin: the local player that signs in (an id kept in PlayerPrefs).
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		const string PlayerIdKey = "play_games_stand_in_player_id";

		public string id { get; private set; }
		public string userName { get { return "Local Player"; } }
		public bool authenticated { get; internal set; }

		public void Authenticate(Action<bool> callback)
		{
			id = PlayerPrefs.GetString(PlayerIdKey, "");
			if (id.Length == 0)
			{
				id = "g" + new System.Random().Next(100000000, 999999999);
				PlayerPrefs.SetString(PlayerIdKey, id);
				PlayerPrefs.Save();
			}
			authenticated = true;
			Debug.Log("Play Games: signed in player " + id);
			if (callback != null)
				callback(true);
		}
	}
}
