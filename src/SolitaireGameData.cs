using System;
using System.Collections.Generic;

public class SolitaireGameData
{
	public DateTime startTime = new DateTime (0);
	public int cardGenerationSeed; //For the seed we will want to make sure we use the DateTime.UTC.Ticks which will be the same across categories of people
								   //like web and fb folx
    
    public int earnedTokensFromRewardTiles = 0; //This will used to calculate the total Cherries count for awarding tokens at the end of the game

	public ReferenceType<int> earnedToken = new ReferenceType<int> ();
	public ReferenceType<int> earnedXP = new ReferenceType<int> ();
	public ReferenceType<int> earnedPuzzles = new ReferenceType<int> ();
	public List<string> collectedCollectibles = new List<string>(); //Collectibles will be awarded at the end of the game


	//Totals that will be added at the end of the game for their respective rewards
	//We can use these values to redraw the totals elsewhere
	public int totalPowerupsClaimed = 0;
    public int currentBetPerCard = 1;
	public int currentBetInterval = 0;

	[NonSerialized]
	public List<SolitaireCardRewardData> rewardsToBePlacedOnCards = new List<SolitaireCardRewardData>();


	protected virtual void ClearTotals()
	{
		earnedTokensFromRewardTiles = 0;
		earnedToken.value = 0;
		earnedXP.value = this.GetXPAmountForFinishingGame();
		earnedPuzzles.value = 0;
		totalPowerupsClaimed = 0;
		collectedCollectibles.Clear ();
	}

	public void AddRewardToBePlacedOnCard(SolitaireCardRewardData rewardData)
	{
		if(rewardData.rank <= Rank.king && rewardData.rank >= Rank.ace)
		{
			rewardsToBePlacedOnCards.Add(rewardData);
		}
	}

	public int GetCollectiblesPerCardCount()
	{
		return Math.Max(1,(int)Math.Floor(SolitaireConfigValues.collectiblesCountPerCardMultiplier * currentBetPerCard));
	}

	public virtual void RecalculateRewards(SolitaireCardsController cardsController)
	{
		ClearTotals();

		//This is probably super inefficient
		foreach(var piles in cardsController.cardPilesDict.Values)
		{
			for(var i = 0; i < piles.Count; i++)
			{
				for(var j = 0; j < piles[i].cards.Count; j++)
				{
					if(piles[i].cards[j].rewardData != null && piles[i].cards[j].rewardData.claimed)
					{
						AddCardRewardsToCurrentCounts(piles[i].cards[j].rewardData);
					}
				}
			}
		}
	}

	private void AddCardRewardsToCurrentCounts(SolitaireCardRewardData reward)
	{
		switch(reward.rewardType)
		{
		case SolitaireCardRewardType.cherry:
			this.totalPowerupsClaimed++;
			var tokenDelta = GetTokenAwardAmount();
            earnedToken.value+= tokenDelta;
            earnedTokensFromRewardTiles += tokenDelta;
			break;

		case SolitaireCardRewardType.xp:
			this.totalPowerupsClaimed++;
			earnedXP.value += GetXPAwardAmount();
			break;

		case SolitaireCardRewardType.puzzle:
			earnedPuzzles.value += GetPuzzleAwardAmount();
			break;

		case SolitaireCardRewardType.collection:
			collectedCollectibles.Add (reward.GetItemKey());
			break;
		}
	}

	public int GetCardOnFoundationAwardAmount()
	{
		return Math.Max(1,(int)System.Math.Floor(this.currentBetPerCard * SolitaireConfigValues.cardOnFoundationMultiplier));
	}
	
	public int GetTokenAwardAmount()
	{
		return Math.Max(1,(int)System.Math.Floor(this.currentBetPerCard*SolitaireConfigValues.cherryBonusMultiplier));
	}

	public int GetXPAwardAmount()
	{
		return Math.Max(1,(int)(this.currentBetPerCard*SolitaireConfigValues.xpBonusMultiplier));
	}

	private int GetXPAmountForFinishingGame()
	{
		return Math.Max(1,(int)(this.currentBetPerCard*SolitaireConfigValues.xpForFinishingGameMultiplier));
	}

	public int GetPuzzleAwardAmount()
	{
		return Math.Max(1,(int)System.Math.Ceiling((1+this.currentBetInterval)*SolitaireConfigValues.puzzleAwardMultiplier));
	}
}
