// The game's list item (missing from the first commit): the view a ListView makes for one data element.
using UnityEngine;

public class ListViewItem : MonoBehaviour
{
	// EventDispatcher key sent when a store item asks to confirm a purchase, so the others drop their confirm state.
	public const string StoreBuyConfirmEvent = "StoreBuyConfirmEvent";

	public int index;
	public object data;
	public MonoBehaviour parent;

	// The room the item takes in its list's layout.
	public virtual Vector2 GetSize()
	{
		RectTransform rectTransform = transform as RectTransform;
		return rectTransform != null ? rectTransform.rect.size : Vector2.zero;
	}
}
