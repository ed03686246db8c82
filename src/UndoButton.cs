/*
 * Undo button limited to SolitaireConfigValues.UndoCount uses. Each successful undo lowers the
 * count and its label, and the button is disabled at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UndoButton : MonoBehaviour
{
	public Text undoCountLabel;
	public Button button;
	public UnitySolitaireCardsController cardsController;

	int undoCount = SolitaireConfigValues.UndoCount;

	private void Awake()
	{
		undoCount = SolitaireConfigValues.UndoCount;
		UpdateUndoText();
		if(undoCount <= 0)
		{
			button.interactable = false;
		}
    }

	private void UpdateUndoText()
	{
		undoCountLabel.text = undoCount.ToString();
	}

    public void OnClick()
    {
		// An undo that finds an empty history returns false and does not use up a count.
		if(cardsController.UndoLastMove ())
		{
			if(undoCount > 0)
			{
				undoCount-=1;
				UpdateUndoText();
			}

			if(undoCount <= 0)
			{
				button.interactable = false;
			}
		}
    }
}
