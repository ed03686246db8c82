/*
 * Handles the view side of a foundation pile. It plays a reward sound when a card carrying reward
 * data lands, and updates score and win state after each move. It spawns and drives the landing
 * particle effect scaled by the current combo, and swaps a wild card's centre icon between the
 * pile's suit and the wild image as it enters or leaves.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnityKlondikeFoundationPile : UnitySolitaireCardPile
{
    public SolitaireGameController gameController;
    public GameObject cardOnFoundationAnimationPrefab;
    private CardOnFoundationAnimation cardOnFoundationAnimation;
    public FoundationComboController comboController;

    /// <summary>
    /// The landing effect is created once, under the effects container at its origin, and reused
    /// for every card.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        GameObject cardOnFoundationAnimationGO = Object.Instantiate(cardOnFoundationAnimationPrefab);
        cardOnFoundationAnimationGO.transform.SetParent(effectsContainer, false);
        cardOnFoundationAnimationGO.transform.localPosition = Vector3.zero;
        cardOnFoundationAnimation = cardOnFoundationAnimationGO.GetComponent<CardOnFoundationAnimation>();
    }

    public override void AddCard(SolitairePlayingCard card, bool bottomCard)
    {
        ((UnitySolitairePlayingCard)card.behaviour).SetTouchEnabled(true);
        base.AddCard(card, bottomCard);

        // The sound is chosen by reward type. Other reward types play nothing. It is skipped when
        // the game was run directly from the game scene.
        if (card.rewardData != null && !SolitaireGameSceneController.RanGameDirectlyFromGameScene)
        {
            // NOTE: Audio will not continue to play when the solitaire game reload happens on adding a card to the foundation pile
            // because AddCard is called when the game data loads in the foundation pile
            switch (card.rewardData.rewardType)
            {
                case SolitaireCardRewardType.cherry:
                    Singleton<BingoPop>.Instance.audioManager.PlayAudio("claim_reward_cherry", "menu_general", string.Empty, "sound_effects");
                    break;
                case SolitaireCardRewardType.collection:
                    Singleton<BingoPop>.Instance.audioManager.PlayAudio("claim_reward_collection", "menu_general", string.Empty, "sound_effects");
                    break;
                case SolitaireCardRewardType.puzzle:
                    Singleton<BingoPop>.Instance.audioManager.PlayAudio("claim_reward_puzzle", "menu_general", string.Empty, "sound_effects");
                    break;
                case SolitaireCardRewardType.xp:
                    Singleton<BingoPop>.Instance.audioManager.PlayAudio("claim_reward_xp", "menu_general", string.Empty, "sound_effects");
                    break;
            }
        }
    }

    public override void RemoveCard(SolitairePlayingCard card, bool bottomCard)
    {
        base.RemoveCard(card, bottomCard);
    }

    /// <summary>
    /// The order matters. The score is recalculated before the wild card is recoloured and the win
    /// check runs. The particles are then scaled to the combo index before the animation plays at
    /// that index.
    /// </summary>
    public override void OnBottomCardMovedToPile(SolitairePlayingCard card)
    {
        base.OnBottomCardMovedToPile(card);
        card.OnCardMovedToFoundation();
        gameController.RecalculateCurrentScore();
        if (card.WildSuit)
        {
            OnMovedWildCardToFoundation(card);
        }
        gameController.HandleWinCondition();
        cardOnFoundationAnimation.scalableParticles.ApplyScaleLevel(comboController.comboIndex);
        cardOnFoundationAnimation.OnFoundationAnimation(comboController.comboIndex);
    }

    public override void OnBottomCardMovedFromPile(SolitairePlayingCard card)
    {
        base.OnBottomCardMovedFromPile(card);
        gameController.RecalculateCurrentScore();
        OnMovedWildCardFromFoundation(card);
    }


    /// <summary>
    /// The wild card is first set uncoloured. Its centre icon is then loaded asynchronously, and
    /// the sprite is only replaced if the load succeeds.
    /// </summary>
    private void OnMovedWildCardToFoundation(SolitairePlayingCard card)
    {
        if (!card.WildSuit)
        {
            return;
        }
        UnitySolitairePlayingCard uCard = (UnitySolitairePlayingCard)card.behaviour;
        uCard.SetUncolouredWildSuit();
        // The icon uses the suit of the first card in the pile's list.
        Suit suit = GetSuitOfBottomCard();
        string suitImagePath = UnitySolitairePlayingCard.GetImagePathForSuit(suit);
        ResourceHelper.LoadSprite(suitImagePath, (success, sprite) =>
        {
            if (success)
            {
                uCard.centerSuitImage.sprite = sprite;
            }
        });
    }

    /// <summary>
    /// Puts the wild image back on a wild card leaving the foundation. Cards that are not wild are
    /// ignored.
    /// </summary>
    private void OnMovedWildCardFromFoundation(SolitairePlayingCard card)
    {
        if (!card.WildSuit)
        {
            return;
        }
        UnitySolitairePlayingCard uCard = (UnitySolitairePlayingCard)card.behaviour;
        string suitImagePath = UnitySolitairePlayingCard.wildImagePath;
        ResourceHelper.LoadSprite(suitImagePath, (success, sprite) =>
        {
            if (success)
            {
                uCard.centerSuitImage.sprite = sprite;
            }
        });
    }

    /// <summary>
    /// Returns clubs when the pile is empty.
    /// </summary>
    private Suit GetSuitOfBottomCard()
    {
        if (pile.cards.Count > 0)
        {
            return pile.cards[0].suit;
        }
        else
        {
            return Suit.clubs;
        }
    }
}
