// Issue 15 (jobs F1-F6): the round code that no flow of this version reaches, joined and run where the engine would start it.
using System.Linq;
using UnityEngine;
using Xunit;

public class Jobs15Tests
{
	// From the start to the lobby against a data set of tests/data.
	internal static class Jobs15
	{
		public static void ToLobby(string data)
		{
			// A static of the stage buttons that outlives one run of the program in the test process.
			StageView.lastStageClickTime = 0;
			Play.Start(data);
			EngineHost.Frames(Commands.SettleFrames);
			Play.Tap("BDSplashScreen");
			Assert.True(Play.Until(() => Play.View is LobbySceneController), "no lobby; view " + Play.View);
		}

		// The open window of that class (not a placeholder some reference got).
		public static T Shown<T>() where T : Component
		{
			return EngineHost.FindAll<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy && c.gameObject.name.EndsWith("(Clone)"));
		}

		// The window's button as its prefab holds it, then a tap on it.
		public static void Press<T>(Component window, System.Action<T> wire, params string[] fields) where T : Component
		{
			T button = EngineHost.FindAll<T>().FirstOrDefault(b => b.gameObject == window.gameObject);
			if (button == null)
			{
				button = window.gameObject.AddComponent<T>();
				wire(button);
			}
			int index = EngineHost.FindAll<T>().Where(c => c.GetType() == typeof(T) && c.gameObject.activeInHierarchy).ToList().IndexOf(button);
			Play.Tap(typeof(T).Name + "#" + index, fields);
		}

		// The open store buttons of that kind (a not-enough dialog adds one).
		public static int StoreButtons(BPStore.StoreType type)
		{
			return EngineHost.FindAll<BDShowStore>().Count(b => b.gameObject.activeInHierarchy && b.storeType == type);
		}

		// A tap on the first active T that matches.
		public static void TapWhere<T>(System.Func<T, bool> match) where T : Component
		{
			int index = EngineHost.FindAll<T>().Where(c => c.GetType() == typeof(T) && c.gameObject.activeInHierarchy).ToList().FindIndex(c => match(c));
			Assert.True(index >= 0, "no " + typeof(T).Name);
			Play.Tap(typeof(T).Name + "#" + index);
		}

		// The older GameScene's content the round reads: the call board's five columns.
		public static void BingoTable(Component root)
		{
			GameSceneController scene = (GameSceneController)root;
			scene.callBoard.GridColumn = new UnityEngine.UI.VerticalLayoutGroup[5];
			for (int i = 0; i < 5; i++)
			{
				GameObject column = new GameObject("Column" + i, typeof(RectTransform));
				column.transform.SetParent(scene.callBoard.transform, false);
				scene.callBoard.GridColumn[i] = column.AddComponent<UnityEngine.UI.VerticalLayoutGroup>();
			}
		}

		// The card prefab's 5x5 cells, as the card's Configure would find them.
		public static void Cells(CardView card)
		{
			for (int row = 0; row < 5; row++)
			{
				for (int column = 0; column < 5; column++)
				{
					GameObject cell = new GameObject("Cell" + row + column, typeof(RectTransform));
					cell.transform.SetParent(card.transform, false);
					cell.SetActive(false);
					cell.AddComponent<BPText>();
					CardCellView view = cell.AddComponent<CardCellView>();
					view.row = row;
					view.column = column;
					view.label = cell;
					cell.SetActive(true);
					view.Initialize(card.cardIndex, card);
				}
			}
		}

		// A click on the card's cell (the daubs of a line come one after another).
		public static void Daub(int card, CardCellData cell)
		{
			int index = EngineHost.FindAll<CardCellView>().Where(c => c.gameObject.activeInHierarchy).ToList().FindIndex(v => v.cardIndex == card && v.row == cell.row && v.column == cell.column);
			EngineHost.Tap("CardCellView", index);
		}

		// A row, column or diagonal of the card whose numbers are all called (the free centre counts), or null.
		public static int[][] CalledLine(GameData data, int card)
		{
			CardData cardData = data.GetCardData(card);
			System.Func<int, int, bool> called = (r, c) => cardData.GetCellData(r, c).state == CardCellData.State.FreeDaub || data.NumberCalled(cardData.GetCellData(r, c).number);
			for (int i = 0; i < 5; i++)
			{
				if (Enumerable.Range(0, 5).All(j => called(i, j)))
					return Enumerable.Range(0, 5).Select(j => new[] { i, j }).ToArray();
				if (Enumerable.Range(0, 5).All(j => called(j, i)))
					return Enumerable.Range(0, 5).Select(j => new[] { j, i }).ToArray();
			}
			if (Enumerable.Range(0, 5).All(j => called(j, j)))
				return Enumerable.Range(0, 5).Select(j => new[] { j, j }).ToArray();
			if (Enumerable.Range(0, 5).All(j => called(j, 4 - j)))
				return Enumerable.Range(0, 5).Select(j => new[] { j, 4 - j }).ToArray();
			return null;
		}

		public static void SelectCards(int cards)
		{
			CardSelectView select = Shown<CardSelectView>();
			Assert.NotNull(select);
			Press<BDCardSelect>(select, b => b.cardSelectView = select, "numberOfCards=" + cards);
		}
	}

	// F3: a stage whose mode's rule set is not high stakes opens the standard flow's card select; four cards cost more
	// cherries than the player has (the not-enough dialog leads to the cherry store), one card sets the round's cards and goes on.
	[Fact]
	public void StandardCardSelectSetsTheCardsOrSendsToTheStore()
	{
		Jobs15.ToLobby("jobs15-standard");
		Play.Tap("StageView");
		Jobs15.SelectCards(4);
		Assert.Null(Jobs15.Shown<PowerCardsView>());
		Jobs15.TapWhere<BDShowStore>(b => b.storeType == BPStore.StoreType.Tokens);
		CurrencyStoreView store = Jobs15.Shown<CurrencyStoreView>();
		Assert.NotNull(store);
		Assert.Equal("tokens", store.currencyStoreListView.productType);

		Jobs15.SelectCards(1);
		Assert.NotNull(Jobs15.Shown<PowerCardsView>());
		Assert.Equal(1, Singleton<BingoPop>.Instance.gameController.data.numPlayerCards);
		Assert.Equal("Standard", Singleton<BingoPop>.Instance.gameFlowController.getCurrentFlow());
	}

	// F6: at the standard flow's power-up step, the power-up slot spins for the stage's coin price (a second spin with too
	// few coins warns instead), and the high-stakes power-up window takes the chosen power-up and its price into the round.
	[Fact]
	public void PowerupSlotSpinsForCoinsAndBuyPowerupsSetsTheRound()
	{
		Jobs15.ToLobby("jobs15-standard");
		Play.Tap("StageView");
		Jobs15.SelectCards(1);
		Assert.Equal(2, Singleton<BingoPop>.Instance.gameFlowController.currentStepIndex);
		UserController user = Singleton<BingoPop>.Instance.userController;
		int coins = user.Inventory.Coins;

		PowerupsSlotView slot = (PowerupsSlotView)PowerupsSlotView.InstantiateWindowView();
		slot.Show();
		EngineHost.Frames(30);
		Jobs15.Press<BDPowerupSlot>(slot, b => b.powerupSlotView = slot);
		Assert.Equal(coins - 3000, user.Inventory.Coins);
		Assert.True(PlayerPrefs.HasKey("stage1_powerup_slot"));
		int storeButtons = Jobs15.StoreButtons(BPStore.StoreType.Cash);
		Jobs15.Press<BDPowerupSlot>(slot, b => b.powerupSlotView = slot);
		Assert.Equal(coins - 3000, user.Inventory.Coins);
		Assert.Equal(storeButtons + 1, Jobs15.StoreButtons(BPStore.StoreType.Cash));

		HighStakesBuyPowerupsView buy = (HighStakesBuyPowerupsView)HighStakesBuyPowerupsView.InstantiateWindowView();
		buy.Show();
		EngineHost.Frames(30);
		Play.Tap("HighStakesPowerupListViewItem");
		Jobs15.Press<BDBuyPowerupsHighStakes>(buy, b => b.highStakesBuyPowerupsView = buy);
		GameData data = Singleton<BingoPop>.Instance.gameController.data;
		Assert.Equal(new[] { "extra_daub" }, data.powerupsForGame.ToArray());
		Assert.Equal(buy.CalculatePowerupCost("extra_daub"), data.totalPowerupCost);
		Assert.Equal(3, Singleton<BingoPop>.Instance.gameFlowController.currentStepIndex);
	}

	// F1: the bingo round from the arrival of its scene's root (the older GameScene root, GameSceneController): two cards
	// by the stage's rules, balls called at the mode's interval, a daub on a number not called is refused, a bingo claim
	// without a line is a bad bingo, one on a daubed line of called numbers is a good bingo.
	[Fact]
	public void BingoRoundDealsCallsDaubsAndJudgesBingos()
	{
		Jobs15.ToLobby("jobs15-standard");
		EngineHost.RegisterScene("GameScene", typeof(GameSceneController), Jobs15.BingoTable);
		// The client keeps only high-stakes stages; the round's stage gets the classic mode the bingo round was made for.
		Singleton<BingoPop>.Instance.userController.stages.GetStageByKey("stage1").modeKey = "classic_1";
		Play.Tap("StageView");
		Jobs15.SelectCards(2);
		PowerCardsView powerCards = Jobs15.Shown<PowerCardsView>();
		Jobs15.Press<BDPlayButtonPowerupCard>(powerCards, b => b.powerupCardView = powerCards);
		Assert.True(Play.Until(() => Play.View is GameSceneController), "no bingo round; view " + Play.View);
		GameData data = Singleton<BingoPop>.Instance.gameController.data;
		Assert.Equal(GameData.State.InProgress, data.state);
		CardView[] cards = EngineHost.FindAll<CardView>().Where(c => c.gameObject.activeInHierarchy).OrderBy(c => c.cardIndex).ToArray();
		Assert.Equal(2, cards.Length);
		for (int column = 0; column < 5; column++)
		{
			int number = data.GetCardData(1).GetCellData(0, column).number;
			Assert.InRange(number, column * 15 + 1, column * 15 + 15);
		}
		foreach (CardView card in cards)
		{
			Jobs15.Cells(card);
		}

		// The test data's classic mode calls a ball each half second: about four in two seconds.
		int called = data.currentBall;
		EngineHost.Frames(60);
		Assert.InRange(data.currentBall - called, 3, 5);

		// A daub on a number not called is refused; on a called one it marks the cell.
		CardData first = data.GetCardData(0);
		CardCellData blank = Enumerable.Range(0, 25).Select(i => first.GetCellData(i / 5, i % 5)).First(c => c.state == CardCellData.State.Blank && !data.NumberCalled(c.number));
		Jobs15.Daub(0, blank);
		Assert.Equal(CardCellData.State.Blank, blank.state);

		// No line: a bad bingo.
		Jobs15.Press<BDBingo>(cards[0], b => b.bingoCard = cards[0].gameObject);
		Assert.Equal(1, data.log.daubLog.BadBingos);
		Assert.Equal(CardData.State.Active, first.state);

		// Calls until a line of one card is all called, then daubs it and claims.
		int[][] line = null;
		int lineCard = -1;
		while (line == null && data.state == GameData.State.InProgress)
		{
			EngineHost.Frames(15);
			for (int c = 0; c < 2 && line == null; c++)
			{
				line = Jobs15.CalledLine(data, c);
				lineCard = c;
			}
		}
		Assert.NotNull(line);
		foreach (int[] cell in line)
		{
			Jobs15.Daub(lineCard, data.GetCardData(lineCard).GetCellData(cell[0], cell[1]));
		}
		Jobs15.Press<BDBingo>(cards[lineCard], b => b.bingoCard = cards[lineCard].gameObject);
		Assert.Equal(CardData.State.GoodBingo, data.GetCardData(lineCard).state);
	}

	// F5: the pirates card select, opened for the stage in place of the standard one: four cards cost more cherries than the
	// player has, one card sets the round's cards and moves the flow on; its close button leaves the flow.
	[Fact]
	public void PiratesCardSelectSetsTheCardsAndItsBackButtonLeaves()
	{
		Jobs15.ToLobby("jobs15-standard");
		Play.Tap("StageView");
		PiratesCardSelectView pirates = PiratesCardSelectView.InstantiateWindowView();
		pirates.Show();
		EngineHost.Frames(30);
		int storeButtons = Jobs15.StoreButtons(BPStore.StoreType.Tokens);
		Jobs15.Press<PiratesCardSelect>(pirates, b => b.piratesCardSelectView = pirates, "numberOfCards=4");
		Assert.Equal(storeButtons + 1, Jobs15.StoreButtons(BPStore.StoreType.Tokens));
		Assert.Null(Jobs15.Shown<PowerCardsView>());
		Jobs15.Press<PiratesCardSelect>(pirates, b => b.piratesCardSelectView = pirates, "numberOfCards=1");
		Assert.Equal(1, Singleton<BingoPop>.Instance.gameController.data.numPlayerCards);
		Assert.NotNull(Jobs15.Shown<PowerCardsView>());

		pirates = PiratesCardSelectView.InstantiateWindowView();
		pirates.Show();
		EngineHost.Frames(30);
		Jobs15.TapWhere<PiratesCardSelectBackButton>(b => b.isCardSelectState);
		Assert.False(Singleton<BingoPop>.Instance.gameFlowController.CurrentGameFlowExists());
		Assert.True(pirates == null, "the pirates card select stays open");
	}
}
