// Side features, each from the lobby through taps and the server stand-in.
using System.Linq;
using UnityEngine;
using Xunit;

public class SideFeatureTests
{
	static InventoryController Inventory
	{
		get { return Singleton<BingoPop>.Instance.userController.Inventory; }
	}

	// The converter opens at the server's starting share of the cherries, the buttons move the amount within
	// the cherries, and converting spends them for coins at the server's ratio, credited through the reward wallet, which counts them in.
	[Fact]
	public void CherryConverterConvertsTheChosenCherriesAtTheServersRatio()
	{
		Play.ToLobby();
		int cherries = Inventory.Tokens;
		int coins = Inventory.QuantityOfItem("cash");
		Play.Tap("BDOpenCherryConverter");
		CherryConverterView converter = Play.Find<CherryConverterView>();
		Assert.NotNull(converter);
		Assert.Equal(Mathf.CeilToInt(cherries * 0.5f), (int)converter.slider.value);
		Play.Tap("BDIncrementCherryConverterValue");
		Play.Tap("BDIncrementCherryConverterValue");
		Play.Tap("BDDecrementCherryConverterValue");
		int chosen = Mathf.CeilToInt(cherries * 0.5f) + 1;
		Assert.Equal(chosen, (int)converter.slider.value);
		converter.slider.value = cherries;
		Play.Tap("BDIncrementCherryConverterValue");
		Assert.Equal(cherries, (int)converter.slider.value);
		converter.slider.value = chosen;
		EngineHost.Tap("BDConvertCherriesToCoins");
		Assert.Equal(cherries - chosen, Inventory.Tokens);
		Assert.Equal(coins + chosen * 100, Inventory.QuantityOfItem("cash"));
		RewardWalletView wallet = Singleton<BingoPop>.Instance.rewardWalletController.RewardWallet;
		Assert.True(Play.Until(() => wallet.CoinTextCount.GetTextComponent().text == (coins + chosen * 100).ToString(), Commands.SettleFrames), "wallet shows " + wallet.CoinTextCount.GetTextComponent().text);
	}

	// With the network gone (the status check unanswered), the converter is not opened: the internet-required message is.
	[Fact]
	public void CherryConverterOfflineShowsTheInternetRequiredMessage()
	{
		Play.ToLobby();
		BingoEnvironment settings = VelrilixEnvironment<BingoEnvironment>.Instance;
		string statusUrl = settings.networkStatusUrl;
		try
		{
			settings.networkStatusUrl = "http://127.0.0.1:1/status";
			Singleton<BingoPop>.Instance.networkStatusCentre.ResetTimer();
			Assert.True(Play.Until(() => !Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable(), 300));
			int windows = EngineHost.FindAll<GenericWindowView>().Count();
			Play.Tap("BDOpenCherryConverter");
			Assert.Null(Play.Find<CherryConverterView>());
			Assert.Equal(windows + 1, EngineHost.FindAll<GenericWindowView>().Count());
		}
		finally
		{
			settings.networkStatusUrl = statusUrl;
		}
	}

	// Closes the window through its frame's close button.
	static void Close(DialogController window)
	{
		var open = EngineHost.FindAll<BDCloseButton>().Where(b => b.gameObject.activeInHierarchy).ToList();
		Play.Tap("BDCloseButton#" + open.FindIndex(b => b.dialogView == window.view));
	}

	// A first converter visit shows the help page, whose closing opens the converter; the power-ups go for
	// coins at the common rate; with none left, nothing is converted.
	[Fact]
	public void PowerupConverterTurnsThePowerupsIntoCoinsOnce()
	{
		Play.ToLobby("powerups");
		int powerups = Inventory.GetPowerUps().Sum(p => p.Quantity());
		Assert.True(powerups > 0);
		int coins = Inventory.QuantityOfItem("cash");
		Play.Tap("BDOpenPowerupConverter");
		Close(Play.Find<PowerupConverterHelpView>());
		Assert.NotNull(Play.Find<PowerupConverterView>());
		Play.Tap("BDPowerupConverter");
		Assert.Equal(coins + powerups * PowerupConverterView.CommonPowerupConversionRate, Inventory.QuantityOfItem("cash"));
		Assert.Equal(0, Inventory.GetPowerUps().Sum(p => p.Quantity()));
		Play.Tap("BDOpenPowerupConverter");
		PowerupConverterView converter = EngineHost.FindAll<PowerupConverterView>().Last(v => v.gameObject.activeInHierarchy);
		Assert.False(converter.convertButton.interactable);
		Play.Tap("BDPowerupConverter");
		Assert.Equal(coins + powerups * PowerupConverterView.CommonPowerupConversionRate, Inventory.QuantityOfItem("cash"));
	}

	// Clicks the button-call that the window's prefab holds on that object.
	static void Click(GameObject button)
	{
		var open = EngineHost.FindAll<ClickCall>().Where(c => c.gameObject.activeInHierarchy).ToList();
		Play.Tap("ClickCall#" + open.FindIndex(c => c.gameObject == button));
	}

	// The scratch card opens on a bought card, its prize screen hidden; each cell scratched with the pointer is revealed,
	// and the prize screen then shows what the daubed cells make (stage1's bingo patterns in the default data, the cherry
	// tile), which collecting pays once into the inventory and the server, spending a scratcher, and closes the screen for
	// the next card (two cards in one session); buying five more (pressed and confirmed twice, as the card asks) spends the
	// server's price in cherries.
	[Fact]
	public void ScratchCardPaysItsPrizeAndBuysMoreWithCherries()
	{
		Play.ToLobby();
		Play.Tap("BDScratcherButton");
		ScratchCard card = Play.Find<ScratchCard>();
		Assert.NotEmpty(BingoValidator.GetBingoDataForStageKey("stage1"));
		for (int round = 0; round < 2; round++)
		{
			int scratchers = Inventory.QuantityOfItem("bingo_scratcher") + Inventory.QuantityOfItem("bingo_scratcher_free");
			Assert.True(card.bIsCardPurchased);
			Assert.False(card.prizeScreen.gameObject.activeSelf);
			Scratchable[] cells = card.GetComponentsInChildren<Scratchable>();
			Assert.Equal(35, cells.Length);
			for (int i = 0; i < cells.Length; i++)
			{
				Commands.Run("swipe Scratchable#" + i);
				Assert.True(cells[i].IsRevealed());
			}
			BingoCard bingo = card.bingoCard;
			int bingos = BingoValidator.GetBingoDataForStageKey("stage1").Count(b => b.cellList.All(c => bingo.IsCellDaubed(c.Key, c.Value)));
			int won = new[] { 0, 5, 15, 25, 50 }[System.Math.Min(bingos, 4)] + bingo.cardData.GetRewardTileCells(true).Where(c => c.rewardTileName == "tokens").Sum(c => c.rewardTileQuantity);
			Assert.True(card.prizeScreen.gameObject.activeSelf);
			Assert.Equal(won == 0 ? "Better luck next time!" : won + (won > 1 ? " CHERRIES!" : " CHERRY!"), card.prizeScreen.RewardText.GetTextComponent().text);
			int before = Inventory.Tokens;
			Click(card.prizeScreen.GetComponentsInChildren<ClickCall>()[0].gameObject);
			Assert.Equal(before + won, Inventory.Tokens);
			Assert.True(Play.Until(() => ServerAndDialogs.ServerQuantity(Singleton<BingoPop>.Instance.userController.id, "tokens") == before + won, 600));
			Assert.Equal(scratchers - 1, Inventory.QuantityOfItem("bingo_scratcher") + Inventory.QuantityOfItem("bingo_scratcher_free"));
			Assert.True(Play.Until(() => !card.prizeScreen.gameObject.activeSelf, 600), "prize screen stays up");
		}
		int bought = Inventory.QuantityOfItem("bingo_scratcher");
		int cherries = Inventory.Tokens;
		for (int i = 0; i < 2; i++)
		{
			Click(card.BuyMoreButton.gameObject);
			TapLast<BDAction>();
		}
		Assert.Equal(cherries - 5, Inventory.Tokens);
		Assert.Equal(bought + 5, Inventory.QuantityOfItem("bingo_scratcher"));
	}

	// A player short of cherries is sent to the cherry store when buying scratchers, and claims the free
	// scratchers the server offers.
	[Fact]
	public void ScratchersWithTooFewCherriesOpenTheStoreAndFreeOnesAreClaimed()
	{
		Play.ToLobby("few-cherries");
		Play.Tap("BDScratcherButton");
		ScratchCard card = Play.Find<ScratchCard>();
		for (int i = 0; i < 2; i++)
		{
			Click(card.BuyMoreButton.gameObject);
			TapLast<BDAction>();
		}
		Assert.Equal(3, Inventory.Tokens);
		Assert.NotNull(Play.Find<CurrencyStoreView>());
		Assert.Equal(0, Inventory.QuantityOfItem("bingo_scratcher_free"));
		Click(card.GetComponentInChildren<FreeScratchersView>().collectFreeScratchersButton.gameObject);
		Assert.Equal(3, Inventory.QuantityOfItem("bingo_scratcher_free"));
	}

	// Cooking a recipe whose reagents the player holds spends them and gives its rewards; without them, refused.
	[Fact]
	public void CookingSpendsTheReagentsForTheRewardsOrIsRefused()
	{
		Play.ToLobby("pantry");
		int cherries = Inventory.Tokens;
		int coins = Inventory.QuantityOfItem("cash");
		Assert.Equal(3, Inventory.QuantityOfItem("collectible_fruit_apple"));
		Play.Tap("BDCookWithVisualization", "recipeName=fruit_salad");
		Assert.Equal(0, Inventory.QuantityOfItem("collectible_fruit_apple"));
		Assert.Equal(0, Inventory.QuantityOfItem("collectible_fruit_pear"));
		Assert.Equal(cherries + 10, Inventory.Tokens);
		Assert.Equal(coins + 1000, Inventory.QuantityOfItem("cash"));
		Play.Tap("BDCookWithVisualization", "recipeName=fruit_salad");
		Assert.Equal(cherries + 10, Inventory.Tokens);
		Assert.Equal(coins + 1000, Inventory.QuantityOfItem("cash"));
	}

	// The collection window of the lobby's event deposits the collectibles into the mountain as points, and
	// redeems the tiers the points reach for their rewards, once.
	[Fact]
	public void CollectionDepositsCollectiblesAndRedeemsTheReachedTier()
	{
		Play.ToLobby("collector");
		int coins = Inventory.QuantityOfItem("cash");
		Assert.Equal(3, Inventory.QuantityOfItem("collectible_fruit_pear"));
		Play.Tap("CollectionHudView", "identifier=fruit");
		Assert.NotNull(Play.Find<CollectionWindowView>());
		Play.Tap("BDAddCollectiblesToMountain");
		Assert.Equal(0, Inventory.QuantityOfItem("collectible_fruit_apple"));
		Assert.Equal(0, Inventory.QuantityOfItem("collectible_fruit_cherry"));
		Assert.Equal(10, Inventory.QuantityOfItem("fruit_points"));
		Play.Tap("BDRedeemCollectibleRewards");
		Assert.Equal(coins + 2000, Inventory.QuantityOfItem("cash"));
		Assert.Equal(1, Inventory.QuantityOfItem("fruit_mountain1_tier_1"));
		Play.Tap("BDRedeemCollectibleRewards");
		Assert.Equal(coins + 2000, Inventory.QuantityOfItem("cash"));
	}

	// The lobby's event HUD holds a button for each active button event from the server (collection,
	// booster, offer), and none for the events that have no button (calendar, cumulative bonus).
	[Fact]
	public void LobbyEventHudShowsTheServersButtonEvents()
	{
		Play.ToLobby();
		EventHudController hud = Singleton<BingoPop>.Instance.lobbyController.lobbySceneController.eventHudController;
		Assert.True(Play.Until(() => hud.hudViews.Exists(h => h.identifier == "fruit_harvest"), 300));
		Assert.Contains(hud.hudViews, h => h.identifier == "beach_booster");
		Assert.Contains(hud.hudViews, h => h.identifier == "weekend_offer");
		Assert.DoesNotContain(hud.hudViews, h => h.identifier == "winter_calendar" || h.identifier == "login_streak");
	}


	// Taps the latest opened of the active objects carrying T (the front window's).
	static void TapLast<T>() where T : Component
	{
		Play.Tap(typeof(T).Name + "#" + (EngineHost.FindAll<T>().Count(c => c.gameObject.activeInHierarchy) - 1));
	}
}
