/*
 * Sets up the Unity side of a Klondike game and connects it to the logic controller. Awake wraps
 * each scene pile in a logic pile and registers it with the controller. PrepareGame then installs
 * a card factory, resets or creates the hints controller and may replace the seed. BeforeDeal and
 * OnDeal stack every card at the deal origin and give each one a staggered unlock time so the
 * cards fly out one after another. The game-specific hooks end or advance the foundation combo as
 * cards move.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnityKlondikeCardsController : UnitySolitaireCardsController
{
    /// <summary>
    /// Delays in seconds between two successive cards starting their deal animation. The tableau
    /// and the draw pile each run their own timer from the same start time, so the two animate in
    /// parallel.
    /// </summary>
    public static float cardDealTableauPileInterval = 0.05f;
    public static float cardDealDrawPileInterval = 0.06f;

    // game specific piles
    public List<UnitySolitaireCardPile> foundationCardPileBehaviours;
    public List<UnitySolitaireCardPile> tableauPileBehaviours;
    public UnitySolitaireCardPile drawPileBehaviour;
    public UnitySolitaireCardPile discardPileBehaviour;

    public SolitaireExitButton exitButton;
    // UI
    public GameObject cardPilesParent;
    public Text gameTimeCounter;
    public Text gameSeedOutput;
    public FoundationComboController foundationComboController;
    public Canvas canvas;

    /// <summary>
    /// Typed view of the base controller. The getter casts, so it throws if any other controller
    /// type was assigned.
    /// </summary>
    public KlondikeCardsController klondikeController
    {
        get { return (KlondikeCardsController)controller; }
        set { controller = value; }
    }

    /// <summary>
    /// Undoing a move always ends the foundation combo, but only when the base undo reports that a
    /// move was actually reverted.
    /// </summary>
    public override bool UndoLastMove()
    {
        if (base.UndoLastMove())
        {
            foundationComboController.BreakCombo();
            return true;
        }
        return false;
    }

    /// <summary>
    /// The auto-complete controller is created here and pointed at the Klondike controller, so
    /// Initialize must run before auto-complete is used.
    /// </summary>
    public override void Initialize(SolitaireCardsController aController)
    {
        base.Initialize(aController);
        KlondikeAutoCompleteController autoCompleteController = new KlondikeAutoCompleteController();
        autoCompleteController.cardsController = klondikeController;
        this.autoCompleteController = autoCompleteController;
    }

    /// <summary>
    /// Each pile gets an indexOfPile equal to its position in its inspector list. The draw and
    /// discard piles both get index 0. The discard pile is built first because the draw pile
    /// constructor needs it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < foundationCardPileBehaviours.Count; i++)
        {
            KlondikeFoundationPile fPile = new KlondikeFoundationPile(foundationCardPileBehaviours[i]);
            fPile.indexOfPile = i;
            klondikeController.FoundationCardPiles.Add(fPile);
        }
        for (int i = 0; i < tableauPileBehaviours.Count; i++)
        {
            KlondikeTableauPile tPile = new KlondikeTableauPile(tableauPileBehaviours[i]);
            tPile.indexOfPile = i;
            klondikeController.TableauPiles.Add(tPile);
        }

        KlondikeDiscardPile discardPile = new KlondikeDiscardPile(discardPileBehaviour);
        discardPile.indexOfPile = 0;
        klondikeController.DiscardPile = discardPile;

        KlondikeDrawPile drawPile = new KlondikeDrawPile(drawPileBehaviour, discardPile);
        drawPile.indexOfPile = 0;
        klondikeController.DrawPile = drawPile;

        // The layout is authored for left-handed play and is mirrored once at startup.
        // ToggleRightHandedMode flips scales, so calling it a second time restores the original
        // layout.
        if (SolitaireConfigValues.rightHandedMode)
        {
            ToggleRightHandedMode();
        }
    }

    /// <summary>
    /// A move counts for the combo only when it crosses the foundation boundary. Into the
    /// foundation from another pile type advances the combo. Out of the foundation breaks it. A
    /// move from one foundation to another does neither.
    /// </summary>
    protected override void HandleComboOnCardMove(int fromPileType, int toPileType)
    {
        base.HandleComboOnCardMove(fromPileType, toPileType);

        if (toPileType == SolitaireCardPile.PileTypes.Foundation && fromPileType != SolitaireCardPile.PileTypes.Foundation)
        {
            //added something to foundation
            foundationComboController.HandleCardAddedToFoundation();
        }

        if (toPileType != SolitaireCardPile.PileTypes.Foundation && fromPileType == SolitaireCardPile.PileTypes.Foundation)
        {
            //removed something from foundation
            foundationComboController.BreakCombo();
        }
    }

    /// <summary>
    /// Takes the screen-space difference between the deal origin and the target pile and uses it as
    /// the card's local position, so the card starts its flight from the origin instead of from its
    /// pile.
    /// </summary>
    private void SetupCardForDealAnimation(UnitySolitaireCardPile cardPile, SolitairePlayingCard card)
    {
        Vector2 initialTransform = RectTransformUtility.WorldToScreenPoint(Camera.main, initialCardTransform.position);
        Vector2 offsetTransform = RectTransformUtility.WorldToScreenPoint(Camera.main, cardPile.gameObject.transform.position);
        Vector3 initialOffset = initialTransform - offsetTransform;
        ((UnitySolitairePlayingCard)card.behaviour).transform.localPosition = initialOffset;
    }

    /// <summary>
    /// Every card is parented to the deal origin at zero offset, so the whole deck sits in one
    /// stack before OnDeal spreads it out.
    /// </summary>
    public override void BeforeDeal(List<SolitairePlayingCard> cards)
    {
        base.BeforeDeal(cards);

        for (var i = 0; i < cards.Count; i++)
        {
            ((UnitySolitairePlayingCard)cards[i].behaviour).gameObject.transform.SetParent(initialCardTransform, false);
            ((UnitySolitairePlayingCard)cards[i].behaviour).gameObject.transform.localPosition = Vector3.zero;
        }

        // While the tutorial step for the rigged game is incomplete, a touch blocker is spawned on
        // the canvas and given the hints controller.
        if (!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.PlayedRiggedGame))
        {
            GameObject tutorialTouchBLocker = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(KlondikeTutorialTouchBlocker.tutorialTouchBlockPrefabPath));
            KlondikeTutorialTouchBlocker blocker = tutorialTouchBLocker.GetComponent<KlondikeTutorialTouchBlocker>();
            blocker.Initialize(canvas);
            blocker.hintsController = hintsController;
            tutorialTouchBLocker.transform.SetParent(canvas.transform, false);
        }
    }

    /// <summary>
    /// Tableau cards are released row by row across the piles. For example, with piles of 1, 2 and
    /// 3 cards, row 0 unlocks at t, t+0.05 and t+0.10, row 1 at t+0.15 and t+0.20, and row 2 at
    /// t+0.25. Draw pile cards count from t separately, 0.06 apart.
    /// </summary>
    public override void OnDeal(List<SolitairePlayingCard> cards)
    {
        base.OnDeal(cards);

        float nextCardUnlockTime = Time.time;
        float nextDrawPileCardUnlockTime = Time.time;
        //unlock cards one at a time after the delay, level by level
        for (var cardLevelIndex = 0; cardLevelIndex < GetTallestTableauPileCount(); cardLevelIndex++)
        {
            for (var i = 0; i < klondikeController.TableauPiles.Count; i++)
            {
                if (cardLevelIndex < klondikeController.TableauPiles[i].cards.Count)
                {
                    UnitySolitaireCardPile uPile = (UnitySolitaireCardPile)klondikeController.TableauPiles[i].behaviour;
                    SetupCardForDealAnimation(uPile, klondikeController.TableauPiles[i].cards[cardLevelIndex]);
                    ((UnitySolitairePlayingCard)klondikeController.TableauPiles[i].cards[cardLevelIndex].behaviour).animateUnlockTime = nextCardUnlockTime;
                    nextCardUnlockTime += cardDealTableauPileInterval;
                }
            }
        }

        ((UnityKlondikeDrawPile)klondikeController.DrawPile.behaviour).transform.SetAsLastSibling();
        // The draw pile was moved to the last sibling just above, so its cards render over the
        // tableau while they animate.
        for (var i = 0; i < klondikeController.DrawPile.cards.Count; i++)
        {
            SetupCardForDealAnimation((UnitySolitaireCardPile)klondikeController.DrawPile.behaviour, klondikeController.DrawPile.cards[i]);
            ((UnitySolitairePlayingCard)klondikeController.DrawPile.cards[i].behaviour).animateUnlockTime = nextDrawPileCardUnlockTime;
            nextDrawPileCardUnlockTime += cardDealDrawPileInterval;
        }

        Singleton<BingoPop>.Instance.audioManager.PlayAudio("deal_cards", "game_general", string.Empty, "sound_effects");
    }

    /// <summary>
    /// Returns the largest card count over all tableau piles, or 0 when there are none. It sets how
    /// many rows OnDeal walks.
    /// </summary>
    private int GetTallestTableauPileCount()
    {
        int maxNum = 0;
        for (var i = 0; i < klondikeController.TableauPiles.Count; i++)
        {
            if (klondikeController.TableauPiles[i].cards.Count  > maxNum)
            {
                maxNum = klondikeController.TableauPiles[i].cards.Count;
            }
        }
        return maxNum;
    }

    /// <summary>
    /// The start time is stamped after the base preparation. The factory must be set before cards
    /// are created.
    /// </summary>
    public override void PrepareGame(SolitaireGameData aGameData)
    {
        // custom propert of kloncike games
        base.PrepareGame(aGameData);
        aGameData.startTime = System.DateTime.Now;

        controller.SetPlayingCardFactory(new UnityKlondikePlayingCardFactor(this));
        if (hintsController != null)
        {
            hintsController.Reset();
        }
        else
        {
            hintsController = new UnityKlondikeHintsController(klondikeController, exitButton);
        }

        // While the tutorial step is incomplete, a fixed seed replaces the generated one.
        if (!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.PlayedRiggedGame))
        {
            aGameData.cardGenerationSeed = 1896438916;
        }

        if(gameSeedOutput != null)
        {
            gameSeedOutput.text = aGameData.cardGenerationSeed.ToString();
        }
    }

    /// <summary>
    /// The card GameObjects are destroyed while the piles still list them, and only then does the
    /// base clear its state.
    /// </summary>
    public override void ClearAllCards()
    {
        foreach (List<SolitaireCardPile> cardPiles in controller.cardPilesDict.Values)
        {
            foreach (SolitaireCardPile cardPile in cardPiles)
            {
                for (var i = 0; i < cardPile.cards.Count; i++)
                {
                    Destroy(((UnitySolitairePlayingCard)cardPile.cards[i].behaviour).gameObject);
                }

            }
        }

        base.ClearAllCards();
    }

    /// <summary>
    /// Mirrors the pile parent horizontally and lets each pile flip its own scale and offsets. The
    /// deal origin is flipped too, so deal animations start from the mirrored side.
    /// </summary>
    public void ToggleRightHandedMode()
    {
        Vector3 localScale = cardPilesParent.transform.localScale;
        localScale.x *= -1;
        cardPilesParent.transform.localScale = localScale;

        foreach (List<SolitaireCardPile> cardPiles in controller.cardPilesDict.Values)
        {
            for (var i = 0; i < cardPiles.Count; i++)
            {
                UnitySolitaireCardPile uPile = (UnitySolitaireCardPile)cardPiles[i].behaviour;
                uPile.OnRightHandedModeToggle();
            }
        }

        localScale = initialCardTransform.localScale;
        localScale.x *= -1;
        initialCardTransform.localScale = localScale;
    }
}

/// <summary>
/// Card factory installed by PrepareGame. It links each new card back to this scene controller.
/// </summary>
public class UnityKlondikePlayingCardFactor : ISolitairePlayingCardFactory
{
    private UnityKlondikeCardsController cardsController;

    public UnityKlondikePlayingCardFactor(UnityKlondikeCardsController aCardsController)
    {
        cardsController = aCardsController;
    }

    /// <summary>
    /// Loads and instantiates the card prefab on every call, wraps its component in a logic card
    /// with the given suit and rank, and gives the view a reference to the controller.
    /// </summary>
    public SolitairePlayingCard CreatePlayingCard(Suit suit, Rank rank)
    {
        GameObject cardGameObject = Object.Instantiate<GameObject>(Resources.Load<GameObject>(UnitySolitairePlayingCard.prefabPath));
        UnitySolitairePlayingCard uCard = cardGameObject.GetComponent<UnitySolitairePlayingCard>();
        SolitairePlayingCard card = new SolitairePlayingCard(uCard, suit, rank);
        uCard.cardsController = cardsController;
        return card;
    }
}
