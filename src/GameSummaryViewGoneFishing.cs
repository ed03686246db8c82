/*
 * Builds the end-of-round summary for a fishing stage. It turns each player card's hidden-object
 * rewards into sorted fish collection cards and logs the catch. It then fills the mini star
 * progress bar, and it can open the milestone window once every reward has finished animating.
 * Fish cards animate in ahead of the ordinary winnings and are laid out in a horizontal scroll
 * strip that scrolls along as they arrive. State passes between the build step and the logging
 * call through the fish view list and the coin total.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameSummaryViewGoneFishing : GameSummaryView
{
	/// <summary>
	/// Maps the rarity text shown on a card to its sort rank. Every rarity string a card can
	/// display must be a key here, or the sort's lookup throws.
	/// </summary>
	public static Dictionary<string, int> RaritySortKeys = new Dictionary<string, int>
	{
		{ "Common", 1 },
		{ "Uncommon", 2 },
		{ "Rare", 3 },
		{ "Very Rare", 4 },
		{ "Legendary", 5 }
	};

	public static string GameSummaryViewGoneFishingPrefab = "Prefabs/LobbyView/GameSummaryViewGoneFishing";

	public GameObject GoneFishingCollectionCardPrefab;

	public GoneFishingMiniProgress ProgressBar;

	/// <summary>
	/// Holds the fish collection cards for this summary. It is rebuilt on each build and queued to
	/// animate before the regular winnings.
	/// </summary>
	protected GameSummaryCardViewController fishWinningsViews = new GameSummaryCardViewController();

	/// <summary>
	/// Sum of the "cash" perk quantities found on fish rewards. It is reset and refilled by
	/// BuildFishWinningsViews and read only for the rewards log.
	/// </summary>
	private int totalCoinsFromFishForLogs;

	public static GameSummaryViewGoneFishing InstantiateWindowView()
	{
		GameSummaryViewGoneFishing item = (GameSummaryViewGoneFishing)WindowController.InstantiateWindowView(GameSummaryViewGoneFishingPrefab, ViewDescriptionHelper.GetView("GameSummaryViewGoneFishing"), -1, WindowView.WindowTheme.GoneFishing);
		item.Initialize();
		// This flag sends the fish cards through the scroll-strip path of AnimateWinningsIconsIn
		// instead of the base layout.
		item.fishWinningsViews.animateToScrollRect = true;
		// The wallet is held open (30f) while the rewards animate in; the chain of the last fish
		// card force-closes it.
		Singleton<BingoPop>.Instance.rewardWalletController.KeepWalletOpen(30f);
		return item;
	}

	public override void InstantiateThemedTotalEarnedBar()
	{
		totalEarnedBar = Object.Instantiate(Resources.Load<GameObject>(GameSummaryView.totalEarnedBarGoneFishingPrefabPath)).GetComponent<GameSummaryTotalEarnedBar>();
		theme = "GoneFishing";
		totalEarnedBar.transform.SetParent(totalEarnedBarContainer, false);
		totalEarnedBar.GetRectTransform().sizeDelta = new Vector2(totalEarnedBarContainer.rect.width, totalEarnedBarContainer.rect.height);
		totalEarnedBar.transform.localPosition = Vector2.zero;
	}

	// The base summary builds a solitaire round's winnings; this one, the fishing round's (its fish and stars).
	protected override void CalculateEarningsAndBuildWinningsViewsSOLITAIRE()
	{
		CalculateEarningsAndBuildWinningsViews();
	}

	protected override void CalculateEarningsAndBuildWinningsViews()
	{
		GameDataGoneFishing current = (GameDataGoneFishing)Singleton<BingoPop>.Instance.gameController.data;
		// Fish views are built first so that totalCoinsFromFishForLogs and the card count are
		// current when the log call below reads them.
		BuildFishWinningsViews();
		totals["stars"] = 0;
		int starCount = GoneFishinStarProgressBar.GetStarCount();
		// New stars are today's total minus the total before the round. For example, 7 now against
		// 4 before gives 3.
		int newStars = starCount - current.previousStarCount;
		totals["stars"] = newStars;
		Singleton<BingoPop>.Instance.gameController.data.log.RecordGoneFishingRewards(stage.collectionGroupName, fishWinningsViews.cardViews.Count, newStars, totalCoinsFromFishForLogs, current.baitType);
		base.CalculateEarningsAndBuildWinningsViews();
		// The bar starts at the star count before the round. AnimateToTarget is reached only when
		// stars were gained, thanks to the short-circuit, and it returns true when the new total
		// enters a new reward level. In that case the milestone window waits until the reward
		// animations finish.
		ProgressBar.SetPrize(current.previousStarCount);
		if (newStars > 0 && ProgressBar.AnimateToTarget(starCount))
		{
			OnFinishAnimatingRewardsCalled += ShowMilestoneEarned;
		}
	}

	private void ShowMilestoneEarned()
	{
		// The handler unsubscribes itself before acting, so the milestone window opens at most
		// once per subscription.
		OnFinishAnimatingRewardsCalled -= ShowMilestoneEarned;
		GoneFishingMilestoneRedeemView.InstantiateWindowView(stage.stageRef, false).Show();
	}

	public override void SortWinningsAnimations()
	{
		// Fish cards play first, and only when there are any, so an empty fish list never reaches
		// the scroll-strip animation. The ordinary winnings always follow.
		allWinningsAnimations.Clear();
		if (fishWinningsViews.cardViews.Count > 0)
		{
			allWinningsAnimations.Enqueue(fishWinningsViews);
		}
		allWinningsAnimations.Enqueue(winningsViews);
	}

	protected void BuildFishWinningsViews()
	{
		GameDataGoneFishing gameDataGoneFishing = (GameDataGoneFishing)Singleton<BingoPop>.Instance.gameController.data;
		string rewardGroup = stage.goneFishinStageData.GetRewardGroup(gameDataGoneFishing.baitType);
		// Only items in the fish table of the reward group for this round's bait count as fish.
		// Hidden-object items outside that table are skipped.
		Dictionary<string, RewardData> dictionaryOfAllFish = GoneFishingCollectionView.GetDictionaryOfAllFish(rewardGroup);
		fishWinningsViews.cardViews.Clear();
		totalCoinsFromFishForLogs = 0;
		for (int i = 0; i < Singleton<BingoPop>.Instance.gameController.data.numPlayerCards; i++)
		{
			CardData cardData = Singleton<BingoPop>.Instance.gameController.data.GetCardData(i);
			foreach (ContextualGameRewardData gameReward in cardData.gameRewards)
			{
				// One collection card is made per reward bundle. It is created lazily the first
				// time a fish or perk element calls for it.
				GoneFishingCollectionCard goneFishingCollectionCard = null;
				bool hasFish = false;
				foreach (ContextualGameRewardDataElement element in gameReward.bundle)
				{
					if (element.context == RewardConstants.Context.HiddenObject)
					{
						if (!dictionaryOfAllFish.ContainsKey(element.item))
						{
							continue;
						}
						if (goneFishingCollectionCard == null)
						{
							goneFishingCollectionCard = Object.Instantiate(GoneFishingCollectionCardPrefab).GetComponent<GoneFishingCollectionCard>();
						}
						Item item = Singleton<BingoPop>.Instance.itemCatalogue.GetItem(element.item);
						// A fish missing from the item catalogue does not mark the card as holding
						// a fish, even though the card was already created for it.
						if (item != null)
						{
							hasFish = true;
							goneFishingCollectionCard.SetFish(stage, item, element.item, dictionaryOfAllFish[element.item], element.quantity);
						}
					}
					else if (element.context == RewardConstants.Context.HiddenObjectPerk)
					{
						if (goneFishingCollectionCard == null)
						{
							goneFishingCollectionCard = Object.Instantiate(GoneFishingCollectionCardPrefab).GetComponent<GoneFishingCollectionCard>();
						}
						// Only "cash" perks add to the logged coin total. Every perk, cash or not,
						// is still added to the card.
						if (element.item == "cash")
						{
							totalCoinsFromFishForLogs += element.quantity;
						}
						goneFishingCollectionCard.AddReward(element, true);
					}
				}
				// Cards that got no fish, for example a bundle with only a cash perk, are
				// destroyed instead of shown.
				if (goneFishingCollectionCard != null && hasFish)
				{
					fishWinningsViews.cardViews.Add(goneFishingCollectionCard);
				}
				else if (goneFishingCollectionCard != null)
				{
					Object.Destroy(goneFishingCollectionCard.gameObject);
				}
			}
		}
		SortFishWinningViewsByRarityAndFishType();
		foreach (GameSummaryCardView cardView in fishWinningsViews.cardViews)
		{
			factory.InitializeView(cardView);
			// The flash sprite's alpha is cleared so every card starts with its flash hidden.
			Color color = cardView.flashSprite.color;
			cardView.flashSprite.color = new Color(color.r, color.g, color.b, 0f);
		}
		// This must run after the sort, because the running per-fish maximum depends on card
		// order.
		AssignPreviousStarCountsToFishWinningViews();
	}

	private void SortFishWinningViewsByRarityAndFishType()
	{
		// Cards are ordered by rarity rank, then by fish name using string.CompareTo, then by
		// weight rating ascending. Because the comparison reads the text shown on each card, the
		// card text must already be set.
		fishWinningsViews.cardViews.Sort(delegate(GameSummaryCardView x, GameSummaryCardView y)
		{
			GoneFishingCollectionCard firstCard = (GoneFishingCollectionCard)x;
			GoneFishingCollectionCard secondCard = (GoneFishingCollectionCard)y;
			string firstRarity = firstCard.FishRarityText.GetTextComponent().text;
			string secondRarity = secondCard.FishRarityText.GetTextComponent().text;
			if (firstRarity != secondRarity)
			{
				return RaritySortKeys[firstRarity].CompareTo(RaritySortKeys[secondRarity]);
			}
			string firstName = firstCard.FishName.GetTextComponent().text;
			string secondName = secondCard.FishName.GetTextComponent().text;
			if (firstName != secondName)
			{
				return firstName.CompareTo(secondName);
			}
			return firstCard.fishWeightRating.CompareTo(secondCard.fishWeightRating);
		});
	}

	private void AssignPreviousStarCountsToFishWinningViews()
	{
		GameDataGoneFishing gameDataGoneFishing = (GameDataGoneFishing)Singleton<BingoPop>.Instance.gameController.data;
		// The map is copied so the game data's previous quantities stay untouched while the
		// running maxima are updated.
		Dictionary<string, float> dictionary = new Dictionary<string, float>(gameDataGoneFishing.previousFishQuantities);
		for (int i = 0; i < fishWinningsViews.cardViews.Count; i++)
		{
			GoneFishingCollectionCard goneFishingCollectionCard = (GoneFishingCollectionCard)fishWinningsViews.cardViews[i];
			// A card gets a previous star value only when it beats the best weight seen so far for
			// its fish, and that best is then raised. For example, with a stored 2.0 and same-fish
			// cards of 1.5 then 3.0, only the 3.0 card is updated, starting from 2.0's stars.
			// Every card's fish ID must be a key in previousFishQuantities, or the lookup throws.
			if (!(dictionary[goneFishingCollectionCard.fishItemID] >= goneFishingCollectionCard.fishWeightRating))
			{
				goneFishingCollectionCard.SetPreviousFishValue(GoneFishingCollectionCard.GetStarCountFromWeight(dictionary[goneFishingCollectionCard.fishItemID]));
				dictionary[goneFishingCollectionCard.fishItemID] = goneFishingCollectionCard.fishWeightRating;
			}
		}
	}

	protected override void AnimateWinningsIconsIn(GameSummaryCardViewController iconViews)
	{
		if (!iconViews.animateToScrollRect)
		{
			base.AnimateWinningsIconsIn(iconViews);
			return;
		}
		// The content is reset to zero width at the origin, and user scrolling stays off until the
		// last card's chain completes.
		scrollRect.enabled = false;
		scrollRectContent.localPosition = Vector3.zero;
		scrollRectContent.sizeDelta = new Vector2(0f, scrollRectContent.sizeDelta.y);
		for (int i = 0; i < iconViews.cardViews.Count; i++)
		{
			iconViews.cardViews[i].transform.SetParent(scrollRectContent, false);
		}
		itemScale = 1f;
		Vector3 destinationWinningsContainerPosition = winningsContainer.transform.localPosition;
		Vector3 originWinningsContainerPosition = destinationWinningsContainerPosition;
		// The spacing comes from the first card, so at least one card is needed. Take spacing 200
		// and 5 cards: the half spread is 4 × 0.5 × 200 = 400, and the content width is 5 × 200
		// plus 30% of the viewport width.
		float cardSpacing = iconViews.cardViews[0].Spacing() * itemScale;
		float explodeAnimationHalfDistance = (float)(iconViews.cardViews.Count - 1) * 0.5f * cardSpacing;
		scrollRectContent.sizeDelta = new Vector2((float)iconViews.cardViews.Count * cardSpacing + scrollRect.GetRectTransform().rect.width * 0.3f, scrollRectContent.sizeDelta.y);
		// With more than four cards the content starts shifted right by spacing × (count/2 − 2).
		// For 5 cards at spacing 200 that is 500 − 400 = 100.
		if (iconViews.cardViews.Count > 4)
		{
			scrollRectContent.localPosition = new Vector3(scrollRectContent.localPosition.x + cardSpacing * ((float)iconViews.cardViews.Count * 0.5f) - cardSpacing * 2f, scrollRectContent.localPosition.y, scrollRectContent.localPosition.z);
		}
		for (int j = 0; j < iconViews.cardViews.Count; j++)
		{
			BuildHudAnimations(iconViews.cardViews[j]);
			iconViews.cardViews[j].transform.localScale = new Vector3(itemScale, itemScale, 1f);
			// Card j targets the background centre minus the half spread plus j × spacing. With 5
			// cards at spacing 200 that gives −400, −200, 0, 200 and 400 around the centre.
			originWinningsContainerPosition.x = view.background.image.rectTransform.rect.center.x - explodeAnimationHalfDistance + (float)j * cardSpacing;
			GoTween openMoveDistance = null;
			GoTween openSettleDistance = null;
			// Cards after the fourth glide straight to their slot, followed by a short 0.1 s
			// settle. The first four move to 12% of a spacing short of the slot, then settle onto
			// it in the last 14% of the duration.
			if (j > 3)
			{
				openMoveDistance = new GoTween(iconViews.cardViews[j].transform, winningContainerAnimationDuration * 0.9f, new GoTweenConfig().localPosition(new Vector3(originWinningsContainerPosition.x, originWinningsContainerPosition.y, originWinningsContainerPosition.z)).setEaseType(GoEaseType.QuadInOut));
				openSettleDistance = new GoTween(iconViews.cardViews[j].transform, 0.1f, new GoTweenConfig().localPosition(new Vector3(originWinningsContainerPosition.x, originWinningsContainerPosition.y, originWinningsContainerPosition.z)).setEaseType(GoEaseType.QuadIn));
			}
			else
			{
				openMoveDistance = new GoTween(iconViews.cardViews[j].transform, winningContainerAnimationDuration * 0.86f, new GoTweenConfig().localPosition(new Vector3(originWinningsContainerPosition.x - 0.12f * cardSpacing, originWinningsContainerPosition.y, originWinningsContainerPosition.z)).setEaseType(GoEaseType.QuadOut));
				openSettleDistance = new GoTween(iconViews.cardViews[j].transform, winningContainerAnimationDuration * 0.14f, new GoTweenConfig().localPosition(new Vector3(originWinningsContainerPosition.x, originWinningsContainerPosition.y, originWinningsContainerPosition.z)).setEaseType(GoEaseType.QuadIn));
			}
			GoTweenChain containerAnimation = new GoTweenChain();
			// The loop index is copied so that each completion handler sees its own index instead
			// of the final value of j.
			int viewIndex = j;
			openMoveDistance.setOnStartHandler(delegate
			{
				if (Singleton<BingoPop>.Instance != null)
				{
					Singleton<BingoPop>.Instance.audioManager.PlayRandomSound(GameSummaryView.swooshSounds, "sound_effects");
				}
			});
			openMoveDistance.setOnCompleteHandler(delegate
			{
				AnimateRewardCollection(iconViews.cardViews[viewIndex], viewIndex);
			});
			containerAnimation.append(openMoveDistance);
			containerAnimation.append(openSettleDistance);
			// Each card's chain starts j × animationInterval after the first, which staggers the
			// cards.
			containerAnimation.prependDelay((float)j * animationInterval);
			// Only the last card's chain finishes the sequence. It closes the wallet and
			// re-enables scrolling, and it reports completion only when no other winnings group is
			// still queued.
			if (j == iconViews.cardViews.Count - 1)
			{
				containerAnimation.setOnCompleteHandler(delegate
				{
					isAnimating = false;
					Singleton<BingoPop>.Instance.rewardWalletController.ForceCloseRewardWallet(1f);
					scrollRect.enabled = true;
					if (allWinningsAnimations.Count == 0)
					{
						OnFinishAnimatingRewards();
					}
				});
			}
			containerAnimation.play();
			currentChains.Add(containerAnimation);
			// For each card after the fourth, the content scrolls left by one spacing, starting
			// when that card starts, so newly arriving cards stay in view.
			if (j > 3)
			{
				GoTween tween = new GoTween(scrollRectContent, winningContainerAnimationDuration, new GoTweenConfig().localPosition(new Vector3(0f - cardSpacing, 0f, 0f), isRelative: true).setEaseType(GoEaseType.QuadInOut));
				GoTweenChain goTweenChain2 = new GoTweenChain();
				goTweenChain2.append(tween);
				goTweenChain2.prependDelay((float)j * animationInterval);
				goTweenChain2.play();
				currentChains.Add(goTweenChain2);
			}
		}
		isAnimating = true;
	}
}
