/*
 * Shows how many cards are left in a pile, bouncing on each change. After Start it counts down
 * only once deckCycleCount reaches maxDeckCycles and the count is at or below
 * drawDeckCountdownStart.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardsLeftCounter : MonoBehaviour
{
    public Text counter;
    public UnitySolitaireCardPile uPile;
    public Animator animator;
    public int oldCount;
    public UnityKlondikeCardsController cardsController;

    void Start()
    {
        oldCount = uPile.pile.cards.Count;
        UpdateText();
    }

    void UpdateText()
    {
        counter.text = oldCount.ToString();
    }

    void Update()
    {

        // Nothing updates while deck cycles remain; with no cards controller, this check is
        // skipped.
        if (cardsController != null && SolitaireConfigValues.maxDeckCycles > cardsController.controller.deckCycleCount)
        {
            return;
        }

        int newCount = uPile.pile.cards.Count;
        // Zero is excluded, so when the pile empties, the last shown number (for example 1) stays.
        if (newCount != oldCount && newCount <= SolitaireConfigValues.drawDeckCountdownStart && newCount > 0)
        {
            oldCount = newCount;
            UpdateText();
            if(!animator.GetCurrentAnimatorStateInfo(0).IsName("bounceCounter"))
                animator.SetTrigger("bounce");
        }
    }
}
