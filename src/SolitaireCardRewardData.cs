using System;

/// <summary>
/// A card that gives you a reward when put to the foundation. Appears face up in the tableau.
/// </summary>
public class SolitaireCardRewardData
{
    /// <summary>
    /// The card's rank, in most cases you only need to reveal rank to tell the player which reward they have.
    /// </summary>
	public Rank rank;
    /// <summary>
    /// The card reward type of which reward the player will get when this card is put to the foundation.
    /// </summary>
	public SolitaireCardRewardType rewardType;
    /// <summary>
    /// Indicates if the reward has already been claimed. Since this is the data object and is shared amongst all of the controllers involved, a reward is only claimed once.
    /// </summary>
	public bool claimed;
    
    protected SolitaireCardRewardData(SolitaireCardRewardData data)
    {
        this.rank = data.rank;
        this.rewardType = data.rewardType;
        this.claimed = data.claimed;
    }

    public SolitaireCardRewardData(Rank aRank, SolitaireCardRewardType aPowerupType)
	{
		rank = aRank;
		rewardType = aPowerupType;
		claimed = false;
	}

    public virtual SolitaireCardRewardData Clone()
    {
        return new SolitaireCardRewardData(this);
    }

	/// <summary>
	/// This is called when (if) a card with this reward is added to the foundation.
	/// </summary>
	public void OnAddCardToFoundation()
	{
		claimed = true;
	}

	public string GetName()
	{
		return ((int)rank) + "s " + rewardType.ToString().ToUpperFirstCharacter();
	}

    public virtual string GetItemKey()
    {
        switch (rewardType)
        {
            case SolitaireCardRewardType.cherry:
                return "tokens";
            case SolitaireCardRewardType.puzzle:
                return "puzzle";
            case SolitaireCardRewardType.xp:
                return "xp";
            default:
                return String.Empty;
        }
    }
}
