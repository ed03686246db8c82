// The game's own: a card on the game summary showing one kind of winnings; holds the rewards it pays into the wallet and its medals.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class GameSummaryCardView : MonoBehaviour
{
	public Image flashSprite;
	public Transform animationTransform;
	public Animator starsAnimator;
	public Transform[] medalTransforms = new Transform[0];

	public List<GameObject> medals = new List<GameObject>();
	public List<GameObject> animatedRewards = new List<GameObject>();
	public List<ContextualGameRewardDataElement> rewards = new List<ContextualGameRewardDataElement>();

	public int rewardCount;
	public string collectibleParticleImage;
	public int tokensToReward;
	public int cashToReward;
	public int xpToReward;
	public float spacingGap = 20f;

	public abstract void Initialize(GameObject parent, Transform startingTransform);

	/// <summary>
	/// Puts the card among the summary's cards, starting from the given place.
	/// </summary>
	protected void AddToParent(GameObject parent, Transform startingTransform)
	{
		transform.SetParent(parent.transform, false);
		transform.position = startingTransform.position;
		transform.SetAsLastSibling();
	}

	/// <summary>
	/// Adds a reward to the card; where payToWallet is set, its cherries, coins and experience fly to the wallet from this card.
	/// </summary>
	public void AddReward(ContextualGameRewardDataElement reward, bool payToWallet)
	{
		rewards.Add(reward);
		if (!payToWallet)
		{
			return;
		}

		switch (reward.item)
		{
		case "tokens":
			tokensToReward += reward.quantity;
			break;
		case "cash":
			cashToReward += reward.quantity;
			break;
		case "xp":
			xpToReward += reward.quantity;
			break;
		}
	}

	/// <summary>
	/// The distance from this card to the next in the summary's row.
	/// </summary>
	public float Spacing()
	{
		return this.GetRectTransform().rect.width + spacingGap;
	}

	public virtual void AnimateStars()
	{
		starsAnimator.SetTrigger("Animate");
	}
}
