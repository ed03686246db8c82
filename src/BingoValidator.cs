/*
 * Checks bingo cards against a stage's winning patterns and remembers which patterns each card has
 * already claimed. The constructor parses the patterns once from the stage's semicolon-separated
 * pattern text into row masks, where 'X' marks a required cell. Both ValidateBingo overloads
 * return the unclaimed patterns a card now satisfies without recording them. A caller must pass
 * each result to ClaimBingo, or the same pattern is reported again on the next check. savedBingos
 * is keyed by card index and shared by the validation, claim and lookup methods.
 */
using System.Collections.Generic;

public class BingoValidator
{
	/// <summary>
	/// Pattern rows are strings read by character position, so rows[i][j] describes card cell (i,
	/// j).
	/// </summary>
	public class BingoData
	{
		public List<string> rows;
		// A player's bingo: the card it was made on and its place among the round's bingos.
		public int cardIndex;
		public int rank;

		/// <summary>
		/// Built on the first read of cellList and never rebuilt, so rows edited afterwards are not
		/// reflected in it.
		/// </summary>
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

		/// <summary>
		/// Collects a (row, column) pair for every 'X'; rows "X." and ".X" give (0,0) and (1,1).
		/// </summary>
		private void UpdateCellList()
		{
			_cellList = new List<KeyValuePair<int, int>>();
			for (int i = 0; i < rows.Count; i++)
			{
				char[] rowMask = rows[i].ToCharArray();
				for (int j = 0; j < rowMask.Length; j++)
				{
					if (rowMask[j] == 'X')
					{
						_cellList.Add(new KeyValuePair<int, int>(i, j));
					}
				}
			}
		}

		/// <summary>
		/// This is an equality test, not an ordering: it is true only when both have the same row
		/// count and every row string is equal.
		/// </summary>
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

	/// <summary>
	/// Maps a card index to the patterns already claimed on that card. Either ValidateBingo
	/// overload or ClaimBingo creates the entry empty, so GetBingosForCard returns null only for
	/// cards that none of them has touched.
	/// </summary>
	private Dictionary<int, List<BingoData>> savedBingos;

	private List<BingoData> validBingos;

	public BingoValidator(string stageRef = null)
	{
		if (stageRef.IsNullOrEmpty())
		{
			stageRef = GameController.CurrentStage().stageRef;
		}

		// Loaded once, so a later change to the stage's pattern text needs a new validator.
		validBingos = GetBingoDataForStageKey(stageRef);
		savedBingos = new Dictionary<int, List<BingoData>>();
	}

	public static List<BingoData> GetBingoDataForStageKey(string stageKey)
	{
		StageData stageData = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(stageKey);
		List<BingoData> bingos = new List<BingoData>();

		if (stageData.bingoPatterns != null)
		{
			List<string> patterns;

			// High-stakes patterns replace the normal ones only in high_stakes mode, and only when
			// bingoPatterns is also set, because that null check guards this whole block.
			if (stageData.Mode().key == "high_stakes" && stageData.highStakesBingoPatterns != null)
			{
				patterns = new List<string>(stageData.highStakesBingoPatterns.Split(';'));
			}
			else
			{
				patterns = new List<string>(stageData.bingoPatterns.Split(';'));
			}

			foreach (string pattern in patterns)
			{
				// Blank patterns and blank rows are dropped, so "X,X;;" yields one pattern of two
				// rows.
				string trimmedPattern = pattern.Trim();
				if (!trimmedPattern.IsNullOrEmpty())
				{
					BingoData bingoData = new BingoData();
					bingoData.rows = new List<string>();

					foreach (string row in new List<string>(trimmedPattern.Split(',')))
					{
						string trimmedRow = row.Trim();
						if (!trimmedRow.IsNullOrEmpty())
						{
							bingoData.rows.Add(trimmedRow);
						}
					}

					bingos.Add(bingoData);
				}
			}
		}

		return bingos;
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

		// There is no duplicate check, so claiming the same pattern twice stores it twice.
		savedBingos[cardIndex].Add(bingoData);
	}

	/// <summary>
	/// Returns each pattern not yet claimed on this card whose every 'X' cell is daubed and either
	/// has a called number or is a free daub. Cells outside the mask are read but ignored, and a
	/// pattern with no 'X' matches any card. Nothing is claimed here.
	/// </summary>
	public List<BingoData> ValidateBingo(int cardIndex, BingoCard card, List<int> calledNumbers)
	{
		if (!savedBingos.ContainsKey(cardIndex))
		{
			savedBingos.Add(cardIndex, new List<BingoData>());
		}

		List<BingoData> newBingos = new List<BingoData>();
		foreach (BingoData validBingo in validBingos)
		{
			// BingoData has no Equals override, so List.Contains compares by reference and skips
			// only the same instances that were taken from validBingos.
			if (savedBingos[cardIndex].Contains(validBingo))
			{
				continue;
			}

			bool matches = true;
			for (int i = 0; i < validBingo.rows.Count; i++)
			{
				if (!matches)
				{
					break;
				}

				char[] rowMask = validBingo.rows[i].ToCharArray();
				for (int j = 0; j < rowMask.Length; j++)
				{
					bool daubed = card.IsCellDaubed(i, j);
					int cellNumber = card.GetCellNumber(i, j);
					bool called = calledNumbers.Contains(cellNumber);
					if (!called)
					{
						called = card.IsFreeDaub(i, j);
					}

					// With this debug flag set, only the daub is required.
					if (VelrilixEnvironment<BingoEnvironment>.Instance.DebugNoCallValidation)
					{
						called = true;
					}

					if (rowMask[j] == 'X' && (!called || !daubed))
					{
						matches = false;
						break;
					}
				}
			}

			if (matches)
			{
				newBingos.Add(validBingo);
			}
		}

		return newBingos;
	}

	/// <summary>
	/// Uses the same matching as the overload above, but judges each cell with the card logic's
	/// CellValidDaub, so an override of that method changes what counts.
	/// </summary>
	public List<BingoData> ValidateBingo(int cardIndex)
	{
		CardData cardData = Singleton<BingoPop>.Instance.gameController.data.GetCardData(cardIndex);
		if (!savedBingos.ContainsKey(cardIndex))
		{
			savedBingos.Add(cardIndex, new List<BingoData>());
		}

		List<BingoData> newBingos = new List<BingoData>();
		foreach (BingoData validBingo in validBingos)
		{
			if (savedBingos[cardIndex].Contains(validBingo))
			{
				continue;
			}

			bool matches = true;
			for (int i = 0; i < validBingo.rows.Count; i++)
			{
				if (!matches)
				{
					break;
				}

				char[] rowMask = validBingo.rows[i].ToCharArray();
				for (int j = 0; j < rowMask.Length; j++)
				{
					bool validDaub = Singleton<BingoPop>.Instance.gameController.logic.cardLogic.CellValidDaub(cardData, i, j);
					if (VelrilixEnvironment<BingoEnvironment>.Instance.DebugNoCallValidation)
					{
						// Under the debug flag any non-Blank state counts, including a Daub whose
						// number was not called.
						validDaub = Singleton<BingoPop>.Instance.gameController.logic.cardLogic.CellDaubState(cardData, i, j) != CardCellData.State.Blank;
					}

					if (rowMask[j] == 'X' && !validDaub)
					{
						matches = false;
						break;
					}
				}
			}

			if (matches)
			{
				newBingos.Add(validBingo);
			}
		}

		return newBingos;
	}
}
