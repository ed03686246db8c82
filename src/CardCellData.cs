/*
 * Holds one bingo card cell: its number, daub state, pending rewards and a placement weight. The
 * owning CardData compares these weights across blank cells. Setting the state or adding a reward
 * recomputes the weight. State changes and power-up reward additions are announced through the KV
 * notifier. On a valid daub, AwardRewards moves pending rewards onto the card, holding an instant
 * bingo reward until last, and records them once for GetRewardsToVisualize.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardCellData {

	/// <summary>
	/// An empty blank cell scores highest. A daubed cell scores -1, below the -1 starting value of
	/// CardData's highest-score search. lowest and highest track the reward values seen so far.
	/// </summary>
	public class CellPlacementWeight {
		public const float EMPTY = 10000f;
		public const float PUZZLE = 70f;
		public const float HIDDEN_OBJECT = 66f;
		public const float COLLECTION = 65f;
		public const float REWARD = 30f;
		public const float LAST_NUMBER = 1f;
		public const float DAUBED = -1f;
		public float? weight;
		public float? lowest;
		public float? highest;
	}

	public enum KV {
		State
	}

	public enum Event {
		PowerUpRewardAdded
	}
	
	public KVNotifier kv = new KVNotifier();

	public enum State {
		Blank, Daub, FreeDaub, Unset = Blank
	}
	
	public CardData card;
	public int row, column;
	public int number;				//number on card
	public bool hasBeenDaubed;
	public bool hasBeenDaubedCorrectly;

	private CardCellData.CellPlacementWeight cellPlacementWeight;
	private State _state;
	private List<ContextualGameRewardData> gameRewards;
	private List<ContextualGameRewardData> awardedRewards;
	
	public CardCellData(CardData card, int row, int column) {
		this.cellPlacementWeight = new CellPlacementWeight();
		this.gameRewards = new List<ContextualGameRewardData>(); 
		this.awardedRewards = new List<ContextualGameRewardData>();
		this.card = card;
		this.row = row;
		this.column = column;
		this.number = 0;
		this.state = State.Blank;
	}

	public State state {
		get { return _state; }
		set {
			// _state is passed by ref to the notifier, and the weight is recomputed afterwards so
			// it matches the new state.
			kv.UpdateKV(this, KV.State, ref _state, value);
			UpdateCellPlacementWeight();
		}
	}

	/// <summary>
	/// Reads weight.Value. It is always set here, because the constructor's state assignment
	/// already ran UpdateCellPlacementWeight.
	/// </summary>
	public float placementWeight {
		get {
			return this.cellPlacementWeight.weight.Value;
		}
	}

	/// <summary>
	/// fromPowerUp only decides whether PowerUpRewardAdded is raised; the reward is stored and
	/// weighed either way.
	/// </summary>
	public void AddReward(ContextualGameRewardData gameRewardData, bool fromPowerUp = false) {
		this.gameRewards.Add(gameRewardData);
		this.UpdateCellPlacementWeight();
		if (fromPowerUp){
			this.kv.NotifyEventObservers(this, Event.PowerUpRewardAdded);
		}
	}

	/// <summary>
	/// Non-blank cells get DAUBED, and lastNumberCalled gives LAST_NUMBER. Otherwise only bundle[0]
	/// of each reward is read. With no non-null values the cell is EMPTY, with one value it takes
	/// that value, and with several it takes the spread. Example: 70 and 30 give 40.
	/// </summary>
	public void UpdateCellPlacementWeight(bool lastNumberCalled = false) {
		if(this._state != CardCellData.State.Blank) {
			this.cellPlacementWeight.weight = CellPlacementWeight.DAUBED;
			return;
		}
		if(lastNumberCalled == true) {
			this.cellPlacementWeight.weight = CellPlacementWeight.LAST_NUMBER;
			return;
		}
		int rewardCount = 0;
		for(int rewardindex = 0; rewardindex < gameRewards.Count; rewardindex++) {
			float? rewardPlacementWeight = this.gameRewards[rewardindex].bundle[0].GetCellPlacementValue();
			if(rewardPlacementWeight != null) {
				rewardCount++;
				if(this.cellPlacementWeight.highest == null) {
					this.cellPlacementWeight.highest = rewardPlacementWeight;
				}
				if(this.cellPlacementWeight.lowest == null) {
					this.cellPlacementWeight.lowest = rewardPlacementWeight;
				}
				if(rewardPlacementWeight > this.cellPlacementWeight.highest) {
					this.cellPlacementWeight.highest = rewardPlacementWeight;
				} else if(rewardPlacementWeight < this.cellPlacementWeight.lowest) {
					this.cellPlacementWeight.lowest = rewardPlacementWeight;
				}
			}
		}
		if(rewardCount == 0) {
			this.cellPlacementWeight.weight = CellPlacementWeight.EMPTY;
		} else if (rewardCount == 1) {
			this.cellPlacementWeight.weight = this.cellPlacementWeight.highest;
		} else {
			this.cellPlacementWeight.weight = this.cellPlacementWeight.highest - this.cellPlacementWeight.lowest;
		}
	}

	/// <summary>
	/// Rewards are released for a FreeDaub, or for a Daub whose number was called or whose stage
	/// mode disallows incorrect daubs; any other case leaves them pending.
	/// </summary>
	public void AwardRewards(State state) {
		if(this.gameRewards.Count > 0) {
			if (state == State.Daub && (BingoPop.Instance.gameController.data.NumberCalled(this.number) || !GameController.CurrentStage().Mode().allowIncorrectDaubs) || state == State.FreeDaub) {
				ContextualGameRewardData instantBingo = null;
				foreach(ContextualGameRewardData gameRewardData in this.gameRewards) {
					if(BingoPop.Instance.gameController.data.state == GameData.State.ExtraCalls) {
						gameRewardData.isThreeMoreCalls = true;
						foreach(ContextualGameRewardDataElement element in gameRewardData.bundle) {
							element.isThreeMoreCalls = true;
						}
					}
					foreach(ContextualGameRewardDataElement element in gameRewardData.bundle) {
						// If several rewards contain an instant bingo element, the last one found
						// is the one held back.
						if(element.type == "game" && element.item == "instant_bingo") {
							instantBingo = gameRewardData;
						}
					}
				}
				// Every reward is recorded for visualising, but the instant bingo reward is added
				// to the card after the others.
				foreach(ContextualGameRewardData gameRewardData in this.gameRewards) {
					if(gameRewardData != instantBingo) {
						card.AddReward(gameRewardData);
					}
					this.awardedRewards.Add(gameRewardData);
				}
				this.gameRewards.Clear();
				if(instantBingo != null) {
					card.AddReward(instantBingo);
				}
			}
		}
	}

	public IEnumerable<ContextualGameRewardData> AllRewards() {
		foreach(ContextualGameRewardData gameRewardData in this.gameRewards) {
			yield return gameRewardData;
		}
	}

	/// <summary>
	/// Copies and then clears the awarded list, so each reward is returned by one call only.
	/// </summary>
	public ContextualGameRewardData[] GetRewardsToVisualize() {
		ContextualGameRewardData[] tempArray = new ContextualGameRewardData[awardedRewards.Count];
		awardedRewards.CopyTo(tempArray);
		awardedRewards.Clear ();
		return tempArray;
	}

	public ContextualGameRewardData LatestReward() {
		if(this.gameRewards.Count > 0) {
			return this.gameRewards[this.gameRewards.Count - 1];
		} else {
			return null;
		}
	}

	public int NumberOfRewards() {
		return this.gameRewards.Count;
	}
	
	public int NumberOfRewardsWithContext(RewardConstants.Context context) {
		int rewardCount = 0;
		foreach(ContextualGameRewardData gameRewardData in this.gameRewards) {
			if(gameRewardData.context == context) {
				rewardCount++;
			}
		}
		return rewardCount;
	}

	public override string ToString() {
		return string.Format ("<CardCellData card: {0} at {1},{2}, number: {3}, state: {4}, reward count: {5}>", card.cardIndex, row, column, this.number, state, this.gameRewards.Count);
	}
}
