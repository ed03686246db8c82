/*
 * Solitaire card that adds pile links, wild-suit state and reward state to PlayingCard. It
 * forwards face changes, rewards, foundation arrivals and undos to an optional behaviour, and each
 * forward is skipped when no behaviour was given.
 */
using System;

[Serializable]
public class SolitairePlayingCard : PlayingCard
{
	[NonSerialized]
	public SolitaireCardPile cardPile;
	[NonSerialized]
	public SolitairePlayingCard childCard;

	public ISolitairePlayingCardBehaviour behaviour;

	public bool WildSuit { get; private set; }
	public SolitaireCardRewardData rewardData { get; private set; }

	public SolitairePlayingCard(ISolitairePlayingCardBehaviour aBehaviour,Suit aSuit, Rank aRank)
	{
		Initialize (aSuit, aRank);
		this.behaviour = aBehaviour;
		if(this.behaviour != null)
		{
			this.behaviour.Initialize (this);
		}
	}

	public override void SetFaceUp (bool aFaceUp)
	{
		base.SetFaceUp(aFaceUp);
		if(this.behaviour != null)
		{
			// The card-animation config flag decides whether the flip is animated.
			this.behaviour.SetFaceUp(aFaceUp,SolitaireConfigValues.ShowCardAnimations);
		}
	}

	public void SetSuitWild()
	{
		this.WildSuit = true;
		if(this.behaviour != null)
		{
			this.behaviour.SetSuitWild();
		}
	}

	public void SetCardReward(SolitaireCardRewardData aCardRewardData)
	{
		if(this.behaviour != null)
		{
			// The behaviour receives the passed reward object, while the card stores the result of
			// Clone.
			this.behaviour.SetCardReward(aCardRewardData);
		}
		this.rewardData = aCardRewardData.Clone ();
	}

	public void OnCardMovedToFoundation()
	{
		if(this.behaviour != null)
		{
			this.behaviour.OnCardMovedToFoundation();
		}
		// Only cards with attached reward data notify it when they reach a foundation.
		if(rewardData != null)
		{
			rewardData.OnAddCardToFoundation();
		}

	}
	
	public void OnUndo(SolitaireCardMove move)
	{
		if(this.behaviour != null)
		{
			this.behaviour.OnUndo(move);
		}
	}
}
