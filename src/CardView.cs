/*
 * Drives one bingo card on screen. Configure must run first. It takes the card's index and owning
 * CardArea, applies theme, jackpot and event art, subscribes to the card's state, rank and
 * bingo-count changes, initializes every child cell, and creates any collectible holders. After
 * that, state changes trigger the good-bingo overlay, rank changes queue a medal animation, and
 * bingo-count changes go to the card logic, which may call back into PlayBingoAnimation. A
 * bad-bingo overlay is hidden by Update once its timed duration ends. AnimateOut flies the card
 * off screen and destroys it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardView : MonoBehaviour 
{
	public GameObject goodOverlay;
	public GameObject badOverlay;
	public GameObject bingoButton;
	public Image numBingoImage;
	public GameObject gameCard;
	public GameObject clickBlocker;

	public GameObject collectibleHolderFront;
	public GameObject collectibleHolderBack;

	[Header("Sprites")]
	public Sprite DoubleBingoSprite;
	public Sprite TripleBingoSprite;
	public Sprite MegaBingoSprite;

	/// <summary>
	/// Set by Configure. It picks the card's data, its art and its delay in AnimateOut.
	/// </summary>
	public int cardIndex { get; protected set; }
	private CardArea cardArea;
	private CardData cardData;

	public GameObject collectibleHolderTemplate;
	
	public float collectibleHolderPadding;
	
	public bool collectibleHolderAnimationInProgress;
	
	/// <summary>
	/// The first entry is the template itself. Any further entries are clones placed beside it.
	/// </summary>
	private List<GameObject> collectibleHolders = new List<GameObject>();

	public bool animateCollectibleHolders;
	
	public bool animateCollectibleHolderItems;

	public List<RectTransform> collectibleHolderAnimatables = new List<RectTransform>();

	private int badBingoCount = 0;
	/// <summary>
	/// 0 means no bad-bingo overlay is pending. Any other value is the Time.time at which Update
	/// hides it.
	/// </summary>
	private float clearBadBingoTime = 0f;

	/// <summary>
	/// Set once the tutorial arrows are created. It stops duplicate arrows, and OnDisable uses it
	/// to know there are arrows to remove.
	/// </summary>
	private bool showingArrows;
	
	private static float AnimateOutDuration = 0.5f;
	private static float AnimateOutDelay = 0.08f;

	private void OnDisable()
	{
		if (Singleton<BingoPop>.Instance != null && this.showingArrows)
		{
			// The arrows are removed only while the bingo-button step is still incomplete.
			if(!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.PressedBingoButton))
			{
				Singleton<BingoPop>.Instance.tutorialController.RemoveArrows(TutorialController.TutorialStep.PressedBingoButton);
			}
		}
	}

	void OnDestroy()
	{
		if (this.cardData != null)
		{
			this.cardData.kv.RemoveValueObserver<CardData.State>(CardData.KV.State, this.CardStateChanged);
			this.cardData.kv.RemoveValueObserver<int>(CardData.KV.Rank, this.CardRankChanged);
			this.cardData.kv.RemoveValueObserver<int>(CardData.KV.NumBingos, this.NumBingosChanged);
		}
	}

	void Update()
	{
		if(clearBadBingoTime > 0f && Time.time >= clearBadBingoTime)
		{
			this.HideBadBingoOverlay();
		}
	}

	public virtual void Configure(int cardIndex, CardArea cardArea, int rows, int columns)
	{
		this.cardIndex = cardIndex;
		this.cardArea = cardArea;

		var stageData = GameController.CurrentStage();
		if (stageData.goneFishinStageData != null)
		{
			// Collectible holders are hidden only when a Gone Fishin stage does not use
			// collectibles and both holders exist.
			if (!stageData.goneFishinStageData.useCollectible && this.collectibleHolderFront != null && this.collectibleHolderBack != null)
			{
				this.collectibleHolderFront.SetActive(false);
				this.collectibleHolderBack.SetActive(false);
			}
		}

		string cardImage = stageData.CardBackground(this.cardIndex);
		var cardDynImage = this.gameCard.GetComponent<BPDynamicImage>();
		cardDynImage.SetBaseSprite("Assets/Bundles/Auto/Sprites/Stages/Themes/" + stageData.stageRef + "/" + cardImage + ".png");
		// handle possible Jackpot images
		var highStakesData = Singleton<BingoPop>.Instance.gameController.data as GameDataHighStakes;
		var jackpotData = Singleton<BingoPop>.Instance.userController.jackpotEvents.GetJackpotEventDataByStageKey(stageData.stageRef);
		// When the jackpot check passes, its card art replaces the stage background set just
		// above.
		bool shouldRewardJackpot = Singleton<BingoPop>.Instance.userController.jackpotEvents.ShouldRewardJackpot(stageData, highStakesData, cardIndex, 4, jackpotData);
		if (shouldRewardJackpot)
		{
			cardDynImage.SetBaseSprite("Resources/Sprites/GameView/jackpot-card.png");
		}

		var themeNotifier = this.GetComponent<ThemeNotifier>();
		if (themeNotifier != null)
		{
			themeNotifier.theme = Singleton<BingoPop>.Instance.gameController.theme;
		}
		
		string cardOverlay = stageData.CardOverlayBackground(this.cardIndex);

		// first check if we need to override the Good Bingo overlay

		foreach (EventData eventData in Singleton<BingoPop>.Instance.userController.events.CurrentlyRunningEvents())
		{
			if (eventData.globalCollection != null && !eventData.globalCollection.goodBingoImagePath.IsNullOrEmpty ())
			{
				var goodBingoAnim = this.goodOverlay.GetComponent<GoodBingoAnimation>();
				goodBingoAnim.circle.GetComponent<BPDynamicImage>().SetBaseSprite(String.Format("{0}/bingoGoodBingoBackground", eventData.globalCollection.goodBingoImagePath));
				goodBingoAnim.label.GetComponent<BPDynamicImage>().SetBaseSprite(String.Format("{0}/bingoGoodBingoBINGO", eventData.globalCollection.goodBingoImagePath));
				break;
			}
		}

		var dynImage = this.goodOverlay.GetComponent<BPDynamicImage>();
		dynImage.SetBaseSprite("Assets/Bundles/Auto/Sprites/Stages/Themes/" + stageData.stageRef + "/" + cardOverlay + ".png");

		if (this.badOverlay != null)
		{
			var badDynImage = this.badOverlay.GetComponent<BPDynamicImage>();
			badDynImage.SetBaseSprite("Assets/Bundles/Auto/Sprites/Stages/Themes/" + stageData.stageRef + "/" + cardOverlay + ".png");	
		}
		
		var card = Singleton<BingoPop>.Instance.gameController.data.GetCardData(this.cardIndex);
		this.cardData = card;
		
		// The other two subscriptions are removed in OnDestroy.
		card.kv.AddValueObserver<CardData.State>(CardData.KV.State, this.CardStateChanged, true);
		card.kv.AddValueObserver<int>(CardData.KV.Rank, this.CardRankChanged);
		card.kv.AddValueObserver<int>(CardData.KV.NumBingos, this.NumBingosChanged);

		// Passing true includes inactive cells, so hidden cells are bound too.
		foreach (CardCellView cellView in this.gameObject.GetComponentsInChildren<CardCellView>(true) )
		{
			cellView.Initialize(this.cardIndex, this);
		}
		// The layout is recomputed as each card is configured, so it reflects the cards added so
		// far.
		this.cardArea.GetComponent <CardArea>().UpdateCardLayout();
		
		this.gameObject.SetActive(true);
		
		var modeData = stageData.Mode();
		// collectible holders
		if (modeData.hiddenObjectsRequired > 0)
		{
			this.collectibleHolderTemplate.SetActive(true);
			this.collectibleHolders.Add(this.collectibleHolderTemplate);
			
			// The template counts as the first holder. For example, hiddenObjectsRequired of 3
			// keeps the template and adds 2 clones under the same parent.
			for (int i = 1; i < modeData.hiddenObjectsRequired; ++i)
			{
				GameObject holderInstance = GameObject.Instantiate(this.collectibleHolderTemplate);
				this.collectibleHolders.Add(holderInstance);
				holderInstance.transform.SetParent(this.collectibleHolderTemplate.transform.parent, false);
			}
		}
		else
		{
			this.collectibleHolderTemplate.SetActive(false);
		}

		this.bingoButton.SetActive(modeData.showBingoButton);	
	}
	
	public GameObject GetCollectableHolder(int index)
	{
		if (this.collectibleHolders.Count > index)
		{
			return this.collectibleHolders[index];
		}
		
		// Logs the error and returns null instead of throwing when the index is past the last
		// holder.
		VelrilixDebug.LogError("CardView: Tried to get a collectableHolder that was not available");
		
		return null;
	}

	public void AnimateOut()
	{
		float screenHeight = -Screen.height * 2;

		Vector3 desiredPosition = this.transform.localPosition;
		// The card moves to the canvas while keeping its world position. It can then outlive the
		// grid that CardArea clears right after.
		this.transform.SetParent(ViewStackController.GetCanvas().transform, true);

        GoTweenChain chain = new GoTweenChain();
		// Cards leave in reverse order. Index 0 waits 4 * 0.08 = 0.32 s and index 3 waits 0.08 s.
		chain.appendDelay((4 - cardIndex) * AnimateOutDelay);
        // screenHeight is negative, so the offset adds twice the screen height to y and moves the
        // card 2 * Screen.height upward over 0.5 s.
        chain.append(new GoTween(this.GetRectTransform(), AnimateOutDuration, new GoTweenConfig()
            .setEaseType(GoEaseType.Linear)
            .localPosition(desiredPosition + new Vector3(-0.5f, -screenHeight)))
        );

        // The object is destroyed when the movement chain completes. The rotation chain, which has
        // the same delay and duration, runs alongside it.
        chain.setOnCompleteHandler(_ => Destroy(this.gameObject));
        chain.play();

        GoTweenChain chainRot = new GoTweenChain();
		chainRot.appendDelay((4 - cardIndex) * AnimateOutDelay);
        chainRot.append(new GoTween(this.GetRectTransform(), AnimateOutDuration, new GoTweenConfig()
            .setEaseType(GoEaseType.Linear)
            .localRotation(RotationHelper.zRotation(120.0f)))
        );
        chainRot.play();
	}

	public void UnlockCard()
	{
		foreach(CardCellView cellView in this.gameObject.GetComponentsInChildren<CardCellView>(true) )
		{
			cellView.VisualizeStartingRewards();
		}
	}

	public void OnCellClicked(int row,int column)
	{
		Singleton<BingoPop>.Instance.gameController.logic.cardLogic.OnCellClicked(this.cardIndex, row, column);
	}

	public bool IsHiddenObjectCard ()
	{
		if(this.collectibleHolders.Count > 0)
		{
			return true;
		}
		return false;
	}
	public virtual void ShowGoodBingoOverlay()
	{
		if(this.IsHiddenObjectCard ())
		{
			// On hidden-object cards, the overlay and its sound wait until the hidden-object
			// animation delay and duration have passed, plus 0.25 s. Other cards show the overlay
			// at once, with no sound from here.
			BPTimerController.ScheduleTimer((RVHiddenObject.AnimationShowDelay + RVHiddenObject.TotalAnimationDuration + 0.25f), () => {
				var stageData = GameController.CurrentStage();
				Singleton<BingoPop>.Instance.audioManager.PlaySound(stageData.GetGoodBingoSoundPath(cardIndex));
				this.goodOverlay.SetActive(true);
			}, 0f, "ShowGoodBingoOverlay");	
		}
		else
		{
			this.goodOverlay.SetActive(true);
		}
	}

	public void PlayBingoAnimation(int numBingos)
	{
		string animationTrigger = string.Empty;
		var card = Singleton<BingoPop>.Instance.gameController.data.GetCardData(this.cardIndex);

		switch (numBingos) 
		{
		case 1:
			animationTrigger = "singleBingo";
			break;
		case 2:
			this.numBingoImage.sprite = this.DoubleBingoSprite;
			animationTrigger = "multipleBingo";
			break;
		case 3:
			this.numBingoImage.sprite = this.TripleBingoSprite;
			// A third bingo uses the staying animation only if it meets or exceeds the card's
			// maxBingos. Values outside 1 to 4 leave the trigger empty, so nothing plays.
			if (numBingos >= card.maxBingos)
			{
				animationTrigger = "multipleBingoStay";
			}
			else
			{
				animationTrigger = "multipleBingo";
			}
			break;
		case 4:
			this.numBingoImage.sprite = this.MegaBingoSprite;
			animationTrigger = "megaBingo";
			break;
		}

		if (!string.IsNullOrEmpty(animationTrigger))
		{
			// The trigger fires only if numBingos is at least min(card.numBingos, card.maxBingos).
			// For example, a call for 2 when the card has 3 bingos and a max of 3 is skipped.
			var effectiveNumBingos = Mathf.Min(card.numBingos, card.maxBingos);
		
			if (numBingos >= effectiveNumBingos)
				GetComponent<Animator>().SetTrigger(animationTrigger);
		}
	}

	public void ShowBadBingoOverlay()
	{
		this.badOverlay.SetActive(true);
		this.badOverlay.GetComponent<BadBingoAnimation>().AnimateIn();
		this.badBingoCount++;
		// Update hides the overlay once Time.time reaches this value. A repeat bad bingo pushes
		// the deadline out.
		this.clearBadBingoTime = Time.time + GameController.CurrentStage().Mode().badBingoDuration;
	}
	
	public void HideBadBingoOverlay()
	{
		this.badOverlay.GetComponent<BadBingoAnimation>().AnimateOut();
		// Resetting the time to 0 stops Update from hiding the overlay again.
		this.clearBadBingoTime = 0f;
	}
	
	public void CardStateChanged(object sender, object key, CardData.State state, CardData.State oldState)
	{
		if (state == CardData.State.GoodBingo)
		{
			this.ShowGoodBingoOverlay();
		}
	}

	public void CardRankChanged(object sender, object key, int rank, int oldRank)
	{
		this.goodOverlay.GetComponent<GoodBingoAnimation>().QueueMedalAnimation(rank);
	}
	
	public void NumBingosChanged(object sender, object key, int numBingos, int oldNumBingos)
	{
		Singleton<BingoPop>.Instance.gameController.logic.cardLogic.OnNumBingosChanged(this, numBingos);
	}
	
	public void HandleTutorialBingo()
	{
		// Arrows appear only in the "default" and "classic_1" modes, when the bingo-button step is
		// incomplete and the card has at least one valid bingo.
		if (LobbyController.CurrentStage().modeKey == "default" || LobbyController.CurrentStage().modeKey == "classic_1")
		{
			if(!this.showingArrows && !Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.PressedBingoButton)
				&& Singleton<BingoPop>.Instance.gameController.logic.ValidateBingo(this.cardIndex).Count > 0)
			{
				// on iPad 2, Z positions are the wrong order and the instantiated arrows are fogged
				// so parent the arrow to the card and offset it up
				// then switch parent to 2D canvas
				GameObject arrowLeft = Singleton<BingoPop>.Instance.tutorialController.InstantiateArrow(TutorialController.TutorialStep.PressedBingoButton, 180f, 0, 270); 
				arrowLeft.transform.SetParent(this.bingoButton.transform, false);
				arrowLeft.transform.localPosition = new Vector3 (-this.bingoButton.GetRectTransform().rect.width, 0, 0	);
				// Passing true keeps the world position, so the arrow stays beside the button
				// after moving to the canvas.
				arrowLeft.transform.SetParent(ViewStackController.GetCanvas().transform, true);
				
				GameObject arrowRight = Singleton<BingoPop>.Instance.tutorialController.InstantiateArrow(TutorialController.TutorialStep.PressedBingoButton, 0, 0, 90);
				arrowRight.transform.SetParent(this.bingoButton.transform, false);
				arrowRight.transform.localPosition = new Vector3 (this.bingoButton.GetRectTransform().rect.width, 0, 0);
				arrowRight.transform.SetParent(ViewStackController.GetCanvas().transform, true);
				
				this.showingArrows = true;
			}
		}
	}

	public void DisableClickBlocker()
	{
		this.clickBlocker.SetActive(false);
	}
	
	/// <summary>
	/// Requires the game logic to be GameLogicHighStakes; the cast throws InvalidCastException for
	/// any other logic type.
	/// </summary>
	public void CheckForEndState()
	{
		((GameLogicHighStakes)Singleton<BingoPop>.Instance.gameController.logic).HandleGameEndBasedOnBingos();
	}
}
