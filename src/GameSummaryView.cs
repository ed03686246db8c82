/*
 * Runs the end-of-game rewards screen. It reads the finished game's reward data, groups the
 * rewards into card views built by a GameSummaryFactory, and fills a totals dictionary for the
 * total-earned bar. It then plays timed tween chains that slide the cards in, flash them, send
 * particles and amounts to the reward wallet, and slide them out. Initialize must run first: it
 * checks for a jackpot, builds the themed bar and calls ConfigureAndStartAnimation, which builds
 * the views and schedules StartAnimations. The tween callbacks and the skip button share
 * isAnimating, currentChains and the queue of card groups, and finishing the queue leads to the
 * level-up check and the continue countdown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;
using System;

public class GameSummaryView : WindowController
{
	#region Const

	public static string totalEarnedBarDefaultPrefabPath = "Prefabs/LobbyView/GameSummaryTotalEarnedBarDefault";
	public static string totalEarnedBarHighStakesPrefabPath = "Prefabs/LobbyView/GameSummaryTotalEarnedBarHighStakes";
	public static string totalEarnedBarGoneFishingPrefabPath = "Prefabs/LobbyView/GameSummaryTotalEarnedBarGoneFishing";
	public static string totalEarnedBarPuzzlePrefabPath = "Prefabs/LobbyView/GameSummaryTotalEarnedBarPuzzle";
	public static string SwooshPath = "Audio/Menu/swoosh";
	public static string StarsPath = "Audio/Game/GameSummary/GameSummaryStars";
	public static string MedalSoundPath = "Audio/Game/GameSummary/rewardMedal";
	public static string ParticleSystemPrefab = "Prefabs/ParticleSystems/gameSummaryWinningsBurst";
	public static string ParticleSpriteXP = "Sprites/Icons/iconXP";
	public static string ParticleSpriteCash = "Sprites/Icons/iconCash";
	public static string ParticleSpriteTokens = "Sprites/Icons/iconTokens";

	protected float animationDelay = 1.7f;

	public float animateRewardDelay = 0.2f;

	/// <summary>
	/// Used as the per-card step of the reward flash delay in AnimateRewardCollection. Nothing in
	/// this class assigns it, so it keeps the default 0 unless a subclass sets it.
	/// </summary>
	protected float animateRewardInterval;

	/// <summary>
	/// Stagger between the start of each card's slide-in chain. With 3 cards they start at 0, 1.15
	/// and 2.3 seconds after the group begins.
	/// </summary>
	protected float animationInterval = 1.15f;

	public float winningContainerAnimationDuration = 0.4f;

	public float iconLeaveAnimationDuration = 0.6f;

	public float iconLeaveInterval = 0.09f;

	public float winningViewAlpha = 0.6f;
	#endregion
	#region Enums
	public enum eGameEvent
	{
		FourCardBingo,
		FirstPlaceBingo,
		SecondPlaceBingo,
		ThirdPlaceBingo,
		StageUnlocked,
		NoEvent
	}

	#endregion
	/// <summary>
	/// Running sums keyed by item name ("tokens", "xp", "postcards", ...), handed to
	/// totalEarnedBar.Initialize. AddReward adds only to keys that already exist, so each build
	/// method creates the keys it needs first.
	/// </summary>
	protected Dictionary<string, int> totals = new Dictionary<string, int>();

	/// <summary>
	/// Groups of card views to animate one after another. GoToNextWinningsIconsAnimation dequeues
	/// from it, and an empty queue is the signal that OnFinishAnimatingRewards may run.
	/// </summary>
	protected Queue<GameSummaryCardViewController> allWinningsAnimations = new Queue<GameSummaryCardViewController>();

	/// <summary>
	/// Holds the card views built by the build methods. SortWinningsAnimations enqueues it as the
	/// single group.
	/// </summary>
	protected GameSummaryCardViewController winningsViews = new GameSummaryCardViewController();

	/// <summary>
	/// Medal views are kept apart from winningsViews.cardViews so they are not laid out as cards of
	/// their own; InitializeMedalView attaches them to a bingo card instead.
	/// </summary>
	protected List<GameSummaryWinningsView> medalViews = new List<GameSummaryWinningsView>();

	protected float currencyHudDelay = 0.8f;
	protected float countdownTime = 9;

	/// <summary>
	/// Lower is better. It is only lowered, never raised, while the medal keys are processed in
	/// CalculateEarningsAndBuildWinningsViews.
	/// </summary>
	protected int currentBestMedal = 4; // 4 means no medal won

	/// <summary>
	/// Every tween chain started by this view is added here so that ClearCurrentTweens can complete
	/// and destroy them on skip or destroy.
	/// </summary>
	protected List<GoTweenChain> currentChains = new List<GoTweenChain>();
	protected BPTimer timer;
	protected GameSummaryCardViewController currentAnimatingWinningsViews;
	/// <summary>
	/// Scale chosen in AnimateWinningsIconsIn. AnimateWinningsIconsOut reuses it to compute the
	/// same card spacing, so the two methods must run on the same group in that order.
	/// </summary>
	protected float itemScale;
	/// <summary>
	/// Guards StartAnimations so the animation sequence can only be started once.
	/// </summary>
	protected bool animationsStarted;
	public bool isAnimating = false;
	protected GameSummaryFactory factory;
	protected int currentTimeLeft;

	/// <summary>
	/// Static, so the swoosh clip paths are looked up once and shared by every instance of the
	/// view.
	/// </summary>
	public static List<string> swooshSounds;

	public AudioClip soundCoins;
	public AudioClip soundCherries;
	public AudioClip soundXP;
	public GameObject winningsPrefab;
	public GameObject medalPrefab;
	public GameObject winningsContainer;
	public GameObject winningsContainerJackpot;
	public RectTransform totalEarnedBarContainer;
	public ScrollRect scrollRect;
	public RectTransform scrollRectContent;
	public GameSummaryTotalEarnedBar totalEarnedBar;

	public GameObject jackpotContainer;
	public BPText jackpotWinningsText;

	public bool didJustFinishTutorial;
	public bool didLevelUp;

	protected StageData stage;
	protected string theme = null;

	public BPUIButton continueButton;
	public BPUIButton skipButton;
	/// <summary>
	/// Zero means the countdown has not started. StartCountdown sets it to Time.time, and
	/// UpdateButtonCountdown does nothing until then.
	/// </summary>
	protected float autoHideStartTime;

	protected int numBingos = 0;

	/// <summary>
	/// Optional hook invoked at the start of OnFinishAnimatingRewards, before the level check.
	/// </summary>
	protected Action OnFinishAnimatingRewardsCalled;

	public virtual void Initialize()
	{
		// Later steps depend on stage: BuildHudAnimations reads its font styles, and the bingo
		// build method reads its reference and special objects.
		stage = LobbyController.CurrentStage();
		var theme = Singleton<BingoPop>.Instance.gameFlowController.DefaultThemeForCurrentFlow ();
		if (!string.IsNullOrEmpty (theme)) {
			view.windowThemeNotifier.theme = theme;
		}
		currentTimeLeft = (int)countdownTime;
		SetTimeLeft();
		// Registers HideComplete so the game's reward data is cleared once the window has finished
		// hiding.
		hideObservers += HideComplete;
		if (swooshSounds == null) {
			swooshSounds = ResourceHelper.GetAssetPathsMatching(SwooshPath);
		}

		// Must run before ConfigureAndStartAnimation. It may swap winningsContainer for the
		// jackpot container, and the factory is built from winningsContainer.transform.
		ShowJackpotWinnings();
		InstantiateThemedTotalEarnedBar ();
		ConfigureAndStartAnimation (Singleton<BingoPop>.Instance.lobbyController.lobbySceneController);
		Singleton<BingoPop>.Instance.adController.RequestVideoAds(string.Empty, AdsController.WatchType.Video);

		// The first time the summary appears before the rigged-game step is marked done, the step
		// is marked complete and didJustFinishTutorial is set for later checks.
		if (!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.PlayedRiggedGame))
		{
			didJustFinishTutorial = true;
			Singleton<BingoPop>.Instance.tutorialController.UpdateTutorialStatus(TutorialController.TutorialStep.PlayedRiggedGame, true);
		}
	}

	//Override to use themed progressbar and backgrounds without having to duplicate all this code
	public virtual void InstantiateThemedTotalEarnedBar()
	{
	}

	public virtual void SetupAnimationTargets(LobbySceneController lobbySceneController)
	{
	}

	public void ConfigureAndStartAnimation(LobbySceneController lobbySceneController)
	{
		SetupAnimationTargets (lobbySceneController);
		// The factory is built after SetupAnimationTargets so that any targets a subclass sets up
		// exist before the views are made.
		factory = new GameSummaryFactory(winningsPrefab, medalPrefab, gameObject, winningsContainer.transform);
		// Builds views and totals from the solitaire data. The bingo variant
		// CalculateEarningsAndBuildWinningsViews is not called here.
		CalculateEarningsAndBuildWinningsViewsSOLITAIRE ();
		SortWinningsAnimations ();
		// After animationDelay (1.7 s) the card animations begin. The timer is kept so OnDestroy
		// can cancel it if the window goes away first.
		timer = BPTimerController.ScheduleTimer(animationDelay, () => {
			StartAnimations();
		}, 0);
	}

	/// <summary>
	/// The base version queues all cards as one group. A subclass can override this to split them
	/// into several groups that play one after another.
	/// </summary>
	public virtual void SortWinningsAnimations()
	{
		allWinningsAnimations.Clear();
		allWinningsAnimations.Enqueue(winningsViews);
	}

	protected void OnFinishAnimatingRewards()
	{
		if(OnFinishAnimatingRewardsCalled != null)
		{
			OnFinishAnimatingRewardsCalled();
		}

		// The XP earned this game is subtracted from the current XP to get the level before the
		// game. For example, with 1200 XP after earning 300, the levels for 900 and 1200 are
		// compared.
		int xpGained = Singleton<BingoPop>.Instance.gameController.solitaireGameData.earnedXP.value;

		int beforeLevel = Singleton<BingoPop>.Instance.userController.levelRequirements.LevelForXp(Singleton<BingoPop>.Instance.userController.Xp - xpGained);
		int level = Singleton<BingoPop>.Instance.userController.levelRequirements.LevelForXp(Singleton<BingoPop>.Instance.userController.Xp);
		Singleton<BingoPop>.Instance.userController.stages.HandleStageAchievement(GameController.CurrentStage());
		// The same path runs in both branches: start the auto-hide countdown, clear isAnimating
		// and show the continue button. With a level change it runs only after the level-up
		// animation signals Leave.
		if (level == beforeLevel)
		{
			StartCountdown();
			isAnimating = false;
			SetSkipButtonEnabled(false);
		}
		else
		{
			didLevelUp = true;
			ShowLevelUpAnimation(
				() =>
				{
					StartCountdown();
					isAnimating = false;
					SetSkipButtonEnabled(false);
				}, beforeLevel
			);
		}
	}

	protected void ShareGameEvent(int beforeLevel, int afterLevel, Action afterShare = null)
	{
	}

	protected void SetTimeLeft()
	{
	}

	/// <summary>
	/// Restores the menu music whenever the summary hides.
	/// </summary>
	public override void Hide(float delay = 0)
	{
		base.Hide(delay);
		Singleton<BingoPop>.Instance.audioManager.SetBackgroundMusic("Audio/Music/MenuMusic", true, -1 );
	}

	void Update()
	{
		// Runs every frame so the countdown label follows elapsed time once StartCountdown has set
		// autoHideStartTime.
		UpdateButtonCountdown();
		if(InputHelper.isEscapedPressed())
		{
			// Escape presses continue if it is shown and interactable, otherwise skip if that is
			// interactable.
			if(continueButton.gameObject.activeSelf && continueButton.IsInteractable())
			{
				continueButton.ClickButton();
			}
			else if(skipButton.IsInteractable())
			{
				skipButton.ClickButton();
			}
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// Tweens are completed and destroyed here so their callbacks cannot touch this view after
		// it is destroyed.
		ClearCurrentTweens();
		if(Singleton<BingoPop>.Instance != null) {
			// Clears the lobby's reference to this summary and resets the values the lobby
			// recorded for it.
			Singleton<BingoPop>.Instance.lobbyController.summaryView = null;
			Singleton<BingoPop>.Instance.lobbyController.ResetRecordedValues ();
		}
		if (timer != null)
		{
			timer.Cancel();
		}
	}

	protected void UpdateButtonCountdown()
	{
		if (autoHideStartTime != 0) {
			// The remaining whole seconds, truncated toward zero. With countdownTime 9 and a start
			// at t=100, at t=103.4 this gives (int)5.6 = 5. SetTimeLeft is only called when the
			// second changes.
			int newTimeLeft = (int)(countdownTime - (Time.time - autoHideStartTime));
			if(newTimeLeft != currentTimeLeft) {
				currentTimeLeft = newTimeLeft;
				SetTimeLeft();
			}
		}
	}

	/// <summary>
	/// Skip has two modes. When nothing is animating and the current group is still on screen, the
	/// group slides out quickly. While animating, every running tween is completed at once.
	/// </summary>
	public void SkipButtonPressed()
	{
		if(!isAnimating)
		{
			if(allWinningsAnimations.Count > 0)
			{
				if(currentAnimatingWinningsViews != null)
				{
					AnimateWinningsIconsOut(currentAnimatingWinningsViews, true);
				}
			}
		}
		else
		{
			ClearCurrentTweens();
			isAnimating = false;
			if(scrollRect != null)
			{
				scrollRect.enabled = true;
			}
			// Once the queue is empty, the end-of-rewards flow is started directly after the
			// tweens are cleared.
			if (allWinningsAnimations.Count == 0)
			{
				OnFinishAnimatingRewards();
			}
		}
	}

	public void HideComplete(DialogView dialog) {
		// Drops the finished game's reward data when hiding ends, after all build and animation
		// code has read it.
		Singleton<BingoPop>.Instance.gameController.solitaireGameData = null;
	}

	/// <summary>
	/// Builds the summary for a solitaire game. It makes a foundation-cards view, plus one
	/// collectible view if any collectibles were collected, fills the totals, lays the views out in
	/// their order and resets each flash sprite to invisible.
	/// </summary>
	protected virtual void CalculateEarningsAndBuildWinningsViewsSOLITAIRE()
	{
		KlondikeGameData gameRewardData = Singleton<BingoPop>.Instance.gameController.solitaireGameData;

		// The totals are assigned directly from the game data rather than summed with AddReward,
		// so this method never needs a "gems" key.
		totals["tokens"] = gameRewardData.earnedToken.value;
		totals["xp"] = gameRewardData.earnedXP.value;
		totals["postcards"] = gameRewardData.earnedPuzzles.value;

		winningsViews.cardViews.Add(factory.BuildSummaryWinningsView(
			new ContextualGameRewardDataElement(RewardConstants.Context.FoundationCards, string.Empty, string.Empty, gameRewardData.totalCardsOnFoundation), string.Empty)
		);

		if (gameRewardData.collectedCollectibles.Count > 0) {
			// The view is created from the first collectible with a quantity of count × per-card
			// amount, then every collectible is added to it one by one. For example, 3
			// collectibles at 2 per card give a header quantity of 6 and three added rewards of 2.
			GameSummaryWinningsView sv = factory.BuildSummaryWinningsView(
				new ContextualGameRewardDataElement(RewardConstants.Context.Collectible, "CollectibleInfo", gameRewardData.collectedCollectibles[0], gameRewardData.collectedCollectibles.Count * gameRewardData.GetCollectiblesPerCardCount()), string.Empty);
			for(int i = 0; i < gameRewardData.collectedCollectibles.Count; ++i) {
				sv.AddReward(
					new ContextualGameRewardDataElement(RewardConstants.Context.Collectible, "CollectibleInfo", gameRewardData.collectedCollectibles[i], gameRewardData.GetCollectiblesPerCardCount()), true);
			}
			winningsViews.cardViews.Add(sv);
		}

		// The views are sorted by their order field into a copy so that InitializeView runs in
		// display order.
		List<GameSummaryWinningsView> sorted = new List<GameSummaryWinningsView> ();
		foreach (GameSummaryWinningsView info in winningsViews.cardViews) {
			sorted.Add (info);
		}
		sorted.Sort (delegate(GameSummaryWinningsView firstView, GameSummaryWinningsView secondView) {
			return firstView.order.CompareTo (secondView.order);
		});
		// Places the container at the right edge of the background, with z pulled slightly
		// forward, as the starting position for the slide-in.
		winningsContainer.transform.localPosition = new Vector3(view.background.image.rectTransform.rect.xMax, winningsContainer.transform.localPosition.y, -0.1f);

		foreach (GameSummaryWinningsView info in sorted) {
			factory.InitializeView (info);
		}

		//Total Stars
		totalEarnedBar.Initialize(this, totals);

		// Moves the total-earned bar to the first sibling position, so it draws behind the other
		// children of its parent.
		totalEarnedBarContainer.transform.SetAsFirstSibling();

		Singleton<BingoPop>.Instance.gameController.data.log.LogGameSummary(gameRewardData);

		// cardViews itself is sorted by order as well, because AnimateWinningsIconsIn lays cards
		// out by index.
		winningsViews.cardViews.Sort (delegate(GameSummaryCardView first, GameSummaryCardView second) {
			return ((GameSummaryWinningsView)first).order.CompareTo (((GameSummaryWinningsView)second).order);
		});
		for(int i = 0; i < winningsViews.cardViews.Count; ++i) {
			// Alpha is set to 0 while keeping the colour, so the flash is invisible until
			// AnimateRewardCollection fades it to 1 and back.
			Color parCol = ((GameSummaryWinningsView)winningsViews.cardViews[i]).flashSprite.color;
			((GameSummaryWinningsView)winningsViews.cardViews[i]).flashSprite.color = new Color(parCol.r, parCol.g, parCol.b, 0);
		}
	}

	/// <summary>
	/// Bingo version of the build. It walks every player card's rewards, and rewards that share a
	/// grouping key are merged into one view. It then adds a placeholder bingo view if none was
	/// earned, adds misc rewards, and initializes views and medals in order.
	/// </summary>
	protected virtual void CalculateEarningsAndBuildWinningsViews()
	{
		// Every key AddReward may add to is created here. An item whose name starts with "gem"
		// needs the "gems" key, or the dictionary lookup throws KeyNotFoundException.
		totals["tokens"] = 0;
		totals["xp"] = 0;
		totals["slot_tokens"] = 0;
		totals["postcards"] = 0;
		totals["stage26_map_unmerged"] = 0;
		totals["gems"] = 0;

		Dictionary<string, GameSummaryWinningsView> winnings = new Dictionary<string, GameSummaryWinningsView>();

		string twentyFiveCentCode = ItemConstants.Postcard.Unmerged(this.stage.stageRef);

		for (int i = 0; i < Singleton<BingoPop>.Instance.gameController.data.numPlayerCards; i++)
		{
			CardData cd = Singleton<BingoPop>.Instance.gameController.data.GetCardData(i);
			foreach (ContextualGameRewardData gameRewardData in cd.gameRewards)
			{
				// Thief and no-hidden-object rewards are left out of both the totals and the
				// views.
				if (gameRewardData.context != RewardConstants.Context.HiddenObjectThief && gameRewardData.context != RewardConstants.Context.NoHiddenObject)
				{
					AddReward(gameRewardData, ref totals);

					if (IsBingoContext(gameRewardData.context))
					{
						numBingos++;
						Singleton<BingoPop>.Instance.gameController.data.log.IncrementBingosForGameSummaryLog(gameRewardData.context);
					}

					foreach (ContextualGameRewardDataElement element in gameRewardData.bundle)
					{
						// The grouping key defaults to the context name. The switch below replaces
						// it: medals by their label (such as "1st Place!"), hidden objects by
						// item, group or "Generic", collectibles by item group, and the unmerged
						// postcard tile by its item code.
						string key = element.context.ToString();
						string category = string.Empty;
						
						switch(element.context)
						{
							case RewardConstants.Context.BingoMedal:
							key = gameRewardData.label;
							break;
							case RewardConstants.Context.HiddenObjectPerk:
							case RewardConstants.Context.HiddenObject:
							if(stage.IsSpecialObject(element.item))
							{
								key = element.item;
							}
							else
							{
								Item obj = Singleton<BingoPop>.Instance.itemCatalogue.GetItem(element.item);
								// Non-special hidden objects share one view per item group when
								// the catalogue marks them not_generic. All others go into a
								// single "Generic" view.
								if(obj.ContainsKeyAndValueNotNull("not_generic"))
								{
									key = obj["group"].ToString();
								}
								else
								{
									key = "Generic";
								}
							}
							break;
							case RewardConstants.Context.Collectible:
							key = Singleton<BingoPop>.Instance.itemCatalogue.GetItem(element.item)["group"].ToString();
							break;
							case RewardConstants.Context.RewardTile:
							// Only the unmerged postcard tile gets its own "puzzle" view. Other
							// reward tiles keep the context name as their key, so they share one
							// view.
							if (element.item == twentyFiveCentCode)
							{
								key = twentyFiveCentCode;
								category = "puzzle";
							}
							break;
							// Inside a switch in a foreach, continue moves to the next bundle
							// element, so jackpot elements build no view, are not logged and add
							// nothing to postcards.
							case RewardConstants.Context.Jackpot:
							// Jackpot rewards handled separately
							continue;
						}

						// The first element with a given key creates the view. Later elements with
						// that key are added to the existing view, so duplicate keys merge rather
						// than add cards.
						if (!winnings.ContainsKey(key))
						{
							winnings.Add(key, factory.BuildSummaryWinningsView(element, category));

							if(element.context == RewardConstants.Context.BingoMedal) {
								medalViews.Add(winnings[key]);
							} else {
								winningsViews.cardViews.Add(winnings[key]);
							}
						}
						if (IsBingoContext(element.context))
						{
							// Bingo elements pass true for addXP only when the item is "tokens";
							// other bingo items pass false.
							bool addXP = element.item == "tokens";
							winnings[key].AddReward(element, addXP);
						}
						else
						{
							bool addXP = true;
							if(element.context == RewardConstants.Context.HiddenObjectPerk)
							{
								addXP = false;
							}
							winnings[key].AddReward(element, addXP);					
						}

						factory.LogReward(element);

						// The unmerged postcard count is added here separately, because AddReward
						// only adds to totals under the item's own name, and that name is not the
						// "postcards" key.
						if (element.item == twentyFiveCentCode)
						{
							totals["postcards"] += element.quantity;
						}
					}
				}
			}
		}

		// if no bingos show no-bingo summary.
		if(!winnings.ContainsKey(RewardConstants.Context.Bingo.ToString()) && 
		   !winnings.ContainsKey(RewardConstants.Context.DoubleBingo.ToString()) && 
		   !winnings.ContainsKey(RewardConstants.Context.TripleBingo.ToString()) && 
		   !winnings.ContainsKey(RewardConstants.Context.MegaBingo.ToString()))
		{
			winnings.Add(RewardConstants.Context.Bingo.ToString(), factory.BuildSummaryWinningsView(
				new ContextualGameRewardDataElement(RewardConstants.Context.Bingo, string.Empty, string.Empty, 0), string.Empty));
			winningsViews.cardViews.Add(winnings[RewardConstants.Context.Bingo.ToString()]);
		}

		foreach (ContextualGameRewardData miscData in Singleton<BingoPop>.Instance.gameController.data.miscRewards)
		{
			AddReward(miscData, ref totals);

			foreach (ContextualGameRewardDataElement element in miscData.bundle)
			{
				// An "unmerged" misc item is counted toward postcards and gets its own puzzle
				// view. Like every misc element, it is also added to the view keyed by its context
				// below.
				if (element.item.Contains("unmerged"))
				{
					totals["postcards"] += element.quantity;
					if (!winnings.ContainsKey(element.item))
					{
						winnings.Add(element.item, factory.BuildSummaryWinningsView(element, "puzzle"));
						winningsViews.cardViews.Add(winnings[element.item]);
					}
					winnings[element.item].AddReward(element, true);
				}

				if (!winnings.ContainsKey(element.context.ToString()))
				{
					winnings.Add(element.context.ToString(), factory.BuildSummaryWinningsView(element, string.Empty));
					winningsViews.cardViews.Add(winnings[element.context.ToString()]);
				}
				factory.LogReward(element);
				winnings[element.context.ToString()].AddReward(element, true);
			}
		}

		List<KeyValuePair<string, GameSummaryWinningsView>> sorted = new List<KeyValuePair<string, GameSummaryWinningsView>>();
		foreach (KeyValuePair<string, GameSummaryWinningsView> pair in winnings)
		{
			sorted.Add(pair);
		}

		sorted.Sort(delegate (KeyValuePair<string, GameSummaryWinningsView> firstPair, KeyValuePair<string, GameSummaryWinningsView> secondPair)
		{
			return firstPair.Value.order.CompareTo(secondPair.Value.order);
		});
		winningsContainer.transform.localPosition = new Vector3(view.background.image.rectTransform.rect.xMax, winningsContainer.transform.localPosition.y, -0.1f);

		foreach (KeyValuePair<string, GameSummaryWinningsView> pair in sorted)
		{
			// The medal keys come from gameRewardData.label in the BingoMedal case. Each medal is
			// attached to the first bingo view in Bingo, Double, Triple, Mega order, and the log
			// flags record which places were reached.
			if (pair.Key == "1st Place!")
			{
				Singleton<BingoPop>.Instance.gameController.data.log.firstPlace = true;
				currentBestMedal = 1;
				factory.InitializeMedalView(pair.Value, winnings[getFirstBingoContext(winnings)], "Sprites/Icons/medaltop_bingo_1");
			}
			else if (pair.Key == "2nd Place!")
			{
				Singleton<BingoPop>.Instance.gameController.data.log.secondPlace = true;
				// Keeps the best place seen. If 1st was already processed, a later 2nd leaves
				// currentBestMedal at 1.
				if(currentBestMedal > 2) currentBestMedal = 2;
				factory.InitializeMedalView(pair.Value, winnings[getFirstBingoContext(winnings)], "Sprites/Icons/medaltop_bingo_2");
			}
			else if (pair.Key == "3rd Place!")
			{
				Singleton<BingoPop>.Instance.gameController.data.log.thirdPlace = true;
				if(currentBestMedal > 3) currentBestMedal = 3;
				factory.InitializeMedalView(pair.Value, winnings[getFirstBingoContext(winnings)], "Sprites/Icons/medaltop_bingo_3");
			}
			else
			{
				factory.InitializeView(pair.Value);
			}
		}

		//Total Stars
		totalEarnedBar.Initialize(this, totals);

		totalEarnedBarContainer.transform.SetAsFirstSibling();

		// Null is passed here, whereas the solitaire build passes its game data.
		Singleton<BingoPop>.Instance.gameController.data.log.LogGameSummary(null);

		winningsViews.cardViews.Sort (delegate(GameSummaryCardView first, GameSummaryCardView second) {
			return ((GameSummaryWinningsView)first).order.CompareTo (((GameSummaryWinningsView)second).order);
		});
		for(int i = 0; i < winningsViews.cardViews.Count; ++i) {
			Color parCol = ((GameSummaryWinningsView)winningsViews.cardViews[i]).flashSprite.color;
			((GameSummaryWinningsView)winningsViews.cardViews[i]).flashSprite.color = new Color(parCol.r, parCol.g, parCol.b, 0);
		}
	}

	/// <summary>
	/// Returns the key of the first bingo-sized view that exists, checked from Bingo up to
	/// MegaBingo, or null if none is present.
	/// </summary>
	protected string getFirstBingoContext(Dictionary<string, GameSummaryWinningsView> winnings)
	{
		List<string> bingoContexts = new List<string>(){RewardConstants.Context.Bingo.ToString(), RewardConstants.Context.DoubleBingo.ToString(), RewardConstants.Context.TripleBingo.ToString(), RewardConstants.Context.MegaBingo.ToString()};
		foreach (var element in bingoContexts)
		{
			if(winnings.ContainsKey(element))
				return element;
		}

		return null;
	}

	/// <summary>
	/// Adds each bundle element's quantity to totals. Items starting with "gem" all go to "gems",
	/// an item named like an existing key adds to that key, and anything else is only logged.
	/// Passing totals by ref has no effect beyond a normal reference here.
	/// </summary>
	protected void AddReward(ContextualGameRewardData gameRewardData, ref Dictionary<string, int> totals)
	{
		foreach (ContextualGameRewardDataElement element in gameRewardData.bundle)
		{
			if (element.item.StartsWith("gem"))
			{
				totals["gems"] += element.quantity;
			}
			else if (totals.ContainsKey(element.item))
			{
				totals[element.item] += element.quantity;
			}
			else VelrilixDebug.Log(string.Format("Also earned {0} of {1}", element.quantity, element.item));

		}
	}

	protected string StarsSoundPath()
	{
		// The int overload of Random.Range excludes the maximum, so this picks one of three sound
		// paths, ending in 1, 2 or 3.
		return StarsPath + UnityEngine.Random.Range(1, 4);
	}

	protected void StartAnimations()
	{
		if(animationsStarted) return;
		animationsStarted = true;
		GoToNextWinningsIconsAnimation();
		// The skip button is shown as soon as the first group begins animating.
		SetSkipButtonEnabled(true);
	}

	protected void GoToNextWinningsIconsAnimation()
	{
		// When the queue is empty this does nothing. AnimateWinningsIconsIn's last-card handler
		// then starts the end flow.
		if (allWinningsAnimations.Count > 0)
		{
			currentAnimatingWinningsViews = allWinningsAnimations.Dequeue();
			AnimateWinningsIconsIn(currentAnimatingWinningsViews);
		}
	}

	/// <summary>
	/// Shows exactly one of the two buttons: skip during the animations, continue afterwards.
	/// </summary>
	protected void SetSkipButtonEnabled(bool enableSkip)
	{
		if(enableSkip)
		{
			skipButton.gameObject.SetActive(true);
			continueButton.gameObject.SetActive(false);
		}
		else
		{
			skipButton.gameObject.SetActive(false);
			continueButton.gameObject.SetActive(true);
		}
	}

	protected void ClearCurrentTweens()
	{
		// A copy is iterated because each chain is removed from currentChains inside the loop.
		// Each chain is completed first so it reaches its end state, then destroyed.
		List<GoTweenChain> safeAnimationArray = new List<GoTweenChain>(currentChains);
		foreach(GoTweenChain currentAnimation in safeAnimationArray)
		{
			currentAnimation.complete();
			currentChains.Remove(currentAnimation);
			currentAnimation.destroy();
		}

		currentChains.Clear();
	}

	protected virtual void AnimateWinningsIconsIn(GameSummaryCardViewController iconViews)
	{
		// Scroll-rect groups are reparented into the scroll content, reset to the origin and kept
		// at full scale. Otherwise more than 5 cards are shrunk to fit the space of five, so 8
		// cards get a scale of 5/8 = 0.625.
		if(iconViews.animateToScrollRect)
		{
			scrollRectContent.localPosition = Vector3.zero;
			for(int i = 0; i < iconViews.cardViews.Count; i++)
			{
				iconViews.cardViews[i].transform.SetParent(scrollRectContent, false);
			}
			itemScale = 1.0f;
		}
		else if (iconViews.cardViews.Count > 5)
		{
			itemScale = 5.0f / (float)iconViews.cardViews.Count;
		}
		else
		{
			itemScale = 1.0f;
		}

		Vector3 destinationWinningsContainerPosition = winningsContainer.transform.localPosition;
		Vector3 originWinningsContainerPosition = destinationWinningsContainerPosition;
		// The spacing is read from the first card, so the group must not be empty.
		float cardSpacing = iconViews.cardViews[0].Spacing() * itemScale;
		// Half the width of the row, used to centre the cards. With 3 cards and spacing 200 the
		// half distance is 200, so the cards land at centre−200, centre and centre+200.
		float explodeAnimationHalfDistance = (iconViews.cardViews.Count - 1.0f) * 0.5f * cardSpacing;

		for (int i = 0; i < iconViews.cardViews.Count; i++)
		{
			BuildHudAnimations(iconViews.cardViews[i]);
			iconViews.cardViews[i].transform.localScale = new Vector3(itemScale, itemScale, 1.0f);

			originWinningsContainerPosition.x = view.background.image.rectTransform.rect.center.x - explodeAnimationHalfDistance + i*cardSpacing;

			// The slide is split 86/14 between the two tweens. Each card first overshoots to 12%
			// of the spacing left of its slot, then settles into it.
			GoTween openMoveDistance = new GoTween(
				iconViews.cardViews[i].transform,
				winningContainerAnimationDuration * 0.86f,
				new GoTweenConfig().localPosition(new Vector3(originWinningsContainerPosition.x - 0.12f * cardSpacing, originWinningsContainerPosition.y, originWinningsContainerPosition.z)).setEaseType(GoEaseType.Linear)
			);
			GoTween openSettleDistance = new GoTween(
				iconViews.cardViews[i].transform,
				winningContainerAnimationDuration * 0.14f,
				new GoTweenConfig().localPosition(new Vector3(originWinningsContainerPosition.x, originWinningsContainerPosition.y, originWinningsContainerPosition.z)).setEaseType(GoEaseType.SineInOut)
			);
			GoTweenChain containerAnimation = new GoTweenChain();

			// viewIndex copies i so that each completion handler sees its own card rather than the
			// final loop value.
			int viewIndex = i;
			openMoveDistance.setOnStartHandler(_=>{
				Singleton<BingoPop>.Instance.audioManager.PlayRandomSound(swooshSounds, "sound_effects");
			});
			openMoveDistance.setOnCompleteHandler(_ =>
			{
				// The reward flash, particles and HUD labels for a card start as soon as that card
				// finishes its main move.
				AnimateRewardCollection(iconViews.cardViews[viewIndex], viewIndex);
			});
			containerAnimation.append(openMoveDistance).append(openSettleDistance);

			containerAnimation.prependDelay(i * animationInterval);
			// Only the last card's chain ends the group. It clears isAnimating and, if no groups
			// remain, starts the level-up check and countdown.
			if(i == iconViews.cardViews.Count - 1)
			{
				containerAnimation.setOnCompleteHandler(_ =>
				{
					isAnimating = false;
					if(allWinningsAnimations.Count == 0)
					{
						OnFinishAnimatingRewards();
					}
				});	
			}
			containerAnimation.play();
			currentChains.Add(containerAnimation);
		}

		// Set after the loop. The chains are delayed by at least the first tween, so this runs
		// before any completion handler can clear it.
		isAnimating = true;
	}

	protected void AnimateWinningsIconsOut(GameSummaryCardViewController iconViews, bool isSkip = false)
	{
		Vector3 destinationWinningsContainerPosition = winningsContainer.transform.position;
		Vector3 originWinningsContainerPosition = destinationWinningsContainerPosition;
		if(iconViews.cardViews.Count > 0) {
			originWinningsContainerPosition.y = iconViews.cardViews[0].transform.localPosition.y;
		}

		// itemScale from the slide-in is reused so the cards keep the same spacing as they leave.
		float cardSpacing = iconViews.cardViews[0].Spacing() * itemScale;
		// The cards are sent left by half the background width plus the full row width, which
		// places them past the left edge. For scroll-rect groups the content's x offset is added.
		float explodeAnimationHalfDistance = view.background.image.rectTransform.rect.width * 0.5f + iconViews.cardViews.Count*cardSpacing;
		if(iconViews.animateToScrollRect) {
			explodeAnimationHalfDistance += scrollRectContent.localPosition.x;
		}

		// When skipping, one swoosh plays for the whole group instead of one per card.
		if(isSkip)
		{
			Singleton<BingoPop>.Instance.audioManager.PlayRandomSound(swooshSounds, "sound_effects");
		}

		for (int i = 0; i < iconViews.cardViews.Count; i++)
		{
			originWinningsContainerPosition.x = view.background.image.rectTransform.rect.center.x - explodeAnimationHalfDistance + i*cardSpacing;

			GoTween closeMoveDistance = new GoTween(
				iconViews.cardViews[i].transform,
				iconLeaveAnimationDuration * 0.72f,
				new GoTweenConfig().localPosition(new Vector3(iconViews.cardViews[i].transform.localPosition.x + 0.16f * cardSpacing, originWinningsContainerPosition.y, originWinningsContainerPosition.z)).setEaseType(GoEaseType.BackIn)
			);
			GoTween closeSettleDistance = new GoTween(
				iconViews.cardViews[i].transform,
				iconLeaveAnimationDuration * 0.28f,
				new GoTweenConfig().localPosition(new Vector3(originWinningsContainerPosition.x, originWinningsContainerPosition.y, originWinningsContainerPosition.z)).setEaseType(GoEaseType.SineInOut)
			);
			GoTweenChain containerAnimation = new GoTweenChain();

			if(!isSkip)
			{
				// In the normal exit each card first moves right by 16% of the spacing with a
				// back-in ease, then slides out, and cards are staggered by iconLeaveInterval
				// (0.09 s). Skip uses only the slide, with no delay.
				containerAnimation.append(closeMoveDistance).append(closeSettleDistance);
				closeSettleDistance.setOnStartHandler(_=>{
					Singleton<BingoPop>.Instance.audioManager.PlayRandomSound(swooshSounds, "sound_effects");
				});
				containerAnimation.prependDelay(i * iconLeaveInterval);
			}
			else
			{
				containerAnimation.append(closeSettleDistance);
			}

			currentChains.Add(containerAnimation);

			// When the last card of the group has left, the next queued group slides in.
			if(i == iconViews.cardViews.Count - 1)
			{
				containerAnimation.setOnCompleteHandler(_ => {
					GoToNextWinningsIconsAnimation();
				});	
			}

			containerAnimation.play();
		}

		isAnimating = true;
	}

	/// <summary>
	/// Flashes the card's sprite to full alpha and back over 0.4 s. When the flash starts it plays
	/// the stars sound, animates the stars and launches the card's particles and HUD labels.
	/// Attached medals shrink, and their particles fire 0.3 s later.
	/// </summary>
	protected void AnimateRewardCollection(GameSummaryCardView view, int index = 0)
	{
		GoTweenChain containerAnimation = new GoTweenChain();

		float duration = 0.4f;
		Color parCol = view.flashSprite.color;
		GoTween flashIn = new GoTween(
			view.flashSprite,
			duration*0.5f,
			new GoTweenConfig().colorProp("color", new Color(parCol.r, parCol.g, parCol.b, 1.0f), false).setEaseType(GoEaseType.Linear)
		);
		GoTween fadeOut = new GoTween(
			view.flashSprite,
			duration*0.5f,
			new GoTweenConfig().colorProp("color", new Color(parCol.r, parCol.g, parCol.b, 0.0f), false).setEaseType(GoEaseType.SineInOut)
		);

		for(int i = 0; i < view.medals.Count; i++) {
			GameSummaryWinningsView medalView = view.medals[i].GetComponent<GameSummaryWinningsView>();
			Animator animator = medalView.GetComponentInChildren<Animator>();
			animator.Play("Shrink");
			BPTimerController.ScheduleTimer(0.3f, ()=> {
				// The medal path passes isMedal, so only particles and wallet animations run. The
				// medal's amounts were already folded into the parent card's HUD labels by
				// BuildHudAnimations.
				DoParticleAndHudAnimations(medalView, true);
			}, 0);
		}

		if(view.medals.Count > 0) {
			// A single medal sound plays however many medals the card has.
			Singleton<BingoPop>.Instance.audioManager.PlaySound(MedalSoundPath, "sound_effects");
		}

		containerAnimation.prependDelay(animateRewardDelay + index * animateRewardInterval);
		flashIn.setOnStartHandler(_=>{
			Singleton<BingoPop>.Instance.audioManager.PlaySound(StarsSoundPath(), "sound_effects");
			view.AnimateStars();
			DoParticleAndHudAnimations(view);
		});
		containerAnimation.append(flashIn).append(fadeOut);

		containerAnimation.play();
		currentChains.Add(containerAnimation);
	}

	protected void DoParticleAndHudAnimations(GameSummaryCardView view, bool isMedal = false)
	{
		Vector3 fromPosition = view.animationTransform.position;

		// The compressed counts below only decide which sounds play; the wallet calls receive the
		// full amounts. For example, 100 XP gives 1 + 99/35 = 3, capped at 15.
		int xp = view.xpToReward;
		if(view.xpToReward > 5) {
			xp = Mathf.Min(1 + (view.xpToReward - 1) / 35, 15);
		}
		if(view.xpToReward > 0) {
			Singleton<BingoPop>.Instance.rewardWalletController.AnimateToRewardWallet("xp", view.xpToReward, fromPosition, true, null);
		}

		int cash = view.cashToReward;
		if(view.cashToReward > 1) {
			// Cash is compressed per 75, so 200 cash gives 1 + 199/75 = 3, capped at 15.
			cash = Mathf.Min(1 + (view.cashToReward - 1) / 75, 15);
		}
		if(view.cashToReward > 0) {
			Singleton<BingoPop>.Instance.rewardWalletController.AnimateToRewardWallet("cash", view.cashToReward, fromPosition, true, null);				
		}

		int tokens = view.tokensToReward;
		if(view.tokensToReward > 5) {
			// Tokens start at 5 and add one per further 5, so 30 tokens give 5 + 25/5 = 10, capped
			// at 35.
			tokens = Mathf.Min(5 + (view.tokensToReward - 5)/5, 35);
		}
		if(view.tokensToReward > 0) {
			Singleton<BingoPop>.Instance.rewardWalletController.AnimateToRewardWallet("tokens", view.tokensToReward, fromPosition, true, null);
		}

		if(!string.IsNullOrEmpty(view.collectibleParticleImage)) {
			int collectibles = view.rewardCount;
			// The collectible particle count grows slowly: 10 collectibles give 2 + 8/4 = 4,
			// capped at 10. The particles fly 1500 units straight up from the card.
			if(collectibles > 2) {
				collectibles = Mathf.Min(2 + (collectibles - 2)/4, 10);
			}
			DoParticleAnimation(
				collectibles,
				view.collectibleParticleImage,
				fromPosition,
				new Vector3(fromPosition.x, fromPosition.y + 1500, fromPosition.z)
			);	
		}
		if (tokens > 0)
		{
			Singleton<BingoPop>.Instance.audioManager.PlaySound(soundCherries, "sound_effects");
		}
		if (cash > 0)
		{
			Singleton<BingoPop>.Instance.audioManager.PlaySound(soundCoins, "sound_effects");
		}
		if (xp > 0)
		{
			Singleton<BingoPop>.Instance.audioManager.PlaySound(soundXP, "sound_effects");
		}

		// The floating labels were prepared in BuildHudAnimations when the group started sliding
		// in, and are shown here.
		DoHudAnimations(view, isMedal);
	}

	/// <summary>
	/// Builds hidden "+N" labels for cash, tokens and XP, in that order, for any amount above zero.
	/// Each amount is the card's own plus its attached medals' rewards, so a medal's value shows on
	/// the card it belongs to.
	/// </summary>
	protected void BuildHudAnimations(GameSummaryCardView view, bool isMedal = false)
	{
		if(isMedal) return;
		List<GameObject> animatedRewards = new List<GameObject>();

		int cashToReward = 0;
		int tokensToReward = 0;
		int xpToReward = 0;

		for(int j = 0; j < view.medals.Count; j++) {
			GameSummaryWinningsView medalView = view.medals[j].GetComponent<GameSummaryWinningsView>();
			cashToReward += medalView.cashToReward;
			tokensToReward += medalView.tokensToReward;
			xpToReward += medalView.xpToReward;
		}
		cashToReward += view.cashToReward;
		tokensToReward += view.tokensToReward;
		xpToReward += view.xpToReward;

		string cash = "+"+cashToReward;
		if(cashToReward > 0) {
			animatedRewards.Add(
				AnimatedTextReward.InstantiateAnimatedReward(
					ParticleSpriteCash,
					cash,
					stage.style.fontSpecifierCoinReward,
					false
				)
			);
		}

		if(tokensToReward > 0) {
			animatedRewards.Add(
				AnimatedTextReward.InstantiateAnimatedReward(
					ParticleSpriteTokens,
					"+"+tokensToReward,
					stage.style.fontSpecifierCherryReward,
					false
				)
			);
		}

		if(xpToReward > 0) {
			animatedRewards.Add(
				AnimatedTextReward.InstantiateAnimatedReward(
					ParticleSpriteXP,
					"+"+xpToReward,
					stage.style.fontSpecifierXpReward,
					false
				)
			);
		}

		for(int i = 0; i < animatedRewards.Count; i++) {
			GameObject animatedReward = animatedRewards[i];
			animatedReward.transform.SetParent(view.transform, false);
			// Each label is parented to the card and anchored near the card's bottom: y is −0.48
			// of the card's height plus half the label's height.
			animatedReward.transform.localPosition = new Vector3(
				0,
				-view.GetRectTransform().rect.height * 0.48f
				+ animatedReward.GetRectTransform().rect.height * 0.5f,
				0);
			animatedReward.SetActive(false);
		}
		view.animatedRewards = animatedRewards;
	}

	protected void DoHudAnimations(GameSummaryCardView view, bool isMedal = false)
	{
		if(isMedal) return;
		List<GameObject> animatedRewards = view.animatedRewards;
		float animationRewardDuration = 1.9f;
		// Each label starts 1.52 s (80% of its 1.9 s float) after the previous one, so consecutive
		// labels overlap slightly.
		float animationRewardDelay = animationRewardDuration * 0.8f;

		for(int i = 0; i < animatedRewards.Count; i++) {
			GameObject reward = animatedRewards[i];
			float localDelay = animationRewardDelay * i;
			BPTimerController.ScheduleTimer(localDelay, () => {
				// Unity's overloaded bool check skips labels destroyed before the timer fired, for
				// example when the card was removed.
				if(reward) {
					reward.SetActive(true);
					AnimatedTextReward.FloatAndFadeUGui(
						reward,
						new Vector3(0.0f, 115.0f, 0.0f),
						animationRewardDuration
					);					
				}
			}, 0);
		}
	}

	/// <summary>
	/// Spawns a particle burst under the window's view at fromTransform and aims it at toPosition.
	/// The sprite loads asynchronously, so the sprite, target and optional size are set in the load
	/// callback. An overrideSize of 0 keeps the prefab's size.
	/// </summary>
	protected void DoParticleAnimation(int particleCount, string particleSpritePath, Vector3 fromTransform, Vector3 toPosition, float overrideSize = 0.0f)
	{
		// Spawn a particle system to fly toward destination
		if(ParticleSystemPrefab != null && particleCount > 0)
		{
			GameObject particleObject = Instantiate (Resources.Load(ParticleSystemPrefab)) as GameObject;
			particleObject.transform.SetParent(view.GetRectTransform(), false);
			particleObject.transform.position = fromTransform;
			BPParticleWell well = particleObject.GetComponent<BPParticleWell>();
			well.maxParticles = particleCount;
			ResourceHelper.LoadSprite(particleSpritePath, (success, sprite) =>
			{
				well.particleSprite = sprite;
				Vector3 originalWithoutScale = toPosition;
				well.SetTarget(originalWithoutScale);
				if(overrideSize != 0.0f)
				{
					well.startSizeRange = new Range(overrideSize, overrideSize);
				}

			});
		}
	}

	protected void StartCountdown()
	{
		// Starting the countdown also brings in the continue button and makes it interactable, so
		// the player can leave before it runs out.
		autoHideStartTime = Time.time;
		SetTimeLeft();
		SetSkipButtonEnabled(false);
		continueButton.interactable = true;
	}

	protected void ShowLevelUpAnimation(System.Action onFinish, int beforeLevel)
	{
		// The observer is declared as null first so the lambda can refer to itself. It removes
		// itself after the first Leave event, so onFinish runs once.
		var levelUp = LevelUpAnimation.ShowLevelUpAnimation(beforeLevel);

		AnalyticsLogger.Create("game", "game_level_up_show").Send();
		EventObserver onLevelUpAnimationLeave = null;
		onLevelUpAnimationLeave = (sender, key) =>
		{
			if(onFinish != null) {
				onFinish();
			}
			levelUp.kv.RemoveEventObserver(LevelUpAnimation.Events.Leave, onLevelUpAnimationLeave); 
		};
		levelUp.kv.AddEventObserver(LevelUpAnimation.Events.Leave, onLevelUpAnimationLeave);
	}

	protected bool IsBingoContext(RewardConstants.Context context)
	{
		return context == RewardConstants.Context.Bingo || context == RewardConstants.Context.DoubleBingo || context == RewardConstants.Context.TripleBingo || context == RewardConstants.Context.MegaBingo;
	}

	protected void ShowJackpotWinnings()
	{
		if (jackpotWinningsText != null)
		{
			jackpotWinningsText.SetText(string.Empty);
			KlondikeGameData gameRewardData = Singleton<BingoPop>.Instance.gameController.solitaireGameData;
			// 52 cards on the foundation means the whole deck was completed. In that case the
			// jackpot container replaces winningsContainer and the jackpot panel is shown. The
			// solitaire data must be present when jackpotWinningsText is assigned.
			if (gameRewardData.totalCardsOnFoundation == 52)
			{
				if (winningsContainerJackpot != null)
				{
					winningsContainer = winningsContainerJackpot;
				}

				if(jackpotContainer != null)
				{
					jackpotContainer.SetActive(true);
				}
			}
		}
	}
}
