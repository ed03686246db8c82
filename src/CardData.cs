/*
 * Models one bingo card as a rows-by-columns grid of CardCellData. The constructor builds the
 * grid, and each cell points back at the card. State, rank and bingo count changes pass through
 * the KV notifier. Cells push released rewards into gameRewards through AddReward, which raises an
 * AddReward event. Counting methods check cell states against the game's called numbers. The
 * placement queries read the weights the cells compute to find the best blank cells.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardData {

	public enum KV {
		State,
		Rank,
		NumBingos
	}
	
	public enum Event {
		AddReward
	}

	public KVNotifier kv = new KVNotifier();

	public int cardIndex { get; protected set; }			//index into current CardDesign.cards
	private int rows, columns;							//card dimensions
	private int _rank;									//initial rank generated from randomizing weighted rank probabilities

	public bool prepared; 							//visual setup - not game data...

	private CardCellData[,] cells;
	/// <summary>
	/// The constructor does not create this list, so it must be assigned before
	/// ValidFoundObjectCount runs.
	/// </summary>
	public List<ContextualGameRewardData> foundObjects;	//for card marked as object

	public enum State { Active, GoodBingo }
	private State _state;

	public List<BingoValidator.BingoData> bingoData;

	public List<ContextualGameRewardData> gameRewards;

	private int _numBingos;
	public int maxBingos;

	public CardData(int cardIndex, int rows, int columns) {
		this.cardIndex = cardIndex;
		this.rows = rows;
		this.columns = columns;

		cells = new CardCellData[rows,columns];
		for(int row = 0; row < this.rows; row++) {
			for(int column = 0; column < this.columns; column++) {
				this.cells[row, column] = new CardCellData(this, row, column);
			}
		}
		this.gameRewards = new List<ContextualGameRewardData>();
	}

	public State state {
		get { return _state; }
		set { kv.UpdateKV(this, KV.State, ref _state, value); }
	}

	public int rank {
		get { return _rank; }
		set { kv.UpdateKV(this, KV.Rank, ref _rank, value); }
	}

	public int numBingos {
		get { return _numBingos; }
		set { kv.UpdateKV(this, KV.NumBingos, ref _numBingos, value); }
	}

	public CardCellData[,] getCells(){
		return this.cells;
	}
	
	public int getRows(){
		return rows;
	}
	
	public int getColumns(){
		return columns;
	}

	/// <summary>
	/// Null entries stay in foundObjects but are not counted.
	/// </summary>
	public int ValidFoundObjectCount() {
		int validCount = 0;
		for(int objindex = 0; objindex < this.foundObjects.Count; objindex++) {
			if(foundObjects[objindex] != null) {
				validCount++;
			}
		}
		return validCount;
	}
	
	/// <summary>
	/// numbers must be at least rows by columns; only that top-left block is copied.
	/// </summary>
	public void DefineCardNumbers(int[,] numbers) {
		for(var row = 0; row < rows; row++) {
			for(var column = 0; column < columns; column++) {
				cells[row, column].number = numbers[row, column];
			}
		}
	}
	
	public void SetCellState(int row, int column, CardCellData.State state){
		this.cells[row,column].state = state;
	}

	/// <summary>
	/// A Daub counts only if its number was called, a FreeDaub always counts, and Blank never does.
	/// </summary>
	public int DaubCount() {
		int daubCount = 0;
		for(int row = 0; row < rows; row++){
			for(int column = 0; column < columns; column++){
				if( (cells[row, column].state == CardCellData.State.Daub && BingoPop.Instance.gameController.data.NumberCalled(cells[row,column].number) ) || 
				   cells[row, column].state == CardCellData.State.FreeDaub){
					daubCount++;
				}
			}
		}
		return daubCount;
	}
	
	public CardCellData GetCellData(int row, int column) {
		return this.cells[row, column];
	}

	/// <summary>
	/// Yields cells row by row, left to right within each row.
	/// </summary>
	public IEnumerable<CardCellData> AllCells() {
		for(var row = 0; row < rows; row++) {
			for(var column = 0; column < columns; column++) {
				yield return GetCellData(row, column);
			}
		}
	}

	public void AddReward(ContextualGameRewardData gameRewardData) {
		this.gameRewards.Add(gameRewardData);
		
		// We trigger the event after the state has been changed.
		this.kv.NotifyEventObservers(this, Event.AddReward);
	}
	
	/// <summary>
	/// Removes only the first reward with that context. Later matches stay, and no match leaves the
	/// list unchanged.
	/// </summary>
	public void RemoveReward(RewardConstants.Context rewardContext) {
		for(int rewardIndex = 0; rewardIndex < this.gameRewards.Count; rewardIndex++) {
			ContextualGameRewardData reward = this.gameRewards[rewardIndex];
			if(reward.context == rewardContext) {
				this.gameRewards.RemoveAt(rewardIndex);
				break;
			}
		}
	}
	
	public ContextualGameRewardData LatestReward() {
		if(this.gameRewards.Count > 0) {
			return this.gameRewards[this.gameRewards.Count - 1];
		} else {
			return null;
		}
	}

	/// <summary>
	/// Counts cells whose number has been called but which are still Blank.
	/// </summary>
	public int MissedDaubCount() {
		int count = 0;
		foreach(CardCellData cell in AllCells()) {
			if(BingoPop.Instance.gameController.data.NumberCalled(cell.number) && cell.state == CardCellData.State.Blank) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Matches by exact float equality among Blank cells only. Passing GetHighestPlacementScore's
	/// result returns every cell tied for the top score.
	/// </summary>
	public List<CardCellData> GetCellsWithPlacementWeight (float weight) {
		List<CardCellData> foundCells = new List<CardCellData>();
		for(int row = 0; row < rows; row++) {
			for(int column = 0; column < columns; column++) {
				if(this.cells[row, column].state == CardCellData.State.Blank && this.cells[row, column].placementWeight == weight) {
					foundCells.Add(this.cells[row, column]);
				}
			}
		}
		return foundCells;
	}
	
	/// <summary>
	/// Starts at -1, so a card with no Blank cells returns -1. Example: blank weights 10000, 40 and
	/// 1 give 10000.
	/// </summary>
	public float GetHighestPlacementScore () {
		float highestPlacementScore = -1f;
		for(int row = 0; row < rows; row++) {
			for(int column = 0; column < columns; column++) {
				if(this.cells[row, column].state == CardCellData.State.Blank && this.cells[row, column].placementWeight > highestPlacementScore) {
					highestPlacementScore = this.cells[row, column].placementWeight;
				}
			}
		}
		return highestPlacementScore;
	}
}
