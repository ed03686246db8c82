// The game's scroll snap (missing from the first commit): when a ScrollRect is not being dragged, eases
// its content until the nearest child sits at the content's origin along the scroll axis.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BPScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
	public ScrollRect scrollRect;
	public bool snapEnabled = true;
	public float snapSpeed = 10f;

	private bool dragging = false;

	public void OnBeginDrag(PointerEventData eventData)
	{
		dragging = true;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		dragging = false;
	}

	void Update()
	{
		if (!snapEnabled || dragging || scrollRect == null || scrollRect.content == null || scrollRect.content.childCount == 0)
		{
			return;
		}

		RectTransform content = scrollRect.content;
		Vector2 position = content.anchoredPosition;
		Vector2 target = position;
		float nearest = float.MaxValue;
		foreach (Transform child in content)
		{
			Vector2 childTarget = new Vector2(-child.localPosition.x, -child.localPosition.y);
			float distance = scrollRect.horizontal ? Mathf.Abs(childTarget.x - position.x) : Mathf.Abs(childTarget.y - position.y);
			if (distance < nearest)
			{
				nearest = distance;
				target = scrollRect.horizontal ? new Vector2(childTarget.x, position.y) : new Vector2(position.x, childTarget.y);
			}
		}

		content.anchoredPosition = Vector2.Lerp(position, target, Mathf.Min(1f, snapSpeed * Time.deltaTime));
	}
}
