// B: the lobby, its stores, offers and ads, from the start through the host's taps and the server stand-in.
using System.Linq;
using UnityEngine;
using Xunit;

public class Jobs11Tests
{
	static UserController User
	{
		get { return Singleton<BingoPop>.Instance.userController; }
	}

	static bool Showing(string text)
	{
		return EngineHost.FindAll<GenericWindowView>().Any(w => w.gameObject.activeInHierarchy && w.messageLabel.GetTextComponent().text.Contains(text));
	}

	// The player's quantity of an item on the server stand-in.
	static int ServerQuantity(string item)
	{
		using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
		{
			string json = http.GetStringAsync("http://127.0.0.1:" + Play.Port + "/users/" + User.id + "/inventory").Result;
			foreach (System.Text.Json.JsonElement e in System.Text.Json.JsonDocument.Parse(json).RootElement.GetProperty("items").EnumerateArray())
				if (e.GetProperty("ref").GetString() == item)
					return e.GetProperty("quantity").GetInt32();
		}
		return 0;
	}

	static void ToRichLobby()
	{
		Play.Start("jobs11-rich");
		EngineHost.Frames(Commands.SettleFrames);
		Play.Tap("BDSplashScreen");
		Assert.True(Play.Until(() => Play.View is LobbySceneController), "no lobby");
	}

	// Taps the first active T that matches.
	static void TapWhere<T>(System.Func<T, bool> match) where T : Component
	{
		T[] all = EngineHost.FindAll<T>().Where(c => c.gameObject.activeInHierarchy).ToArray();
		int index = System.Array.FindIndex(all, c => match(c));
		Assert.True(index >= 0, "no " + typeof(T).Name + " to tap");
		Play.Tap(typeof(T).Name + "#" + index);
	}

	static void TapCardBack(string name)
	{
		TapWhere<BDDauberListViewItem>(b => b.item.Dauber != null && b.item.Dauber.inventoryName == name);
	}

	[Fact]
	public void AStageOpensItsCardSelectAndALockedOneShowsItsLevel()
	{
		// A static that outlives a run: a real start has a fresh one.
		StageView.lastStageClickTime = 0;
		Play.ToLobby();
		StageView locked = EngineHost.FindAll<StageView>().First(s => s.stage.unlockType == "level" && !s.stage.IsStageUnlocked());
		TapWhere<StageView>(s => s == locked);
		Assert.True(Play.View is LobbySceneController);
		Assert.Equal(locked.stage.unlockLevel.ToString(), locked.unlockLevel.GetTextComponent().text);
		Play.Tap("StageView");
		Assert.True(Play.Until(() => Play.View is HighStakesSceneController && Play.Find<HighStakesCardSelectView>() != null), "no card select; view " + Play.View);
		StageView.lastStageClickTime = 0;
	}

	[Fact]
	public void TheLobbySwitchIsLockedUntilItsStageUnlocks()
	{
		Play.ToLobby();
		int dialogs = EngineHost.FindAll<GenericWindowView>().Count();
		Play.Tap("ToggleHudView");
		Assert.Equal("default", Play.Find<LobbySceneController>().StageController.currentLobbyKey);
		Assert.Equal(dialogs + 1, EngineHost.FindAll<GenericWindowView>().Count());

		ToRichLobby();
		Play.Tap("ToggleHudView");
		Assert.Equal(BingoPop.LOBBY_HIGH_ROLLER, Play.Find<LobbySceneController>().StageController.currentLobbyKey);
		// The switch holds stage taps back for two seconds in a static that outlives this run.
		StageView.lastStageClickTime = 0;
	}

	[Fact]
	public void TheCurrencyStoresListTheServersProductsAtTheLevelsScale()
	{
		Play.ToLobby();
		Play.Tap("BDShowStore", "storeType=Tokens");
		CurrencyStoreView store = Play.Find<CurrencyStoreView>();
		Assert.Equal(1f, store.scaleData.GetMultiplier("tokens"));
		CurrencyStoreListViewItem[] items = store.currencyStoreListView.items.Cast<CurrencyStoreListViewItem>().ToArray();
		Assert.Equal(new[] { "50", "175" }, items.Select(i => i.quantity.GetTextComponent().text).ToArray());

		Play.Tap("BDShowStore", "storeType=Cash");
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
		EngineHost.Tap("BDPurchaseProduct");
		Assert.True(Play.Until(() => Showing("Failed"), 60), "no failed-transaction dialog");
		EngineHost.Frames(Commands.SettleFrames);
		Assert.Equal(cherries, User.Inventory.QuantityOfItem("tokens"));

		TalleTec.UnityIAP_PaymentProvider.TestPaid = true;
		try
		{
			Play.Tap("BDPurchaseProduct");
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
		int credited = cherries + NDGameSettings.GetCherryVideoAdViewReward();
		Assert.True(Play.Until(() => User.Inventory.QuantityOfItem("tokens") == credited, 600), "not credited");
		Assert.True(Play.Until(() => ServerQuantity("tokens") == credited, 1800), "not sent to the server");
	}

	[Fact]
	public void TheProfileTooltipShowsTheNameAndXp()
	{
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
		TapWhere<BDCloseButton>(b => b.dialogView == alert.view);
		Assert.True(alert.alert.Seen);
		Assert.Equal(510, User.Inventory.QuantityOfItem("tokens"));
	}
}
