/*
 * Generates bingo card numbers, turns cell clicks and state changes into daubs, rewards and
 * visuals, and decides bingos for the current stage. The constructor captures the current stage
 * and its mode once and builds a BingoValidator for that stage. PrepareCard writes numbers, the
 * free center and reward tiles into a card's data and subscribes AddedReward to that card's reward
 * events. That subscription is what turns a collected instant_bingo reward into CallBingo.
 * TryBingo runs the validator, claims what it found and passes the count to CallBingo, and most
 * members are virtual so each rule can be overridden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardLogic
{
	/// <summary>
	/// Seconds between successive reward visualizations in RewardDaub.
	/// </summary>
	private const float RewardVisualizationSpacing = 0.6f;

	protected BingoValidator bingoValidator;

	protected StageData stageData;

	protected ModeData modeData;

	public CardLogic()
	{
		bingoValidator = new BingoValidator();
		stageData = GameController.CurrentStage();
		modeData = stageData.Mode();
	}

	/// <summary>
	/// Each column draws distinct numbers from its own range, which starts at firstBall; firstBall
	/// then advances by columnStartBallOffset for the next column. With 5 rows, 15 balls per column
	/// and an offset of 15, column 0 takes 5 numbers from 1–15 and column 1 takes 5 from 16–30. A
	/// column needs at least numberOfRows balls, or indexing columnBalls throws.
	/// </summary>
	public virtual int[,] RandomCardNumbers()
	{
		int numberOfRows = modeData.numberOfRows;
		int numberOfColumns = modeData.numberOfColumns;
		int[,] card = new int[numberOfRows, numberOfColumns];
		int firstBall = 1;

		for (int i = 0; i < numberOfColumns; i++)
		{
			int ballsInColumn = modeData.NumberOfBallsForColumn(i);
			int[] columnBalls = new int[ballsInColumn];

			for (int j = 0; j < ballsInColumn; j++)
			{
				columnBalls[j] = firstBall + j;
			}

			firstBall += modeData.columnStartBallOffset;
			ArrayHelper.Shuffle(columnBalls);
			for (int k = 0; k < numberOfRows; k++)
			{
				card[k, i] = columnBalls[k];
			}
		}

		return card;
	}

	/// <summary>
	/// Deals numCards cards from shared per-column pools, so numbers are spread across cards
	/// instead of being drawn independently. Each cell takes the first pool entry not already in
	/// that card's column; 0 is a blank and may repeat. If no entry fits, the cell stays 0.
	/// </summary>
	public List<int[,]> optimizedCardNumbers(int numCards)
	{
		List<int[,]> cards = new List<int[,]>();
		int numberOfRows = modeData.numberOfRows;
		int numberOfColumns = modeData.numberOfColumns;
		List<List<int>> columnPools = new List<List<int>>();

		for (int i = 0; i < numberOfColumns; i++)
		{
			List<int> pool = fillColumn(i, numCards);
			columnPools.Add(pool);
		}

		for (int j = 0; j < numCards; j++)
		{
			int[,] card = new int[numberOfRows, numberOfColumns];

			for (int k = 0; k < numberOfColumns; k++)
			{
				List<int> pool = columnPools[k];

				for (int l = 0; l < numberOfRows; l++)
				{
					// Iterating a copy lets the loop remove the chosen candidate from pool;
					// removing while enumerating pool itself would throw.
					int[] candidates = pool.ToArray();

					foreach (int candidate in candidates)
					{
						if (!InColumn(card, k, candidate) || candidate == 0)
						{
							card[l, k] = candidate;
							pool.Remove(candidate);
							break;
						}
					}
				}
			}

			cards.Add(card);
		}

		// With more than three cards the pools hold zeros for the excess cells: 4 cards of 5 rows
		// with 15 balls per column give 20 slots per column, 5 of them zeros. A second pool per
		// column, sized for three cards and shared by all cards, then replaces zeros with numbers
		// not already in that column until it runs out.
		if (numCards > 3)
		{
			List<List<int>> extraPools = new List<List<int>>();

			for (int m = 0; m < numberOfColumns; m++)
			{
				List<int> extraPool = fillColumn(m, 3);
				extraPools.Add(extraPool);
			}

			for (int n = 0; n < numCards; n++)
			{
				int[,] card = cards[n];

				for (int column = 0; column < numberOfColumns; column++)
				{
					List<int> extraPool = extraPools[column];

					for (int row = 0; row < numberOfRows; row++)
					{
						if (card[row, column] == 0)
						{
							int[] candidates = extraPool.ToArray();

							foreach (int candidate in candidates)
							{
								if (!InColumn(card, column, candidate))
								{
									card[row, column] = candidate;
									extraPool.Remove(candidate);
									break;
								}
							}
						}
					}
				}

				cards[n] = card;
			}
		}

		return cards;
	}

	public bool InColumn(int[,] array, int column, int number)
	{
		int numberOfRows = modeData.numberOfRows;

		for (int i = 0; i < numberOfRows; i++)
		{
			if (number == array[i, column])
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns a shuffled pool for one column: ballsInColumn numbers starting at
	/// column*ballsInColumn+1, padded with zeros to numCards*rows entries. For column 1 with 15
	/// balls, 5 rows and 4 cards, that is 16–30 plus 5 zeros. With 2 cards no zeros are added and 5
	/// numbers are left over.
	/// </summary>
	public List<int> fillColumn(int column, int numCards)
	{
		int ballsInColumn = modeData.NumberOfBallsForColumn(column);
		int rows = modeData.numberOfRows;
		int cellCount = numCards * rows;
		int firstBall = column * ballsInColumn + 1;
		int endBall = firstBall + ballsInColumn;
		List<int> listForShuffle = new List<int>();

		for (int i = firstBall; i < endBall; i++)
		{
			listForShuffle.Add(i);
		}

		int blanks = cellCount - listForShuffle.Count;

		for (int j = 0; j < blanks; j++)
		{
			listForShuffle.Add(0);
		}

		var array = listForShuffle.ToArray();
		ArrayHelper.Shuffle(array);
		listForShuffle.Clear();

		for (int k = 0; k < array.Length; k++)
		{
			listForShuffle.Add(array[k]);
		}

		return listForShuffle;
	}

	public void PrepareRandomCard(int cardIndex)
	{
		PrepareCard(cardIndex, RandomCardNumbers());
	}

	/// <summary>
	/// The prepared flag makes this run once per card, so numbers, the free center and the
	/// AddReward observer are not set twice.
	/// </summary>
	public virtual void PrepareCard(int cardIndex, int[,] cardNumbers)
	{
		CardData cardData = Singleton<BingoPop>.Instance.gameController.data.GetCardData(cardIndex);
		if (cardData.prepared)
		{
			return;
		}

		Singleton<BingoPop>.Instance.gameController.data.DefineCardNumbers(cardIndex, cardNumbers);
		// The center is the integer half of each dimension, (2, 2) on a 5x5 card.
		int row = modeData.numberOfRows / 2;
		int column = modeData.numberOfColumns / 2;
		if (modeData.freeCenterDaub)
		{
			cardData.SetCellState(row, column, CardCellData.State.FreeDaub);
		}

		PrepareRewardTiles(cardData);
		// This observer is subscribed only after the stage's reward tiles have been placed.
		cardData.kv.AddEventObserver(CardData.Event.AddReward, AddedReward);
		cardData.prepared = true;
	}

	/// <summary>
	/// A Blank cell becomes Daub when its number was called or incorrect daubs are allowed. A Daub
	/// goes back to Blank when either incorrect daubs or undaubing is allowed. FreeDaub cells never
	/// change here.
	/// </summary>
	public virtual void OnCellClicked(int cardIndex, int row, int column)
	{
		CardData cardData = Singleton<BingoPop>.Instance.gameController.data.GetCardData(cardIndex);
		CardCellData cellData = cardData.GetCellData(row, column);
		bool numberCalled = Singleton<BingoPop>.Instance.gameController.data.NumberCalled(cellData.number);
		bool allowIncorrectDaubs = GameController.CurrentStage().Mode().allowIncorrectDaubs;
		bool allowUndaubing = GameController.CurrentStage().Mode().allowUndaubing;
		if (cellData.state == CardCellData.State.Blank && (numberCalled || allowIncorrectDaubs))
		{
			cellData.state = CardCellData.State.Daub;
		}
		else if (cellData.state == CardCellData.State.Daub && (allowIncorrectDaubs || allowUndaubing))
		{
			cellData.state = CardCellData.State.Blank;
		}
	}

	/// <summary>
	/// A free daub always counts, and a Daub counts only if its number has been called; the
	/// validator's ValidateBingo(cardIndex) applies this check to every pattern cell.
	/// </summary>
	public virtual bool CellValidDaub(CardData cardData, int row, int column)
	{
		CardCellData cellData = cardData.GetCellData(row, column);
		if (cellData.state == CardCellData.State.FreeDaub)
		{
			return true;
		}

		if (cellData.state == CardCellData.State.Daub && Singleton<BingoPop>.Instance.gameController.data.NumberCalled(cellData.number))
		{
			return true;
		}

		return false;
	}

	public virtual CardCellData.State CellDaubState(CardData cardData, int row, int column)
	{
		CardCellData cellData = cardData.GetCellData(row, column);
		return cellData.state;
	}

	/// <summary>
	/// For a Blank state onAnimFinished is never called. For other states it runs immediately,
	/// except for a FreeDaub on an initialized card, where it runs after a random delay of up to
	/// 0.6 s and both free-daub animations.
	/// </summary>
	public virtual void OnCellStateChanged(CardCellView cellView, CardCellData.State state, Action onAnimFinished = null)
	{
		if (state == CardCellData.State.Blank)
		{
			cellView.HideDaub();
		}
		else
		{
			StageData stageData = GameController.CurrentStage();
			bool finishesLater = false;
			cellView.label.SetActive(false);
			if (stageData.Mode().showDaubs)
			{
				cellView.ShowDaub();
				if (cellView.daub != null)
				{
					cellView.daub.SetState(state);
				}
			}

			if (state == CardCellData.State.Daub)
			{
				cellView.cardView.HandleTutorialBingo();
			}
			else if (state == CardCellData.State.FreeDaub)
			{
				cellView.cardView.HandleTutorialBingo();
				cellView.label.SetActive(true);
				if (cellView.daub != null)
				{
					// A free daub keeps the number label visible and resets the daub sprite to its
					// blank look before the delayed animation runs.
					cellView.daub.SetState(CardCellData.State.Blank);
				}

				if (cellView.cardInitialized)
				{
					finishesLater = true;
					BPTimerController.ScheduleTimer(UnityEngine.Random.Range(0f, 0.6f), delegate
					{
						PowerUpVisualizer.VisualizePowerUpFreeDaub(cellView.gameObject, delegate
						{
							CellVisualizer.VisualizeFreeDaub(cellView.gameObject);
							if (onAnimFinished != null)
							{
								onAnimFinished();
							}
						});
					});
				}
			}

			if (!finishesLater && onAnimFinished != null)
			{
				onAnimFinished();
			}
		}

		// Daub and FreeDaub both award the cell's rewards and mark it daubed, whether or not the
		// number was called. Correctness is recorded separately, so an incorrect daub still
		// collects rewards.
		if (state == CardCellData.State.Daub || state == CardCellData.State.FreeDaub)
		{
			cellView.cellData.AwardRewards(state);
			cellView.cellData.hasBeenDaubed = true;
			if (Singleton<BingoPop>.Instance.gameController.data.NumberCalled(cellView.cellData.number))
			{
				cellView.cellData.hasBeenDaubedCorrectly = true;
			}

			RewardDaub(cellView, state);
			// Once the cell has no rewards left, its reward anchor is destroyed and the label gets
			// the normal card font back.
			if (cellView.rewardsAnchor != null && cellView.cellData.NumberOfRewards() == 0)
			{
				stageData.style.fontSpecifierCard.ApplyToObjectUgui(cellView.label);
				NotifyAndDestroy.Object(cellView.rewardsAnchor);
				cellView.rewardsAnchor = null;
			}
		}
	}

	public virtual void OnNumBingosChanged(CardCellView cellView, int numBingos)
	{
	}

	public virtual void OnNumBingosChanged(CardView cardView, int numBingos)
	{
	}

	/// <summary>
	/// Returns the stage's modified reward-tile group, or null when there is none.
	/// </summary>
	public virtual RewardGroupData PrepareStageTileRewards(CardData card)
	{
		RewardGroupData modifiedStageRewardGroup = Singleton<BingoPop>.Instance.userController.stages.GetModifiedStageRewardGroup(stageData, stageData.rewardTileGroup);
		if (modifiedStageRewardGroup != null)
		{
			return modifiedStageRewardGroup;
		}

		return null;
	}

	public virtual void PrepareRewardTiles(CardData card)
	{
		HandleBasicPrepareRewardTiles(card);
	}

	/// <summary>
	/// Places only the stage's own reward-tile group, and places nothing when that group yields no
	/// tiles.
	/// </summary>
	protected void HandleBasicPrepareRewardTiles(CardData card)
	{
		List<RewardGroupData> tileGroups = new List<RewardGroupData>();
		tileGroups.Add(Singleton<BingoPop>.Instance.userController.stages.GetModifiedStageRewardGroup(stageData, stageData.rewardTileGroup));
		List<ContextualGameRewardData> tiles = ContextualGameRewardData.BuildContextualGameRewardData(stageData, tileGroups, RewardConstants.Context.RewardTile);
		if (tiles.Count > 0)
		{
			PlaceRewardTiles(card, tiles, fromPowerUp: false);
		}
	}

	/// <summary>
	/// Global distributor rewards become reward tiles and collection-event rewards become
	/// collectibles; the returned list puts the tiles first.
	/// </summary>
	public virtual List<ContextualGameRewardData> GetDistributorTiles(CardData card)
	{
		List<RewardGroupData> tileGroups = new List<RewardGroupData>();
		tileGroups.AddRange(Singleton<BingoPop>.Instance.userController.rewardDistributors.GetStageDistributorRewards(stageData.stageRef, NDRewardDistributors.DistributorType.Global));
		List<ContextualGameRewardData> tiles = ContextualGameRewardData.BuildContextualGameRewardData(stageData, tileGroups, RewardConstants.Context.RewardTile);
		List<RewardGroupData> collectionGroups = new List<RewardGroupData>();
		collectionGroups.AddRange(Singleton<BingoPop>.Instance.userController.rewardDistributors.GetStageDistributorRewards(stageData.stageRef, NDRewardDistributors.DistributorType.CollectionEvent));
		List<ContextualGameRewardData> collectibles = ContextualGameRewardData.BuildContextualGameRewardData(stageData, collectionGroups, RewardConstants.Context.Collectible);
		tiles.AddRange(collectibles);
		return tiles;
	}

	/// <summary>
	/// Gives every cell except a free center an xp reward of ratio times baseDaubXpReward, rounded
	/// to an int; base 10 with ratio 0.3 gives 3. Nothing is added when the base is zero or less.
	/// </summary>
	public virtual void AddDaubXpRewards(CardData card, float ratio = 1f)
	{
		int centerRow = modeData.numberOfRows / 2;
		int centerColumn = modeData.numberOfColumns / 2;

		foreach (CardCellData item in card.AllCells())
		{
			if (stageData.baseDaubXpReward <= 0 || (modeData.freeCenterDaub && item.row == centerRow && item.column == centerColumn))
			{
				continue;
			}

			ContextualGameRewardData contextualGameRewardData = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.Daub);
			float xpReward = ratio * (float)stageData.baseDaubXpReward;
			contextualGameRewardData.bundle.Add(new ContextualGameRewardDataElement(RewardConstants.Context.Daub, "inventory", "xp", Mathf.RoundToInt(xpReward)));
			item.AddReward(contextualGameRewardData, false);
		}
	}

	/// <summary>
	/// Fills the shuffled cells that share the highest placement score, then recurses for what is
	/// left, re-reading the score on each pass. Each step takes gameRewards[0] and removes it, so
	/// the list shrinks while i grows. With 3 rewards and 5 top cells, the first pass places 2 and
	/// the recursive pass places 1. When no cell is left (score -1), the remaining rewards are
	/// dropped after an error log.
	/// </summary>
	public virtual void PlaceRewardTiles(CardData card, List<ContextualGameRewardData> gameRewards, bool fromPowerUp = false)
	{
		float highestPlacementScore = card.GetHighestPlacementScore();

		if (highestPlacementScore == -1)
		{
			VelrilixDebug.LogError("CardLogic::PlaceRewardTiles - No undaubbed cells are left to place rewards!");
			return;
		}

		List<CardCellData> cellsWithPlacementWeight = card.GetCellsWithPlacementWeight(highestPlacementScore);
		ListHelper.Shuffle(cellsWithPlacementWeight);

		for (int i = 0; i < gameRewards.Count; i++)
		{
			if (i + 1 > cellsWithPlacementWeight.Count)
			{
				break;
			}

			cellsWithPlacementWeight[i].AddReward(gameRewards[0], fromPowerUp);
			gameRewards.RemoveAt(0);
		}

		if (gameRewards.Count > 0)
		{
			PlaceRewardTiles(card, gameRewards, fromPowerUp);
		}
	}

	/// <summary>
	/// Works like PlaceRewardTiles, but the loop bound is the fixed freeDaubs. With 3 free daubs
	/// and 2 top-score cells, 2 cells become FreeDaub and the method recurses for the remaining 1.
	/// </summary>
	public virtual void PlaceFreeDaubs(CardData card, int freeDaubs)
	{
		int remaining = freeDaubs;
		float highestPlacementScore = card.GetHighestPlacementScore();

		if (highestPlacementScore == -1)
		{
			VelrilixDebug.LogError("CardLogic::PlaceFreeDaubs - No undaubbed cells are left to place free daubs!");
			return;
		}

		List<CardCellData> cellsWithPlacementWeight = card.GetCellsWithPlacementWeight(highestPlacementScore);
		ListHelper.Shuffle(cellsWithPlacementWeight);

		for (int i = 0; i < freeDaubs; i++)
		{
			if (i + 1 > cellsWithPlacementWeight.Count)
			{
				break;
			}

			cellsWithPlacementWeight[i].state = CardCellData.State.FreeDaub;
			remaining--;
		}

		if (remaining > 0)
		{
			PlaceFreeDaubs(card, remaining);
		}
	}

	/// <summary>
	/// Works only on an Active card. The activation counter is increased before the key is checked,
	/// so unknown keys are counted too but do nothing else.
	/// </summary>
	public virtual void ActivatePowerUp(int cardIndex, PowerUpData powerUp)
	{
		CardData cardData = Singleton<BingoPop>.Instance.gameController.data.GetCardData(cardIndex);

		if (cardData.state != CardData.State.Active)
		{
			return;
		}

		StageData stageData = GameController.CurrentStage();
		List<ContextualGameRewardData> rewardTiles = new List<ContextualGameRewardData>();
		int freeDaubs = 0;
		Singleton<BingoPop>.Instance.gameController.data.log.daubLog.PowerupsActivated++;

		switch (powerUp.InventoryKey())
		{
			case "bonus_xp_tile":
				rewardTiles.Add(stageData.RewardTileForItem("xp"));
				break;
			case "bonus_coin_tile":
				rewardTiles.Add(stageData.RewardTileForItem("cash"));
				break;
			case "bonus_cherry_tile":
				rewardTiles.Add(stageData.RewardTileForItem("tokens"));
				break;
			// In dynamic_pattern mode an instant bingo becomes three free daubs. Elsewhere it is a
			// tile whose collection later reaches ActivateInstantBingo through
			// HandleBasicAddedReward.
			case "instant_bingo":
				if (stageData.modeKey.Equals("dynamic_pattern"))
				{
					freeDaubs = 3;
				}
				else
				{
					ContextualGameRewardData instantBingoTile = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.RewardTile);
					instantBingoTile.bundle.Add(new ContextualGameRewardDataElement(RewardConstants.Context.RewardTile, "game", "instant_bingo", 0));
					rewardTiles.Add(instantBingoTile);
				}

				break;
			case "extra_daub":
				freeDaubs = 1;
				break;
			case "double_daub":
				freeDaubs = 2;
				break;
		}

		// Reward tiles are placed before free daubs.
		if (rewardTiles.Count > 0)
		{
			PlaceRewardTiles(cardData, rewardTiles, fromPowerUp: true);
		}

		if (freeDaubs > 0)
		{
			PlaceFreeDaubs(cardData, freeDaubs);
		}
	}

	public virtual List<BingoValidator.BingoData> ValidateBingo(int cardIndex)
	{
		List<BingoValidator.BingoData> bingos = bingoValidator.ValidateBingo(cardIndex);
		if (bingos != null)
		{
			return bingos;
		}

		return null;
	}

	/// <summary>
	/// Each bingo found is claimed before CallBingo, so the next check skips it; numBingos receives
	/// only this call's count.
	/// </summary>
	public virtual bool TryBingo(int cardIndex)
	{
		List<BingoValidator.BingoData> bingos = ValidateBingo(cardIndex);

		if (bingos != null && bingos.Count > 0)
		{
			for (int i = 0; i < bingos.Count; i++)
			{
				bingoValidator.ClaimBingo(cardIndex, bingos[i]);
			}

			CallBingo(cardIndex, bingos.Count);
			return true;
		}

		return false;
	}

	/// <summary>
	/// numBingos is overwritten on every call, but the GoodBingo transition, the local winner and
	/// the bingo log happen only the first time for each card.
	/// </summary>
	public virtual void CallBingo(int cardIndex, int numBingos, bool instantBingo = false)
	{
		CardData cardData = Singleton<BingoPop>.Instance.gameController.data.GetCardData(cardIndex);
		cardData.numBingos = numBingos;
		if (cardData.state != CardData.State.GoodBingo)
		{
			cardData.state = CardData.State.GoodBingo;
			Singleton<BingoPop>.Instance.gameController.logic.AddLocalWinner(cardIndex);
			Singleton<BingoPop>.Instance.gameController.logic.AddLogGoodBingo(cardIndex, stageData.bingoRewards, instantBingo);
		}
	}

	public virtual void AddedReward(object sender, object key)
	{
		HandleBasicAddedReward(sender, key);
	}

	/// <summary>
	/// sender is the CardData that raised AddReward. Only its latest reward is inspected, so this
	/// relies on one call per added reward.
	/// </summary>
	public virtual void HandleBasicAddedReward(object sender, object key)
	{
		CardData cardData = sender as CardData;
		ContextualGameRewardData contextualGameRewardData = cardData.LatestReward();
		LogReward(contextualGameRewardData);
		foreach (ContextualGameRewardDataElement item in contextualGameRewardData.bundle)
		{
			if (item.type == "game" && item.item == "instant_bingo")
			{
				ActivateInstantBingo(cardData);
			}
		}
	}

	protected virtual void ActivateInstantBingo(CardData card)
	{
		CallBingo(card.cardIndex, 1, instantBingo: true);
	}

	/// <summary>
	/// Hidden-object elements are shown at once. Every other element across all of the cell's
	/// rewards is staggered at 0, 0.6, 1.2 s and so on, and each timer closure captures its own
	/// foreach element.
	/// </summary>
	protected virtual void RewardDaub(CardCellView cellView, CardCellData.State state)
	{
		ContextualGameRewardData[] rewards = cellView.cellData.GetRewardsToVisualize();
		float delay = 0f;
		foreach (ContextualGameRewardData contextualGameRewardData in rewards)
		{
			foreach (ContextualGameRewardDataElement element in contextualGameRewardData.bundle)
			{
				if (element.context == RewardConstants.Context.HiddenObject || element.context == RewardConstants.Context.NoHiddenObject || element.context == RewardConstants.Context.HiddenObjectThief)
				{
					RewardVisualizer.VisualizeReward(cellView.gameObject, element);
					continue;
				}

				BPTimerController.ScheduleTimer(delay, delegate
				{
					RewardVisualizer.VisualizeReward(cellView.gameObject, element);
				});
				delay += RewardVisualizationSpacing;
			}
		}
	}

	/// <summary>
	/// Quantities are assigned, not added, so when several elements share an item, the log keeps
	/// the last one.
	/// </summary>
	private void LogReward(ContextualGameRewardData gameRewardData)
	{
		foreach (ContextualGameRewardDataElement item in gameRewardData.bundle)
		{
			switch (item.item)
			{
				case "xp":
					Singleton<BingoPop>.Instance.gameController.data.log.rewards.EarnedXp = item.quantity;
					break;
				case "cash":
					Singleton<BingoPop>.Instance.gameController.data.log.rewards.EarnedCash = item.quantity;
					break;
				case "tokens":
					Singleton<BingoPop>.Instance.gameController.data.log.rewards.EarnedTokens = item.quantity;
					break;
			}

			// The stage's unmerged postcard item is logged as a puzzle piece.
			if (item.item == ItemConstants.Postcard.Unmerged(stageData.stageRef))
			{
				Singleton<BingoPop>.Instance.gameController.data.log.rewards.PuzzlePiece = item.quantity;
			}
		}
	}
}
