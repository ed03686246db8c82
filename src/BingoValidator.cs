using System.Collections.Generic;

public class BingoValidator
{
	public class BingoData
	{
		public List<string> rows;
		// A player's bingo: the card it was made on and its place among the round's bingos.
		public int cardIndex;
		public int rank;

		private List<KeyValuePair<int, int>> _cellList;

		public List<KeyValuePair<int, int>> cellList
		{
			get
			{
				if (_cellList == null)
				{
					UpdateCellList();
				}

				return _cellList;
			}
		}

		private void UpdateCellList()
		{
			_cellList = new List<KeyValuePair<int, int>>();
			for (int i = 0; i < rows.Count; i++)
			{
				char[] array = rows[i].ToCharArray();
				for (int j = 0; j < array.Length; j++)
				{
					if (array[j] == 'X')
					{
						_cellList.Add(new KeyValuePair<int, int>(i, j));
					}
				}
			}
		}

		public bool CompareTo(BingoData bingoData)
		{
			if (rows.Count != bingoData.rows.Count)
			{
				return false;
			}

			for (int i = 0; i < rows.Count; i++)
			{
				if (rows[i] != bingoData.rows[i])
				{
					return false;
				}
			}

			return true;
		}
	}

	private Dictionary<int, List<BingoData>> savedBingos;

	private List<BingoData> validBingos;

	public BingoValidator(string stageRef = null)
	{
		if (stageRef.IsNullOrEmpty())
		{
			stageRef = GameController.CurrentStage().stageRef;
		}

		validBingos = GetBingoDataForStageKey(stageRef);
		savedBingos = new Dictionary<int, List<BingoData>>();
	}

	public static List<BingoData> GetBingoDataForStageKey(string stageKey)
	{
		StageData stageData = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(stageKey);
		List<BingoData> list = new List<BingoData>();

		if (stageData.bingoPatterns != null)
		{
			List<string> list2;

			if (stageData.Mode().key == "high_stakes" && stageData.highStakesBingoPatterns != null)
			{
				list2 = new List<string>(stageData.highStakesBingoPatterns.Split(';'));
			}
			else
			{
				list2 = new List<string>(stageData.bingoPatterns.Split(';'));
			}

			foreach (string item in list2)
			{
				string text = item.Trim();
				if (!text.IsNullOrEmpty())
				{
					BingoData bingoData = new BingoData();
					bingoData.rows = new List<string>();

					foreach (string item2 in new List<string>(text.Split(',')))
					{
						string text2 = item2.Trim();
						if (!text2.IsNullOrEmpty())
						{
							bingoData.rows.Add(text2);
						}
					}

					list.Add(bingoData);
				}
			}
		}

		return list;
	}

	public List<BingoData> GetBingosForCard(int cardIndex)
	{
		if (savedBingos.ContainsKey(cardIndex))
		{
			return savedBingos[cardIndex];
		}

		return null;
	}

	public void ClaimBingo(int cardIndex, BingoData bingoData)
	{
		if (!savedBingos.ContainsKey(cardIndex))
		{
			savedBingos.Add(cardIndex, new List<BingoData>());
		}

		savedBingos[cardIndex].Add(bingoData);
	}

	public List<BingoData> ValidateBingo(int cardIndex, BingoCard card, List<int> calledNumbers)
	{
		if (!savedBingos.ContainsKey(cardIndex))
		{
			savedBingos.Add(cardIndex, new List<BingoData>());
		}

		List<BingoData> list = new List<BingoData>();
		foreach (BingoData validBingo in validBingos)
		{
			if (savedBingos[cardIndex].Contains(validBingo))
			{
				continue;
			}

			bool flag = true;
			for (int i = 0; i < validBingo.rows.Count; i++)
			{
				if (!flag)
				{
					break;
				}

				char[] array = validBingo.rows[i].ToCharArray();
				for (int j = 0; j < array.Length; j++)
				{
					bool flag2 = card.IsCellDaubed(i, j);
					int cellNumber = card.GetCellNumber(i, j);
					bool flag3 = calledNumbers.Contains(cellNumber);
					if (!flag3)
					{
						flag3 = card.IsFreeDaub(i, j);
					}

					if (VelrilixEnvironment<BingoEnvironment>.Instance.DebugNoCallValidation)
					{
						flag3 = true;
					}

					if (array[j] == 'X' && (!flag3 || !flag2))
					{
						flag = false;
						break;
					}
				}
			}

			if (flag)
			{
				list.Add(validBingo);
			}
		}

		return list;
	}

	public List<BingoData> ValidateBingo(int cardIndex)
	{
		CardData cardData = Singleton<BingoPop>.Instance.gameController.data.GetCardData(cardIndex);
		if (!savedBingos.ContainsKey(cardIndex))
		{
			savedBingos.Add(cardIndex, new List<BingoData>());
		}

		List<BingoData> list = new List<BingoData>();
		foreach (BingoData validBingo in validBingos)
		{
			if (savedBingos[cardIndex].Contains(validBingo))
			{
				continue;
			}

			bool flag = true;
			for (int i = 0; i < validBingo.rows.Count; i++)
			{
				if (!flag)
				{
					break;
				}

				char[] array = validBingo.rows[i].ToCharArray();
				for (int j = 0; j < array.Length; j++)
				{
					bool flag2 = Singleton<BingoPop>.Instance.gameController.logic.cardLogic.CellValidDaub(cardData, i, j);
					if (VelrilixEnvironment<BingoEnvironment>.Instance.DebugNoCallValidation)
					{
						flag2 = Singleton<BingoPop>.Instance.gameController.logic.cardLogic.CellDaubState(cardData, i, j) != CardCellData.State.Blank;
					}

					if (array[j] == 'X' && !flag2)
					{
						flag = false;
						break;
					}
				}
			}

			if (flag)
			{
				list.Add(validBingo);
			}
		}

		return list;
	}
}
