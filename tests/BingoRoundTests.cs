// The round code that no flow of this version reaches, joined and run where the engine would start it.
using System.Linq;
using UnityEngine;
using Xunit;

public class BingoRoundTests
{
	// A stage whose mode's rule set is not high stakes opens the standard flow's card select; four cards cost more
	// cherries than the player has (the not-enough dialog leads to the cherry store), one card sets the round's cards and goes on.
	[Fact]
	public void StandardCardSelectSetsTheCardsOrSendsToTheStore()
	{
		Play.ToLobby("standard-mode");
		Play.Tap("StageView");
		Steps.SelectCards(4);
		Assert.Null(Steps.Shown<PowerCardsView>());
		Steps.TapWhere<BDShowStore>(b => b.storeType == BPStore.StoreType.Tokens);
		CurrencyStoreView store = Steps.Shown<CurrencyStoreView>();
		Assert.NotNull(store);
		Assert.Equal("tokens", store.currencyStoreListView.productType);

		Steps.SelectCards(1);
		Assert.NotNull(Steps.Shown<PowerCardsView>());
		Assert.Equal(1, Singleton<BingoPop>.Instance.gameController.data.numPlayerCards);
		Assert.Equal("Standard", Singleton<BingoPop>.Instance.gameFlowController.getCurrentFlow());
	}

	// At the standard flow's power-up step, the power-up slot's spin button spins its three reels for the stage's coin
	// price (a second spin with too few coins warns instead); its play button takes the power-ups the reels picked into the
	// round and moves the flow on.
	[Fact]
	public void PowerupSlotSpinsForCoinsAndPlaysThePicksInTheRound()
	{
		Play.ToLobby("standard-mode");
		Play.Tap("StageView");
		Steps.SelectCards(1);
		Assert.Equal(2, Singleton<BingoPop>.Instance.gameFlowController.currentStepIndex);
		UserController user = Singleton<BingoPop>.Instance.userController;
		int coins = user.Inventory.Coins;

		PowerupsSlotView slot = (PowerupsSlotView)PowerupsSlotView.InstantiateWindowView();
		slot.Show();
		EngineHost.Frames(30);
		Steps.TapWhere<BDPowerupSlot>(b => b.powerupSlotView == slot);
		Assert.Equal(coins - 3000, user.Inventory.Coins);
		string[] picked = slot.powerupSlotReels.Select(r => r.selectedPowerUp.InventoryKey()).ToArray();
		Assert.Equal(3, picked.Length);
		Assert.Equal("[" + string.Join(",", slot.powerupSlotReels.Select(r => r.selectedPowerUp.Id())) + "]", PlayerPrefs.GetString("stage1_powerup_slot"));
		int storeButtons = Steps.StoreButtons(BPStore.StoreType.Cash);
		Steps.TapWhere<BDPowerupSlot>(b => b.powerupSlotView == slot);
		Assert.Equal(coins - 3000, user.Inventory.Coins);
		Assert.Equal(storeButtons + 1, Steps.StoreButtons(BPStore.StoreType.Cash));

		Steps.TapWhere<BDPlayButtonPowerupSlot>(b => b.powerupsSlotView == slot);
		Assert.Equal(picked, Singleton<BingoPop>.Instance.gameController.data.powerupsForGame.ToArray());
		Assert.Equal(3, Singleton<BingoPop>.Instance.gameFlowController.currentStepIndex);
	}

	// Outside the new-postcards A/B group, the stage opens the older card select; its two-card button sets the round's
	// cards and moves on to the power cards.
	[Fact]
	public void OldCardSelectButtonSetsTheCards()
	{
		Play.ToLobby("old-card-select");
		Play.Tap("StageView");
		Old_CardSelectView select = Steps.Shown<Old_CardSelectView>();
		Assert.NotNull(select);
		Steps.TapWhere<ClickCall>(c => c.target == select && c.argument == 2);
		Assert.Equal(2, Singleton<BingoPop>.Instance.gameController.data.numPlayerCards);
		Assert.NotNull(Steps.Shown<PowerCardsView>());
	}

	// The bingo round from the arrival of its scene's root (the older GameScene root, GameSceneController): two cards
	// by the stage's rules, balls called at the mode's interval, a daub on a number not called is refused, a bingo claim
	// without a line is a bad bingo, one on a daubed line of called numbers is a good bingo.
	[Fact]
	public void BingoRoundDealsCallsDaubsAndJudgesBingos()
	{
		Steps.ToBingoCardSelect("standard-mode", 2);
		CardView[] cards = Steps.PlayIntoBingoRound();
		GameData data = Singleton<BingoPop>.Instance.gameController.data;
		Assert.Equal(GameData.State.InProgress, data.state);
		Assert.Equal(2, cards.Length);
		for (int column = 0; column < 5; column++)
		{
			int number = data.GetCardData(1).GetCellData(0, column).number;
			Assert.InRange(number, column * 15 + 1, column * 15 + 15);
		}

		// The test data's classic mode calls a ball each half second: about four in two seconds.
		int called = data.currentBall;
		EngineHost.Frames(60);
		Assert.InRange(data.currentBall - called, 3, 5);

		// A daub on a number not called is refused; on a called one it marks the cell.
		CardData first = data.GetCardData(0);
		CardCellData blank = Enumerable.Range(0, 25).Select(i => first.GetCellData(i / 5, i % 5)).First(c => c.state == CardCellData.State.Blank && !data.NumberCalled(c.number));
		Steps.Daub(0, blank);
		Assert.Equal(CardCellData.State.Blank, blank.state);

		// No line: a bad bingo.
		Steps.TapWhere<BDBingo>(b => b.bingoCard == cards[0].gameObject);
		Assert.Equal(1, data.log.daubLog.BadBingos);
		Assert.Equal(CardData.State.Active, first.state);

		// Calls until a line of one card is all called, then daubs it and claims.
		int lineCard = Steps.ClaimLine(data, cards);
		Assert.Equal(CardData.State.GoodBingo, data.GetCardData(lineCard).state);
	}

	// The pirates card select, opened for the stage in place of the standard one: four cards cost more cherries than the
	// player has, one card sets the round's cards and moves the flow on; its close button leaves the flow.
	[Fact]
	public void PiratesCardSelectSetsTheCardsAndItsBackButtonLeaves()
	{
		Play.ToLobby("standard-mode");
		Play.Tap("StageView");
		PiratesCardSelectView pirates = PiratesCardSelectView.InstantiateWindowView();
		pirates.Show();
		EngineHost.Frames(30);
		int storeButtons = Steps.StoreButtons(BPStore.StoreType.Tokens);
		Steps.TapWhere<PiratesCardSelect>(b => b.piratesCardSelectView == pirates && b.numberOfCards == 4);
		Assert.Equal(storeButtons + 1, Steps.StoreButtons(BPStore.StoreType.Tokens));
		Assert.Null(Steps.Shown<PowerCardsView>());
		Steps.TapWhere<PiratesCardSelect>(b => b.piratesCardSelectView == pirates && b.numberOfCards == 1);
		Assert.Equal(1, Singleton<BingoPop>.Instance.gameController.data.numPlayerCards);
		Assert.NotNull(Steps.Shown<PowerCardsView>());

		pirates = PiratesCardSelectView.InstantiateWindowView();
		pirates.Show();
		EngineHost.Frames(30);
		Steps.TapWhere<PiratesCardSelectBackButton>(b => b.isCardSelectState);
		Assert.False(Singleton<BingoPop>.Instance.gameFlowController.CurrentGameFlowExists());
		Assert.True(pirates == null, "the pirates card select stays open");
	}

	// Online, a good bingo is posted to the game on the server and ranked against the bots (the test data's game has
	// two bingos, a bot's at two seconds and one late, so the player's is second and the last): the card gets the stage's
	// second-place prize and the round is over. Its finish button offers three extra calls for coins; bought, three more
	// balls are called and the extra calls' finish button ends the round, paying the card's bingo and rank prizes, and
	// the flow goes on to the lobby's game summary.
	[Fact]
	public void GoodBingoIsPostedRankedAndPaidAfterExtraCallsBoughtForCoins()
	{
		Steps.ToBingoCardSelect("bingo-round", 2);
		CardView[] cards = Steps.PlayIntoBingoRound();
		GameData data = Singleton<BingoPop>.Instance.gameController.data;
		UserController user = Singleton<BingoPop>.Instance.userController;
		int coins = user.Inventory.Coins;
		Assert.Equal(GameData.Type.Online, data.gameType);

		CardData card = data.GetCardData(Steps.ClaimLine(data, cards));
		Assert.Contains("\"winners\":[{\"user_id\":\"" + user.id + "\"}]", Round.Get("/games/" + data.gameId + "/seats/" + user.id));
		Assert.Equal(2, card.rank);
		// The second-place group's 600 coins and the stage's cost of 1.
		Assert.Equal(601, card.gameRewards.Single(r => r.label == "2nd Place!").bundle.Single(e => e.item == "cash").quantity);
		Assert.Equal(GameData.State.RoundOver, data.state);

		Steps.TapWhere<BDFinishRoundOver>();
		ExtraCallsView extraCalls = Steps.Shown<ExtraCallsView>();
		Assert.NotNull(extraCalls);
		int ball = data.currentBall;
		Steps.TapWhere<BDExtraCallsOption>(b => b.view == extraCalls && b.optIn);
		Assert.Equal(GameData.State.ExtraCalls, data.state);
		Assert.Equal(coins - 50, user.Inventory.Coins);
		Assert.Equal(ball + 3, data.currentBall);

		Steps.TapWhere<BDFinishExtraCalls>();
		Assert.Contains(card.gameRewards, r => r.context == RewardConstants.Context.Bingo && r.bundle.Exists(e => e.item == "cash" && e.quantity == 200));
		Assert.Equal(coins - 50 + Steps.CoinsWon(data), user.Inventory.Coins);
		Assert.True(Play.Until(() => Steps.Shown<GameSummaryViewDefault>() != null), "no game summary");
		Assert.True(Play.View is LobbySceneController);
	}

	// When the round is over and its countdown runs out, extra calls that cost more coins than the player has open
	// the coin store instead; declining them ends the round, paying the prizes without the extra calls' price.
	[Fact]
	public void ExtraCallsWithTooFewCoinsOpenTheStoreAndDecliningEndsTheRound()
	{
		Steps.ToBingoCardSelect("bingo-round", 2);
		GameController.CurrentStage().extraCallsCost = 10000;
		CardView[] cards = Steps.PlayIntoBingoRound();
		GameData data = Singleton<BingoPop>.Instance.gameController.data;
		UserController user = Singleton<BingoPop>.Instance.userController;
		int coins = user.Inventory.Coins;
		Steps.ClaimLine(data, cards);
		Assert.Equal(GameData.State.RoundOver, data.state);

		Assert.True(Play.Until(() => Steps.Shown<ExtraCallsView>() != null, 900), "no extra calls offer");
		ExtraCallsView extraCalls = Steps.Shown<ExtraCallsView>();
		Steps.TapWhere<BDExtraCallsOption>(b => b.view == extraCalls && b.optIn);
		Assert.Equal("cash", Steps.Shown<CurrencyStoreView>().currencyStoreListView.productType);
		Assert.Equal(GameData.State.RoundOver, data.state);
		Assert.Equal(coins, user.Inventory.Coins);

		Steps.TapWhere<BDExtraCallsOption>(b => b.view == extraCalls && !b.optIn);
		Assert.Equal(coins + Steps.CoinsWon(data), user.Inventory.Coins);
		Assert.True(Play.Until(() => Steps.Shown<GameSummaryViewDefault>() != null), "no game summary");
	}

	// With a power-up bought for the round (at its price), the power-up meter (on its button in the scene) fills a tenth with each
	// call (the stage's interval of ten) and, full, fires the power-up by itself: the extra daub marks a cell of the card
	// and the round's power-up count goes down.
	[Fact]
	public void PowerUpMeterFillsWithTheCallsAndFiresThePowerUp()
	{
		Steps.ToBingoCardSelect("bingo-round", 1);
		HighStakesBuyPowerupsView buy = (HighStakesBuyPowerupsView)HighStakesBuyPowerupsView.InstantiateWindowView();
		buy.Show();
		EngineHost.Frames(30);
		Play.Tap("HighStakesPowerupListViewItem");
		Steps.TapWhere<BDBuyPowerupsHighStakes>(b => b.highStakesBuyPowerupsView == buy);
		Assert.Equal(buy.CalculatePowerupCost("extra_daub"), Singleton<BingoPop>.Instance.gameController.data.totalPowerupCost);
		Steps.InBingoRound();
		GameSceneController scene = (GameSceneController)Play.View;
		GameData data = Singleton<BingoPop>.Instance.gameController.data;
		System.Func<int> freeDaubs = () => data.GetCardData(0).AllCells().Count(c => c.state == CardCellData.State.FreeDaub);
		Assert.Equal("1", scene.powerUpCounter.GetComponent<BPText>().GetTextComponent().text);
		Assert.Equal(1, freeDaubs());

		Assert.True(Play.Until(() => data.powerUpMeterLevel > 0.45f, 300), "the meter does not fill");
		Assert.Equal(0.5f, data.powerUpMeterLevel, 3);
		Assert.Equal(0, data.powerUpMeterUses);
		Assert.True(Play.Until(() => data.powerUpMeterUses == 1, 300), "the meter does not fire");
		Assert.Equal(0f, data.powerUpMeterLevel);
		Assert.Equal(2, freeDaubs());
		Assert.Equal("0", scene.powerUpCounter.GetComponent<BPText>().GetTextComponent().text);
	}
}
