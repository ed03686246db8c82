// Gifting, from the lobby through taps and the server stand-in.
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class GiftingTests
{
	// With the social account connected, the HUD's gifts button opens the gifting window on the gifts a friend
	// sent through the server; opening them credits them and sending back gifts that friend, who is then not offered
	// again (its row selects nothing); the other friends, chosen one by one or all, are sent gifts through the server.
	[Fact]
	public void GiftsAreReceivedOpenedSentBackAndSentToChosenFriends()
	{
		Facebook.Unity.FB.LogOut();
		Authenticator.facebookId = null;
		GiftingWindowSendingState.queriedRecentlySentGifts = false;
		Play.ToLobby();
		Play.Tap("BDFacebookConnect");
		Assert.True(Singleton<BingoPop>.Instance.authenticator.IsFacebookConnected());
		string me = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
		string friend = "100000000000101";
		SendAs(friend, me);
		BPGifting gifting = Singleton<BingoPop>.Instance.userController.gifting;

		Play.Tap("BDHudGifts");
		GiftingWindowController window = Play.Find<GiftingWindowController>();
		Assert.NotNull(window);
		Assert.Equal(GiftingWindowState.State.Receiving, window.state);
		Assert.Single(gifting.receivedGifts);
		int cherries = Singleton<BingoPop>.Instance.userController.Inventory.Tokens;
		Play.Tap("BDOpenGifts");
		Assert.True(Play.Until(() => window.state == GiftingWindowState.State.Opening, 300));
		Assert.Empty(gifting.receivedGifts);
		Play.Tap("BDSendGiftsBack");
		Assert.True(Play.Until(() => window.state == GiftingWindowState.State.Sending, 300));
		Assert.True(gifting.RecentlySentGiftTo(friend));
		Assert.Equal(cherries + 1, Singleton<BingoPop>.Instance.userController.Inventory.Tokens);

		GiftingWindowSendingState sending = (GiftingWindowSendingState)window.GetState(GiftingWindowState.State.Sending);
		Assert.True(Play.Until(() => sending.allGiftingFriends.Count == 4, 300));
		Assert.Equal(GiftingFriend.State.SendConfirmed, sending.allGiftingFriends.First(f => f.userData.id == friend).state);
		Play.Tap("BDSelectAll");
		Assert.Equal(0, sending.totalSelectedFriends);
		Play.Tap("BDGiftingFriend#0");
		Assert.Equal(0, sending.totalSelectedFriends);
		Play.Tap("BDGiftingFriend#1");
		Assert.Equal(1, sending.totalSelectedFriends);
		// Typing in the search bar filters the list and keeps the choice.
		sending.searchBar.text = "a";
		sending.searchBar.text = "";
		Assert.Equal(1, sending.totalSelectedFriends);
		Play.Tap("BDSelectAll");
		Assert.Equal(3, sending.totalSelectedFriends);
		Play.Tap("BDSendGifts");
		Assert.True(Play.Until(() => gifting.recentlySentGifts.Count == 4, 300));
		Facebook.Unity.FB.LogOut();
		Authenticator.facebookId = null;
	}

	// A gift from the game's team is opened as the gifting window opens, credited, and the window goes on to sending.
	[Fact]
	public void AGiftFromTheTeamIsOpenedAndCreditedAsTheWindowOpens()
	{
		Facebook.Unity.FB.LogOut();
		Authenticator.facebookId = null;
		Play.ToLobby();
		Play.Tap("BDFacebookConnect");
		SendAs("velrilix", Facebook.Unity.AccessToken.CurrentAccessToken.UserId);
		int cherries = Singleton<BingoPop>.Instance.userController.Inventory.Tokens;
		Play.Tap("BDHudGifts");
		GiftingWindowController window = Play.Find<GiftingWindowController>();
		Assert.True(Play.Until(() => window.state == GiftingWindowState.State.Sending, 600));
		Assert.Empty(Singleton<BingoPop>.Instance.userController.gifting.receivedGifts);
		Assert.Equal(cherries + 1, Singleton<BingoPop>.Instance.userController.Inventory.Tokens);
		Facebook.Unity.FB.LogOut();
		Authenticator.facebookId = null;
	}

	// A friend (logged in under their social id) sends a gift to the given id through the server.
	static void SendAs(string facebookId, string to)
	{
		using (HttpClient http = new HttpClient())
		{
			string server = "http://127.0.0.1:" + Play.Port;
			string login = Post(http, server + "/users/login_with_credential", new JsonObject { ["facebook_id"] = facebookId });
			string id = JsonNode.Parse(login)["id"].ToString();
			Post(http, server + "/users/" + id + "/gifts/sent", new JsonObject { ["recipients"] = new JsonArray(to) });
		}
	}

	static string Post(HttpClient http, string url, JsonObject body)
	{
		HttpResponseMessage answer = http.PostAsync(url, new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json")).Result;
		return answer.Content.ReadAsStringAsync().Result;
	}
}
