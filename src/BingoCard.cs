/*
 * Builds and runs a five-by-five bingo card. BingoCardData draws each column's numbers from its
 * own block of fifteen and stores cells column first. BingoCard makes one prefab per cell, keyed
 * by number, and puts a reward tile on one random cell. Called numbers and daub powerups all go
 * through OnNumberCalled, which marks the cell and reports it through onCellDaubed. InitCard must
 * run before any lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BingoCardCellData
{
    public int number = -1;
    public int row = -1;
    public int column = -1;
    public bool isDaubed = false;
    public string rewardTileName;
    public int rewardTileQuantity = 0;

    public BingoCardCellData(int num, int _row, int _column)
    {
        number = num;
        row = _row;
        column = _column;
    }
}

public class BingoCardData
{
    public List<List<BingoCardCellData>> columnRowData = new List<List<BingoCardCellData>>();

    /// <summary>
    /// Filled lazily with the five 15-number blocks; GenerateCardNumbers removes drawn numbers from
    /// these same lists.
    /// </summary>
    List<List<int>> allPossibleBingoNumbers = new List<List<int>>();

    public BingoCardData()
    {
    }

    /// <summary>
    /// Returns the cells that carry a reward tile name, in column then row order; with bOnlyDaubed
    /// set it keeps only daubed ones. Returns an empty list when none match.
    /// </summary>
    public List<BingoCardCellData> GetRewardTileCells(bool bOnlyDaubed = false)
    {
        List<BingoCardCellData> foundCells = new List<BingoCardCellData>();

        foreach (List<BingoCardCellData> column in columnRowData)
        {
            foreach (BingoCardCellData cell in column)
            {
               if(!string.IsNullOrEmpty(cell.rewardTileName))
               {
                    if(bOnlyDaubed == true)
                    {
                        if(cell.isDaubed == true)
                        {
                            foundCells.Add(cell);
                        }
                    }else
                    {
                        foundCells.Add(cell);
                    }
               }
            }
        }

        return foundCells;
    }

    /// <summary>
    /// On first use the cache starts a new block whenever i is one past a multiple of 15: 1–15 go
    /// to block 0, 16 opens block 1, and so on up to 61–75 in block 4. A columnID outside 0–4 makes
    /// the indexer throw.
    /// </summary>
    public List<int> GetNumbersForColum(int columnID)
    {
        if (allPossibleBingoNumbers.Count == 0)
        {
            int range = 0;
            for (int i = 1; i <= 75; i++)
            {
                if (i > 1 && i % 15 == 1) //if this is the start of a new set, add a new List to allPossibleBingoNumbers
                {
                    range++;
                }
                if (allPossibleBingoNumbers.Count <= range)
                {
                    allPossibleBingoNumbers.Add(new List<int>());
                }
                allPossibleBingoNumbers[range].Add(i);
            }
        }
        return allPossibleBingoNumbers[columnID];
    }

	/// <summary>
	/// Draws rowCount distinct numbers per column without replacement, so no number repeats on the
	/// card and a column can hold at most 15 rows. Cells are stored as columnRowData[column][row].
	/// </summary>
	public void GenerateCardNumbers(int rowCount, int columnCount)
    {
        for (int i = 0; i < columnCount; ++i)
        {
            List<int> bingoNumbers = GetNumbersForColum(i);
            for (int j = 0; j < rowCount; j++)
            {
                if (columnRowData.Count <= i)
                {
                    columnRowData.Add(new List<BingoCardCellData>());
                }
                int number = bingoNumbers[UnityEngine.Random.Range(0, bingoNumbers.Count)];
                bingoNumbers.Remove(number);
                columnRowData[i].Add(new BingoCardCellData(number, j, i));
            }
        }
    }
}

public class BingoCard : MonoBehaviour
{
    public enum PowerupType
    {
        None,
        SingleDaub,
        DoubleDaub
    }

    public GameObject NumberGrid;
    public GameObject BingoCellPrefab;
    private Dictionary<int, BingoCardCell> cells = new Dictionary<int, BingoCardCell>();
    public BingoCardData cardData = null;
    public Action<BingoCardCellData> onCellDaubed;
    

    /// <summary>
    /// Tears down the previous cells, deals a fresh card, creates one prefab per number and places
    /// one reward tile. A new BingoCardData each time also gives a fresh number cache.
    /// </summary>
    public void InitCard()
    {
        foreach (int number in cells.Keys)
        {
            // Destroy only schedules removal, so the old objects may linger until the frame ends,
            // but the map is cleared at once.
            GameObject.Destroy(cells[number].gameObject);
        }
        cells.Clear();

        cardData = new BingoCardData();
        cardData.GenerateCardNumbers(5, 5);

        for (int column = 0; column < cardData.columnRowData.Count; column++)
        {
            for (int row = 0; row < cardData.columnRowData[column].Count; row++)
            {
                int number = cardData.columnRowData[column][row].number;
                BingoCardCell cell = null; 

                // Numbers are unique across the card, so each one gets its own prefab instance.
                if (!cells.ContainsKey(number))
                {
                    GameObject cellObj = GameObject.Instantiate(BingoCellPrefab);
                    cellObj.transform.SetParent(NumberGrid.transform, false);
                    cellObj.SetActive(true);
                    cell = cellObj.GetComponent<BingoCardCell>();
                    cells.Add(number, cell);
                }
                cell = cells[number];
                cell.SetCardData(cardData.columnRowData[column][row]);
            }
        }

        AddRewardTile(cardData, "tokens", 1);
    }

    /// <summary>
    /// Picks a random column and row and marks that cell with the reward. It finds the view through
    /// cells, so the map must already be filled for this card.
    /// </summary>
    protected void AddRewardTile(BingoCardData cardData, string itemString, int quantity)
    {
        if(cardData.columnRowData.Count > 0)
        {
            int column = UnityEngine.Random.Range(0, cardData.columnRowData.Count);
            if(cardData.columnRowData[column].Count > 0)
            {
                int row = UnityEngine.Random.Range(0, cardData.columnRowData[column].Count);

                BingoCardCellData cell = cardData.columnRowData[column][row];

                BingoCardCell cardCell = cells[cell.number];

                cell.rewardTileName = itemString;
                cell.rewardTileQuantity = quantity;
                cardCell.SetRewardImage(itemString);
            }
        }
    }

    /// <summary>
    /// Draws random numbers from the cell map and drops daubed ones until an undaubed one turns up.
    /// With no cells it returns -1. When every cell is daubed it returns the last number tried, and
    /// OnNumberCalled then leaves that cell alone.
    /// </summary>
    int GetRandomAvailableCell()
    {
        List<int> cellTags = new List<int>();
        cellTags.AddRange(cells.Keys);

        int ret = -1;
        while (cellTags.Count > 0)
        {
            ret = cellTags[UnityEngine.Random.Range(0, cellTags.Count)];
            if (cells[ret].IsDaubed() == false)
            {
                return ret;
            }
            cellTags.Remove(ret);
        }

        return ret;
    }
        

    public bool IsCellDaubed(int row, int column)
    {
        int number = GetCellNumber(row, column);
        return cells[number].IsDaubed();
    }

    /// <summary>
    /// The data is indexed column first, so the arguments are read in swapped order.
    /// </summary>
    public int GetCellNumber(int row, int column)
    {
        return cardData.columnRowData[column][row].number;
    }
        
    public void SetLockedCell(int row, int column, float delay, int bingoCount)
    {
        int number = GetCellNumber(row, column);
        cells[number].OnBingo(delay, bingoCount);
    }

    /// <summary>
    /// True when the stored number is negative, which is the unset value that cells start with.
    /// </summary>
    public bool IsFreeDaub(int row, int column)
    {
        return (GetCellNumber(row, column) < 0);
    }

    /// <summary>
    /// Returns true for either daub powerup even when no cell could be daubed, and false for None.
    /// For DoubleDaub the second draw runs after the first cell has been marked.
    /// </summary>
    public bool OnPowerupCalled(PowerupType powerup)
    {
        switch (powerup)
        {
            case PowerupType.SingleDaub:
                {
                    int daubRandom = GetRandomAvailableCell();
                    if (daubRandom >= 0)
                    {
                        OnNumberCalled(daubRandom);
                    }
                }
                break;
            case PowerupType.DoubleDaub:
                {
                    for(int i = 0; i < 2; ++i)
                    {
                        int daubRandom = GetRandomAvailableCell();
                        if (daubRandom >= 0)
                        {
                            OnNumberCalled(daubRandom);
                        }
                    }
                }
                break;
            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Marks the cell with this number and fires onCellDaubed with its data only on a new daub.
    /// Unknown or already daubed numbers return false and fire nothing.
    /// </summary>
    public bool OnNumberCalled(int number)
    {
        bool daubed = false;
        if (cells.ContainsKey(number))
        {
            BingoCardCell cell = cells[number];
            if (cell.IsDaubed() == false)
            {
                cell.SetDaubed(true);
                int row = cell.GetRow();
                int column = cell.GetColumn();
                BingoCardCellData data = cardData.columnRowData[column][row];

                if (onCellDaubed != null)
                {
                    onCellDaubed(data);
                }
                daubed = true;
            }
        }

        return daubed;
    }

    void CheckForBingo()
    {
    }

    void Update()
    {
    }
}
