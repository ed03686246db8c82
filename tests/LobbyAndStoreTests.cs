// The lobby, its stores, offers and ads, from the start through the host's taps and the server stand-in.
using System.Linq;
using UnityEngine;
using Xunit;
using static Steps;

public class LobbyAndStoreTests
{
	/// <summary>
	/// Looked up on every access and never cached, so it gives whatever user controller the
	/// singleton holds at the moment of the call, after any Play.ToLobby or ToRichLobby.
	/// </summary>
	static UserController User
	{
		get { return Singleton<BingoPop>.Instance.userController; }
	}

	/// <summary>
	/// True when any active window view's message contains the fragment. Inactive windows are
	/// skipped, so a dialog that has closed does not count. The match is by substring, so "Failed"
	/// matches any message that contains it.
	/// </summary>
	static bool Showing(string text)
	{
		return EngineHost.FindAll<GenericWindowView>().Any(w => w.gameObject.activeInHierarchy && w.messageLabel.GetTextComponent().text.Contains(text));
	}

	// The player's quantity of an item on the server stand-in.
	static int ServerQuantity(string item)
	{
		// A new client is made for each call, and .Result blocks the test's thread until the local
		// server replies.
		using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
		{
			string json = http.GetStringAsync("http://127.0.0.1:" + Play.Port + "/users/" + User.id + "/inventory").Result;
			// Walks the inventory's "items" array and returns the quantity of the first entry
			// whose "ref" equals the item.
			foreach (System.Text.Json.JsonElement e in System.Text.Json.JsonDocument.Parse(json).RootElement.GetProperty("items").EnumerateArray())
				if (e.GetProperty("ref").GetString() == item)
					return e.GetProperty("quantity").GetInt32();
		}
		// An item the server does not list reads as zero, the same as a held quantity of zero, so
		// a poll through Play.Until simply waits until the expected count appears.
		return 0;
	}

	/// <summary>
	/// The default data set is the richer player; callers pass another name when the test also
	/// needs that data's offers, events or scales.
	/// </summary>
	static void ToRichLobby(string data = "rich-player")
	{
		Play.ToLobby(data);
	}

	static void TapCardBack(string name)
	{
		// Items without a dauber are skipped. The tests tap the same card back twice before they
		// check that it is bought and active.
		TapWhere<BDDauberListViewItem>(b => b.item.Dauber != null && b.item.Dauber.inventoryName == name);
	}

	[Fact]
	public void AStageOpensItsCardSelectAndALockedOneShowsItsLevel()
	{
		Play.ToLobby();
		// Takes the first stage that unlocks by level and is still locked. Tapping it must leave
		// the lobby in place, and its label must show the unlock level.
		StageView locked = EngineHost.FindAll<StageView>().First(s => s.stage.unlockType == "level" && !s.stage.IsStageUnlocked());
		TapWhere<StageView>(s => s == locked);
		Assert.True(Play.View is LobbySceneController);
		Assert.Equal(locked.stage.unlockLevel.ToString(), locked.unlockLevel.GetTextComponent().text);
		// The scene switch is awaited, and the failure message names the view that is actually
		// shown.
		Play.Tap("StageView");
		Assert.True(Play.Until(() => Play.View is HighStakesSceneController && Play.Find<HighStakesCardSelectView>() != null), "no card select; view " + Play.View);
	}

	[Fact]
	public void TheLobbySwitchIsLockedUntilItsStageUnlocks()
	{
		Play.ToLobby();
		// The dialogs are counted first so that exactly one new one, the locked-lobby notice, is
		// expected after the toggle.
		int dialogs = EngineHost.FindAll<GenericWindowView>().Count();
		Play.Tap("ToggleHudView");
		Assert.Equal("default", Play.Find<LobbySceneController>().StageController.currentLobbyKey);
		Assert.Equal(dialogs + 1, EngineHost.FindAll<GenericWindowView>().Count());
		// The star count comes from the high-roller lobby's unlock stage, so the check follows the
		// data rather than a fixed number.
		Assert.True(Showing("Earn " + User.stages.GetUnlockStageForLobbyKey(BingoPop.LOBBY_HIGH_ROLLER).unlockValue + " postcard star(s) to open"));

		ToRichLobby();
		LobbyStagesController stages = Play.Find<LobbySceneController>().StageController;
		// Play.Log captures the log during each tap. Both logs are joined and searched at the end
		// for lines starting with "Exception: ", so an exception thrown while switching fails the
		// test even if the switch looks right.
		string log = Play.Log(() => Play.Tap("ToggleHudView"));
		Assert.Equal(BingoPop.LOBBY_HIGH_ROLLER, stages.currentLobbyKey);
		// One stage view is needed per carousel stage of that lobby, and Single also requires
		// exactly one stages controller after the switch.
		Assert.Equal(User.stages.AllCarouselStages(BingoPop.LOBBY_HIGH_ROLLER).Count, ((HighRollerStagesController)EngineHost.FindAll<StagesController>().Single()).stageViews.Count);
		log += Play.Log(() => Play.Tap("ToggleHudView"));
		Assert.Equal("default", stages.currentLobbyKey);
		Assert.Equal(User.stages.AllCarouselStages("default").Count, EngineHost.FindAll<StagesController>().Single().stageViews.Count);
		Assert.DoesNotMatch("(?m)^Exception: ", log);
	}

	[Fact]
	public void TheCurrencyStoresListTheServersProductsAtTheLevelsScale()
	{
		Play.ToLobby();
		Play.Tap("BDShowStore", "storeType=Tokens");
		CurrencyStoreView store = Play.Find<CurrencyStoreView>();
		// A tokens multiplier of 1 means the quantities below are listed unscaled.
		Assert.Equal(1f, store.scaleData.GetMultiplier("tokens"));
		CurrencyStoreListViewItem[] items = store.currencyStoreListView.items.Cast<CurrencyStoreListViewItem>().ToArray();
		Assert.Equal(new[] { "50", "175" }, items.Select(i => i.quantity.GetTextComponent().text).ToArray());
		Assert.True(items[1].banner.gameObject.activeSelf);
		Assert.Equal("Best value", items[1].banner.GetComponentInChildren<BPText>().GetTextComponent().text);
		Assert.EndsWith("17% FREE!", items[1].bannerText.GetTextComponent().text);

		Play.Tap("BDShowStore", "storeType=Cash");
		// The last active cash store is taken, because the cherry store opened before may still be
		// in the scene.
		store = EngineHost.FindAll<CurrencyStoreView>().Last(v => v.gameObject.activeInHierarchy && v.currencyStoreListView != null && v.currencyStoreListView.productType == "cash");
		items = store.currencyStoreListView.items.Cast<CurrencyStoreListViewItem>().ToArray();
		Assert.Equal(new[] { "10 000", "35 000" }, items.Select(i => i.quantity.GetTextComponent().text).ToArray());
	}

	[Fact]
	public void BuyingAPackFailsUnpaidAndCreditsWhenPaid()
	{
		Play.ToLobby();
		int cherries = User.Inventory.QuantityOfItem("tokens");
		Play.Tap("BDShowStore", "storeType=Tokens");
		// With TestPaid off, the payment fails; the dialog must show within 60 frames and the
		// cherries must not change.
		EngineHost.Tap("BDPurchaseProduct");
		Assert.True(Play.Until(() => Showing("Failed"), 60), "no failed-transaction dialog");
		EngineHost.Frames(Commands.SettleFrames);
		Assert.Equal(cherries, User.Inventory.QuantityOfItem("tokens"));

		// TestPaid is a static switch, and the finally block turns it off so that later tests
		// again start with failing payments.
		TalleTec.UnityIAP_PaymentProvider.TestPaid = true;
		try
		{
			Play.Tap("BDPurchaseProduct");
			// The credit is the first product's 50 cherries, the quantity the store test lists
			// first.
			Assert.True(Play.Until(() => User.Inventory.QuantityOfItem("tokens") == cherries + 50, 600), "not credited: " + User.Inventory.QuantityOfItem("tokens"));
		}
		finally
		{
			TalleTec.UnityIAP_PaymentProvider.TestPaid = false;
		}
	}

	[Fact]
	public void AWatchedVideoCreditsCherriesAndTheServerHasThem()
	{
		Play.ToLobby();
		int cherries = User.Inventory.QuantityOfItem("tokens");
		Play.Tap("BDWatchVideoAdForCherries");
		VideoAdConfirmationWindowView window = Play.Find<VideoAdConfirmationWindowView>();
		Assert.NotNull(window);
		Play.Tap("BDCollectVideoAdReward");
		// The expected total uses the game setting's reward, so a change in that setting does not
		// break the test.
		int credited = cherries + NDGameSettings.GetCherryVideoAdViewReward();
		Assert.True(Play.Until(() => User.Inventory.QuantityOfItem("tokens") == credited, 600), "not credited");
		// The local count rises first; the server is polled for up to 1800 frames until it holds
		// the same total.
		Assert.True(Play.Until(() => ServerQuantity("tokens") == credited, 1800), "not sent to the server");
	}

	[Fact]
	public void TheProfileTooltipShowsTheNameAndXp()
	{
		// The social account is logged out and its stored id is cleared, so the tooltip shows the
		// guest name.
		Facebook.Unity.FB.LogOut();
		Authenticator.facebookId = null;
		Play.ToLobby();
		Play.Tap("BDHudProfile");
		Assert.Equal(LM.Text("BP#Guest") + "\n" + LM.Text("BP#XP") + ": 0/100", Play.Find<Tooltip>().text);
	}

	[Fact]
	public void ACardBackIsBoughtWithCherriesAndActivated()
	{
		ToRichLobby();
		Play.Tap("BDShowCardBackStore", "storeType=All");
		TapCardBack("cardback_gold");
		TapCardBack("cardback_gold");
		// With the rich player's data, the two taps leave 450 cherries, own one gold card back and
		// make it active; tapping an owned one only switches to it.
		Assert.Equal(450, User.Inventory.QuantityOfItem("tokens"));
		Assert.Equal(1, User.Inventory.QuantityOfItem("cardback_gold"));
		Assert.Equal("cardback_gold", User.Inventory.ActiveDauber);
		TapCardBack("cardback_classic");
		Assert.Equal("cardback_classic", User.Inventory.ActiveDauber);
	}

	[Fact]
	public void ACardBackCostingMoreCherriesThanHeldIsRefused()
	{
		Play.ToLobby();
		Play.Tap("BDShowCardBackStore", "storeType=All");
		TapCardBack("cardback_gold");
		TapCardBack("cardback_gold");
		// With the default player's data, the same two taps raise the not-enough dialog, and
		// neither the cherries nor the card back change.
		Assert.True(Showing("enough cherries"), "no not-enough dialog");
		Assert.Equal(30, User.Inventory.QuantityOfItem("tokens"));
		Assert.Equal(0, User.Inventory.QuantityOfItem("cardback_gold"));
	}

	[Fact]
	public void LobbyArrivalShowsTheServersOfferAndAlertWhosePromoIsGrantedOnClose()
	{
		ToRichLobby();
		LTOView offer = Play.Find<LTOView>();
		Assert.NotNull(offer);
		Assert.Equal("cherry_bonanza", offer.offer.name);
		AlertWindowController alert = Play.Find<AlertWindowController>();
		Assert.Equal("welcome_gift", alert.alert.PromoName);
		// The alert is closed through its own close button; this marks it seen and grants its
		// promo, checked through the cherry count.
		TapWhere<BDCloseButton>(b => b.dialogView == alert.view);
		Assert.True(alert.alert.Seen);
		Assert.Equal(510, User.Inventory.QuantityOfItem("tokens"));
	}

	[Fact]
	public void AVirtualCurrencyOfferFromTheServerIsBoughtWithCherries()
	{
		ToRichLobby("lobby-events");
		// HUD buttons are found by identifier; this offer's price is shown and paid in cherries.
		TapWhere<GenericHudView>(h => h.identifier == "cherry_swap");
		LimitedTimeOfferView offer = Play.Find<LimitedTimeOfferView>();
		Assert.Equal("40", offer.priceText.GetTextComponent().text);
		Play.Tap("BDBuyLimitedTimeOffer");
		Assert.Equal(460, User.Inventory.QuantityOfItem("tokens"));
		Assert.Equal(7000, User.Inventory.QuantityOfItem("cash"));
		Assert.True(Play.Until(() => ServerQuantity("cash") == 7000, 1800), "not sent to the server");
		// Polled because the view goes away after the purchase, and a destroyed Unity object
		// compares equal to null.
		Assert.True(Play.Until(() => offer == null, 600), "the offer stays");

		// A real-money offer shows its product's price and buys it: unpaid it fails, paid its rewards come.
		TapWhere<GenericHudView>(h => h.identifier == "cherry_crate");
		offer = Play.Find<LimitedTimeOfferView>();
		Assert.Equal("$4.99", offer.priceText.GetTextComponent().text);
		EngineHost.Tap("BDBuyLimitedTimeOffer");
		Assert.True(Play.Until(() => Showing("Failed"), 60), "no failed-transaction dialog");
		EngineHost.Frames(Commands.SettleFrames);
		TalleTec.UnityIAP_PaymentProvider.TestPaid = true;
		try
		{
			Play.Tap("BDBuyLimitedTimeOffer");
			// Both the credit and the closing of the offer must happen before the wait ends.
			Assert.True(Play.Until(() => User.Inventory.QuantityOfItem("tokens") == 560 && offer == null, 600), "not credited: " + User.Inventory.QuantityOfItem("tokens"));
		}
		finally
		{
			TalleTec.UnityIAP_PaymentProvider.TestPaid = false;
		}
	}

	[Fact]
	public void ALevelUpToANewPurchaseScaleShowsItAndItsButtonOpensTheCherryStore()
	{
		ToRichLobby("purchase-scale");
		Play.Tap("StageView");
		Assert.True(Play.Until(() => Play.Find<HighStakesCardSelectView>() != null), "no bet window; view " + Play.View);
		Play.Tap("BDCardSelectPlayHighStakes");
		Play.Tap("BDPlayButtonPowerupCard");
		// This data's stage starts a solitaire round; ending it at once and confirming leads to a
		// level-up.
		Assert.True(Play.Until(() => Play.View is SolitaireGameSceneController), "no round; view " + Play.View);
		EngineHost.Frames(30);
		Play.Tap("BDSolitaireEndGame");
		EngineHost.Tap("BDSolitaireEndGameConfirm");
		Assert.True(Play.Until(() => Play.Find<LevelUpAnimation>() != null), "no level-up");
		Play.Tap("ClickCall");
		Play.Tap("BDConfirmLevelUp");
		// The level reached after confirming is the one whose purchase scale the window shows.
		Assert.Equal(6, User.Level);
		PurchaseScaleWindowView window = Play.Find<PurchaseScaleWindowView>();
		Assert.Equal("+25%", window.badgeText.GetTextComponent().text);
		Assert.Equal("Unlock +50% at Level 13", window.nextTierText.GetTextComponent().text);
		// The window's button is a ClickCall that targets it and opens the cherry store.
		TapWhere<ClickCall>(c => c.target == window);
		CurrencyStoreView store = EngineHost.FindAll<CurrencyStoreView>().Single(v => v.gameObject.activeInHierarchy && v.currencyStoreListView != null && v.currencyStoreListView.productType == "tokens");
		// Closing the store closes the window, and the level-up goes on.
		TapWhere<BDCloseButton>(b => b.dialogView == store.view);
		// Both the window and the level-up animation must be destroyed, which Unity reports as
		// equal to null.
		Assert.True(Play.Until(() => window == null && Play.Find<LevelUpAnimation>() == null, 600), "the level-up stays");
	}

	[Fact]
	public void AThemeEventFromTheServerDressesTheLobby()
	{
		ToRichLobby("lobby-events");
		LobbySceneController lobby = Play.Find<LobbySceneController>();
		// The theme is applied after the lobby appears, so the background's resource path is
		// polled for up to 120 frames.
		Assert.True(Play.Until(() => lobby.backgroundSprite.resourcePath == "Sprites/Lobby/theme/autumn/lobbyStatic", 120), "background " + lobby.backgroundSprite.resourcePath);
		// Exactly one theme extra is required, and its name must start with the autumn leaves
		// prefix.
		Assert.StartsWith("autumnLeaves", Assert.Single(lobby.eventThemeExtras).name);
	}

	[Fact]
	public void RestoringPurchasesNeedsTheInternet()
	{
		Play.ToLobby();
		Play.Tap("BDRestorePurchases");
		// While the network is reachable, restoring purchases raises no offline warning.
		Assert.False(Showing("internet connection"));
		BingoEnvironment settings = VelrilixEnvironment<BingoEnvironment>.Instance;
		string status = settings.networkStatusUrl;
		settings.networkStatusUrl = "http://127.0.0.1:1/status"; // the network goes away
		try
		{
			// The timer is reset so the status centre checks the changed address; the test then
			// waits until it reports the network as unavailable.
			Singleton<BingoPop>.Instance.networkStatusCentre.ResetTimer();
			Assert.True(Play.Until(() => !Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable(), 600));
			Play.Tap("BDRestorePurchases");
			Assert.True(Showing("internet connection"), "no offline warning");
		}
		finally
		{
			// Restored in finally so that a failing assert does not leave later tests without a
			// network.
			settings.networkStatusUrl = status;
		}
	}
}
