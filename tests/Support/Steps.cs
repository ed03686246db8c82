// Test helper: steps that several tests share (the windows on show, taps, the older round's cards and calls).
using System.Linq;
using UnityEngine;
using Xunit;

static class Steps
{
	// The open window of that class (not a placeholder some reference got).
	public static T Shown<T>() where T : Component
	{
		return EngineHost.FindAll<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy && c.gameObject.name.EndsWith("(Clone)"));
	}

	// The open store buttons of that kind (a not-enough dialog adds one).
	public static int StoreButtons(BPStore.StoreType type)
	{
		return EngineHost.FindAll<BDShowStore>().Count(b => b.gameObject.activeInHierarchy && b.storeType == type);
	}

	// A tap on the first active T that matches (any, with no match given), after setting the given fields.
	public static void TapWhere<T>(System.Func<T, bool> match = null, params string[] fields) where T : Component
	{
		int index = EngineHost.FindAll<T>().Where(c => c.GetType() == typeof(T) && c.gameObject.activeInHierarchy).ToList().FindIndex(c => match == null || match(c));
		Assert.True(index >= 0, "no " + typeof(T).Name);
		Play.Tap(typeof(T).Name + "#" + index, fields);
	}

	// A click on the card's cell, which its button takes on the pointer's down after a short delay (the daubs of a line
	// come one after another).
	public static void Daub(int card, CardCellData cell)
	{
		int index = EngineHost.FindAll<CardCellView>().Where(c => c.gameObject.activeInHierarchy).ToList().FindIndex(v => v.cardIndex == card && v.row == cell.row && v.column == cell.column);
		EngineHost.Tap("CardCellView", index);
		EngineHost.Frames(3);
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
		TapWhere<BDCardSelect>(b => b.cardSelectView == select && b.numberOfCards == cards);
	}

	// The lobby's stage into the older round: its scene's root in place of the solitaire one, the classic mode the bingo
	// round was made for (the client keeps only high-stakes stages), the standard flow's card select with that many cards.
	public static void ToBingoCardSelect(string data, int cards)
	{
		Play.ToLobby(data);
		EngineHost.RegisterScene("GameScene", typeof(GameSceneController), RoundPrefabs.BingoTable);
		Singleton<BingoPop>.Instance.userController.stages.GetStageByKey("stage1").modeKey = "classic_1";
		Play.Tap("StageView");
		SelectCards(cards);
	}

	// The power cards' play button, then the round's cards.
	public static CardView[] PlayIntoBingoRound()
	{
		PowerCardsView powerCards = Shown<PowerCardsView>();
		TapWhere<BDPlayButtonPowerupCard>(b => b.powerupCardView == powerCards);
		return InBingoRound();
	}

	// The round's scene, once up: its cards in order.
	public static CardView[] InBingoRound()
	{
		Assert.True(Play.Until(() => Play.View is GameSceneController), "no bingo round; view " + Play.View);
		return EngineHost.FindAll<CardView>().Where(c => c.gameObject.activeInHierarchy).OrderBy(c => c.cardIndex).ToArray();
	}

	// The coins on the round's cards: the bingo and rank prizes and any coin tile daubed.
	public static int CoinsWon(GameData data)
	{
		return Enumerable.Range(0, data.numPlayerCards).SelectMany(c => data.GetCardData(c).gameRewards).SelectMany(r => r.bundle).Where(e => e.item == "cash").Sum(e => e.quantity);
	}

	// Calls until a line of a card is all called, then daubs it and claims the bingo; the card's index.
	public static int ClaimLine(GameData data, CardView[] cards)
	{
		int[][] line = null;
		int lineCard = -1;
		while (line == null && data.state == GameData.State.InProgress)
		{
			EngineHost.Frames(15);
			for (int c = 0; c < cards.Length && line == null; c++)
			{
				line = CalledLine(data, c);
				lineCard = c;
			}
		}
		Assert.NotNull(line);
		foreach (int[] cell in line)
		{
			Daub(lineCard, data.GetCardData(lineCard).GetCellData(cell[0], cell[1]));
		}
		TapWhere<BDBingo>(b => b.bingoCard == cards[lineCard].gameObject);
		return lineCard;
	}
}
