// The game's own: a place a dragged card can be dropped on (a pile, or the last card of a pile), lit while the drop is valid.
using UnityEngine;

public interface IHighlightableCardDrop
{
	void ShowHighlight();
	void HideHighlight();
	Bounds GetBounds();
}
