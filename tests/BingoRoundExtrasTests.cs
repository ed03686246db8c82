// The round code that no flow of this version reaches, joined and run where the engine would start it.
using System.Linq;
using UnityEngine;
using Xunit;

public class BingoRoundExtrasTests
{
	// In the bingo round, with two slot tokens, the slot machine's lever spins for the server's prize (250 coins) a
	// token each; its exit button is refused while a token is left; with no tokens left the machine closes, the round's
	// prizes are paid and the flow goes back to the lobby.
	[Fact]
	public void SlotMachineLeverSpinsPaysTheServersPrizesAndLeaves()
	{
		Steps.ToBingoCardSelect("slot-tokens", 2);
		Steps.PlayIntoBingoRound();
		UserController user = Singleton<BingoPop>.Instance.userController;
		int coins = user.Inventory.Coins;
		SlotMachineController machine = SlotMachineController.InstantiateWindowView();
		machine.Show();
		EngineHost.Frames(30);

		EngineHost.Tap("SlotMachineLever");
		Assert.Equal(1, user.Inventory.QuantityOfItem("slot_tokens"));
		Assert.True(machine.spinningSlots);
		EngineHost.Frames(10);
		Steps.TapWhere<BDSlotMachineExit>(b => b.slotMachine == machine);
		Assert.True(machine != null && machine.gameObject.activeInHierarchy, "the slot machine left with a token left");
		Assert.True(Play.Until(() => !machine.spinningSlots, 300));

		Play.Tap("SlotMachineLever");
		Assert.Equal(0, user.Inventory.QuantityOfItem("slot_tokens"));
		Assert.True(Play.Until(() => Play.View is LobbySceneController), "no lobby; view " + Play.View);
		Assert.Equal(coins + 500, user.Inventory.Coins);
	}

	// The gone-fishing card select, opened for a stage of the fishing mode (whose flow this version does not build):
	// two cards set the round's cards; on the bait screen the better bait (10 cherries) costs more than the player has
	// (the not-enough dialog), the free standard bait sets the bait and the round's cost.
	[Fact]
	public void FishingCardSelectAndBaitSetCardsBaitAndCost()
	{
		Play.ToLobby("standard-mode");
		StageData stage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey("stage1");
		// The client keeps only high-stakes stages; the stage gets the fishing mode and its stage data.
		stage.modeKey = "hidden_object_fish";
		stage.goneFishinStageData = new GoneFishinStageData();
		Play.Tap("StageView");
		GoneFishingCardSelectView select = GoneFishingCardSelectView.InstantiateWindowView();
		select.Show();
		EngineHost.Frames(30);
		GameDataGoneFishing data = (GameDataGoneFishing)Singleton<BingoPop>.Instance.gameController.data;
		Steps.TapWhere<BDFishingCardSelect>(b => b.FishCardSelectView == select && b.numberOfCards == 2);
		Assert.Equal(2, data.numPlayerCards);
		Assert.True(select == null || !select.gameObject.activeInHierarchy, "the card select stays open");

		BaitView bait = BaitView.InstantiateWindowView();
		bait.Show();
		EngineHost.Frames(30);
		int storeButtons = EngineHost.FindAll<BDShowStore>().Count(b => b.gameObject.activeInHierarchy && b.storeType == BPStore.StoreType.Tokens);
		Steps.TapWhere<GoneFishingBaitButton>(b => b.BaitPanel == bait.BaitTwo);
		Assert.Equal(stage.CostForGame(2) + 10, data.TotalCherryCost(stage));
		Assert.Equal(storeButtons + 1, EngineHost.FindAll<BDShowStore>().Count(b => b.gameObject.activeInHierarchy && b.storeType == BPStore.StoreType.Tokens));
		Steps.TapWhere<GoneFishingBaitButton>(b => b.BaitPanel == bait.BaitOne);
		Assert.Equal(GameDataGoneFishing.BaitType.standard, data.baitType);
		Assert.Equal(stage.CostForGame(2), data.TotalCherryCost(stage));
		Assert.True(bait == null || !bait.gameObject.activeInHierarchy, "the bait screen stays open");
	}

	// The gone-fishing summary, opened as the flow opens its summary after a round (this version builds no fishing flow).
	// The player held a perch of 3 stars; the round's catch, a pike of 5 stars, makes 8: the summary counts the 5 new
	// stars, and crossing the stage's first milestone (5 stars) opens the milestone window, whose redeem fetches the
	// daily bonus again and closes it.
	[Fact]
	public void FishingSummaryCountsTheNewStarsAndRedeemsTheMilestone()
	{
		Play.ToLobby("fishing");
		UserController user = Singleton<BingoPop>.Instance.userController;
		StageData stage = user.stages.GetStageByKey("stage1");
		// The client keeps only high-stakes stages; the stage gets the fishing mode and its stage data.
		stage.modeKey = "hidden_object_fish";
		stage.collectionGroupName = "fish";
		stage.goneFishinStageData = new GoneFishinStageData { standardRewardGroup = "fish_standard_bait", starsForReward = { 5, 10 } };
		Play.Tap("StageView");
		GoneFishingCardSelectView select = GoneFishingCardSelectView.InstantiateWindowView();
		select.Show();
		EngineHost.Frames(30);
		Steps.TapWhere<BDFishingCardSelect>(b => b.FishCardSelectView == select && b.numberOfCards == 1);
		GameDataGoneFishing data = (GameDataGoneFishing)Singleton<BingoPop>.Instance.gameController.data;
		Assert.Equal(3, data.previousStarCount);
		// The round (its card as the round's scene deals it) and its catch, as its end awards a found fish (the weight
		// rating, the largest kept).
		data.NewGame("stage1", GameData.Type.Offline);
		user.Inventory.Transaction("fish_pike", 950, "HiddenObject", "stage1");

		GameSummaryViewGoneFishing summary = GameSummaryViewGoneFishing.InstantiateWindowView();
		summary.Show();
		EngineHost.Frames(30);
		Assert.Equal("5", ((GameSummaryTotalEarnedBarGoneFishing)summary.totalEarnedBar).totalStars.GetTextComponent().text);
		Assert.True(Play.Until(() => Steps.Shown<GoneFishingMilestoneRedeemView>() != null, 900), "no milestone window");
		user.dailyBonusData.baseDailyBonus = 0;
		Play.Tap("BDRedeemFishingStars");
		Assert.True(Play.Until(() => user.dailyBonusData.baseDailyBonus == 10), "the daily bonus is not fetched again");
		Assert.Null(Steps.Shown<GoneFishingMilestoneRedeemView>());
	}

	// The pirates map of the stage (five pieces won, a first tier of four): its button merges the pieces on the map, one stays
	// unmerged; the full tier opens the chest, whose redeem counts the map complete and leads to the next tier.
	[Fact]
	public void PiratesMapMergesPiecesAndAFullTierOpensTheChest()
	{
		Play.ToLobby("pirates");
		Play.Tap("StageView");
		InventoryController inventory = Singleton<BingoPop>.Instance.userController.Inventory;
		PiratesMapView map = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/LobbyView/Pirates/PiratesMapView"))).GetComponent<PiratesMapView>();
		EngineHost.Frames(30);
		Steps.TapWhere<ClickCall>(c => c.target == map);
		Assert.Equal(1, inventory.QuantityOfItem("stage1_map_unmerged"));
		Assert.Equal(4, inventory.QuantityOfItem("stage1_map_merged"));
		Assert.False(map.piratesBackButton.interactable);
		Assert.True(Play.Until(() => Steps.Shown<TreasureChestRedeemWindow>() != null, 600), "no treasure chest");
		int held = inventory.QuantityOfItem("cash") + inventory.QuantityOfItem("tokens");
		Steps.TapWhere<BDTreasureChestRedeem>(b => b.gameObject.activeInHierarchy);
		Assert.Equal(1, inventory.QuantityOfItem("stage1_map_complete"));
		Assert.True(inventory.QuantityOfItem("cash") + inventory.QuantityOfItem("tokens") > held, "the chest's reward is not granted");
		Assert.Equal(6, Singleton<BingoPop>.Instance.userController.stages.GetStageByKey("stage1").GetCurrentMapProgress());
		Assert.True(Play.Until(() => map.piratesBackButton.interactable, 600), "the map's back button stays disabled");
	}
}
