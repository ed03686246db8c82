using System;
using System.Collections.Generic;
using UnityEngine;

public class CardLogic
{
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

	public virtual int[,] RandomCardNumbers()
	{
		int numberOfRows = modeData.numberOfRows;
		int numberOfColumns = modeData.numberOfColumns;
		int[,] array = new int[numberOfRows, numberOfColumns];
		int num = 1;

		for (int i = 0; i < numberOfColumns; i++)
		{
			int num2 = modeData.NumberOfBallsForColumn(i);
			int[] array2 = new int[num2];

			for (int j = 0; j < num2; j++)
			{
				array2[j] = num + j;
			}

			num += modeData.columnStartBallOffset;
			ArrayHelper.Shuffle(array2);
			for (int k = 0; k < numberOfRows; k++)
			{
				array[k, i] = array2[k];
			}
		}

		return array;
	}

	public List<int[,]> optimizedCardNumbers(int numCards)
	{
		List<int[,]> list = new List<int[,]>();
		int numberOfRows = modeData.numberOfRows;
		int numberOfColumns = modeData.numberOfColumns;
		List<List<int>> list2 = new List<List<int>>();

		for (int i = 0; i < numberOfColumns; i++)
		{
			List<int> item = fillColumn(i, numCards);
			list2.Add(item);
		}

		for (int j = 0; j < numCards; j++)
		{
			int[,] array = new int[numberOfRows, numberOfColumns];

			for (int k = 0; k < numberOfColumns; k++)
			{
				List<int> list3 = list2[k];

				for (int l = 0; l < numberOfRows; l++)
				{
					int[] array2 = list3.ToArray();

					foreach (int item in array2)
					{
						if (!InColumn(array, k, item) || item == 0)
						{
							array[l, k] = item;
							list3.Remove(item);
							break;
						}
					}
				}
			}

			list.Add(array);
		}

		if (numCards > 3)
		{
			List<List<int>> list4 = new List<List<int>>();

			for (int m = 0; m < numberOfColumns; m++)
			{
				List<int> item2 = fillColumn(m, 3);
				list4.Add(item2);
			}

			for (int n = 0; n < numCards; n++)
			{
				int[,] array3 = list[n];

				for (int num = 0; num < numberOfColumns; num++)
				{
					List<int> list5 = list4[num];

					for (int num2 = 0; num2 < numberOfRows; num2++)
					{
						if (array3[num2, num] == 0)
						{
							int[] array4 = list5.ToArray();

							foreach (int item3 in array4)
							{
								if (!InColumn(array3, num, item3))
								{
									array3[num2, num] = item3;
									list5.Remove(item3);
									break;
								}
							}
						}
					}
				}

				list[n] = array3;
			}
		}

		return list;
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

	public List<int> fillColumn(int column, int numCards)
	{
		int num = modeData.NumberOfBallsForColumn(column);
		int num2 = modeData.numberOfRows;
		int num3 = numCards * num2;
		int num4 = column * num + 1;
		int num5 = num4 + num;
		List<int> listForShuffle = new List<int>();

		for (int i = num4; i < num5; i++)
		{
			listForShuffle.Add(i);
		}

		int num6 = num3 - listForShuffle.Count;

		for (int j = 0; j < num6; j++)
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

	public virtual void PrepareCard(int cardIndex, int[,] cardNumbers)
	{
		CardData cardData = Singleton<BingoPop>.Instance.gameController.data.GetCardData(cardIndex);
		if (cardData.prepared)
		{
			return;
		}

		Singleton<BingoPop>.Instance.gameController.data.DefineCardNumbers(cardIndex, cardNumbers);
		int row = modeData.numberOfRows / 2;
		int column = modeData.numberOfColumns / 2;
		if (modeData.freeCenterDaub)
		{
			cardData.SetCellState(row, column, CardCellData.State.FreeDaub);
		}

		PrepareRewardTiles(cardData);
		cardData.kv.AddEventObserver(CardData.Event.AddReward, AddedReward);
		cardData.prepared = true;
	}

	public virtual void OnCellClicked(int cardIndex, int row, int column)
	{
		CardData cardData = Singleton<BingoPop>.Instance.gameController.data.GetCardData(cardIndex);
		CardCellData cellData = cardData.GetCellData(row, column);
		bool flag = Singleton<BingoPop>.Instance.gameController.data.NumberCalled(cellData.number);
		bool allowIncorrectDaubs = GameController.CurrentStage().Mode().allowIncorrectDaubs;
		bool allowUndaubing = GameController.CurrentStage().Mode().allowUndaubing;
		if (cellData.state == CardCellData.State.Blank && (flag || allowIncorrectDaubs))
		{
			cellData.state = CardCellData.State.Daub;
		}
		else if (cellData.state == CardCellData.State.Daub && (allowIncorrectDaubs || allowUndaubing))
		{
			cellData.state = CardCellData.State.Blank;
		}
	}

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

	public virtual void OnCellStateChanged(CardCellView cellView, CardCellData.State state, Action onAnimFinished = null)
	{
		if (state == CardCellData.State.Blank)
		{
			cellView.HideDaub();
		}
		else
		{
			StageData stageData = GameController.CurrentStage();
			bool flag = false;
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
					cellView.daub.SetState(CardCellData.State.Blank);
				}

				if (cellView.cardInitialized)
				{
					flag = true;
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

			if (!flag && onAnimFinished != null)
			{
				onAnimFinished();
			}
		}

		if (state == CardCellData.State.Daub || state == CardCellData.State.FreeDaub)
		{
			cellView.cellData.AwardRewards(state);
			cellView.cellData.hasBeenDaubed = true;
			if (Singleton<BingoPop>.Instance.gameController.data.NumberCalled(cellView.cellData.number))
			{
				cellView.cellData.hasBeenDaubedCorrectly = true;
			}

			RewardDaub(cellView, state);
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

	protected void HandleBasicPrepareRewardTiles(CardData card)
	{
		List<RewardGroupData> list = new List<RewardGroupData>();
		list.Add(Singleton<BingoPop>.Instance.userController.stages.GetModifiedStageRewardGroup(stageData, stageData.rewardTileGroup));
		List<ContextualGameRewardData> list2 = ContextualGameRewardData.BuildContextualGameRewardData(stageData, list, RewardConstants.Context.RewardTile);
		if (list2.Count > 0)
		{
			PlaceRewardTiles(card, list2, fromPowerUp: false);
		}
	}

	public virtual List<ContextualGameRewardData> GetDistributorTiles(CardData card)
	{
		List<RewardGroupData> list = new List<RewardGroupData>();
		list.AddRange(Singleton<BingoPop>.Instance.userController.rewardDistributors.GetStageDistributorRewards(stageData.stageRef, NDRewardDistributors.DistributorType.Global));
		List<ContextualGameRewardData> list2 = ContextualGameRewardData.BuildContextualGameRewardData(stageData, list, RewardConstants.Context.RewardTile);
		List<RewardGroupData> list3 = new List<RewardGroupData>();
		list3.AddRange(Singleton<BingoPop>.Instance.userController.rewardDistributors.GetStageDistributorRewards(stageData.stageRef, NDRewardDistributors.DistributorType.CollectionEvent));
		List<ContextualGameRewardData> list4 = ContextualGameRewardData.BuildContextualGameRewardData(stageData, list3, RewardConstants.Context.Collectible);
		list2.AddRange(list4);
		return list2;
	}

	public virtual void AddDaubXpRewards(CardData card, float ratio = 1f)
	{
		int num = modeData.numberOfRows / 2;
		int num2 = modeData.numberOfColumns / 2;

		foreach (CardCellData item in card.AllCells())
		{
			if (stageData.baseDaubXpReward <= 0 || (modeData.freeCenterDaub && item.row == num && item.column == num2))
			{
				continue;
			}

			ContextualGameRewardData contextualGameRewardData = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.Daub);
			float xpReward = ratio * (float)stageData.baseDaubXpReward;
			contextualGameRewardData.bundle.Add(new ContextualGameRewardDataElement(RewardConstants.Context.Daub, "inventory", "xp", Mathf.RoundToInt(xpReward)));
			item.AddReward(contextualGameRewardData, false);
		}
	}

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

	public virtual void PlaceFreeDaubs(CardData card, int freeDaubs)
	{
		int num = freeDaubs;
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
			num--;
		}

		if (num > 0)
		{
			PlaceFreeDaubs(card, num);
		}
	}

	public virtual void ActivatePowerUp(int cardIndex, PowerUpData powerUp)
	{
		CardData cardData = Singleton<BingoPop>.Instance.gameController.data.GetCardData(cardIndex);

		if (cardData.state != CardData.State.Active)
		{
			return;
		}

		StageData stageData = GameController.CurrentStage();
		List<ContextualGameRewardData> list = new List<ContextualGameRewardData>();
		int num = 0;
		Singleton<BingoPop>.Instance.gameController.data.log.daubLog.PowerupsActivated++;

		switch (powerUp.InventoryKey())
		{
			case "bonus_xp_tile":
				list.Add(stageData.RewardTileForItem("xp"));
				break;
			case "bonus_coin_tile":
				list.Add(stageData.RewardTileForItem("cash"));
				break;
			case "bonus_cherry_tile":
				list.Add(stageData.RewardTileForItem("tokens"));
				break;
			case "instant_bingo":
				if (stageData.modeKey.Equals("dynamic_pattern"))
				{
					num = 3;
				}
				else
				{
					ContextualGameRewardData contextualGameRewardData2 = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.RewardTile);
					contextualGameRewardData2.bundle.Add(new ContextualGameRewardDataElement(RewardConstants.Context.RewardTile, "game", "instant_bingo", 0));
					list.Add(contextualGameRewardData2);
				}

				break;
			case "extra_daub":
				num = 1;
				break;
			case "double_daub":
				num = 2;
				break;
		}

		if (list.Count > 0)
		{
			PlaceRewardTiles(cardData, list, fromPowerUp: true);
		}

		if (num > 0)
		{
			PlaceFreeDaubs(cardData, num);
		}
	}

	public virtual List<BingoValidator.BingoData> ValidateBingo(int cardIndex)
	{
		List<BingoValidator.BingoData> list = bingoValidator.ValidateBingo(cardIndex);
		if (list != null)
		{
			return list;
		}

		return null;
	}

	public virtual bool TryBingo(int cardIndex)
	{
		List<BingoValidator.BingoData> list = ValidateBingo(cardIndex);

		if (list != null && list.Count > 0)
		{
			for (int i = 0; i < list.Count; i++)
			{
				bingoValidator.ClaimBingo(cardIndex, list[i]);
			}

			CallBingo(cardIndex, list.Count);
			return true;
		}

		return false;
	}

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

	protected virtual void RewardDaub(CardCellView cellView, CardCellData.State state)
	{
		ContextualGameRewardData[] array = cellView.cellData.GetRewardsToVisualize();
		float num = 0f;
		foreach (ContextualGameRewardData contextualGameRewardData in array)
		{
			foreach (ContextualGameRewardDataElement element in contextualGameRewardData.bundle)
			{
				if (element.context == RewardConstants.Context.HiddenObject || element.context == RewardConstants.Context.NoHiddenObject || element.context == RewardConstants.Context.HiddenObjectThief)
				{
					RewardVisualizer.VisualizeReward(cellView.gameObject, element);
					continue;
				}

				BPTimerController.ScheduleTimer(num, delegate
				{
					RewardVisualizer.VisualizeReward(cellView.gameObject, element);
				});
				num += RewardVisualizationSpacing;
			}
		}
	}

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

			if (item.item == ItemConstants.Postcard.Unmerged(stageData.stageRef))
			{
				Singleton<BingoPop>.Instance.gameController.data.log.rewards.PuzzlePiece = item.quantity;
			}
		}
	}
}
