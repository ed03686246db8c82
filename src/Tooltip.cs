/*
 * Speech-bubble tooltip created from a prefab under the main canvas. InstantiateTooltip sets its
 * starting size. The caller sets direction and text, then calls AdjustPosition. AdjustPosition
 * widens the bubble to fit the text, orients the arrow and pivot, and places the bubble beside a
 * source RectTransform. If the bubble would cross a canvas edge, it shifts the text and background
 * back inside while the arrow stays put. The first left mouse press anywhere removes the tooltip.
 */
using UnityEngine;

public class Tooltip : MonoBehaviour
{
	public static string TooltipPrefab = "Prefabs/LobbyView/Tooltip";

	public GameObject bubble;
	public BPText bpText;
	public GameObject textAndBackground;
	public GameObject arrow;
	/// <summary>
	/// Must be set before AdjustPosition, which uses it to place the arrow, pivot and offset.
	/// </summary>
	public Direction direction;

	private string _text;
	public string text {
		get {
			return _text;
		}

		set {
			_text = value;
			// Setting text pushes it to bpText straight away, so AdjustPosition can measure its
			// preferred width.
			bpText.SetText(_text);
		}
	}


	public static Tooltip InstantiateTooltip(Vector2 size)
	{
		var go = Instantiate(Resources.Load(TooltipPrefab)) as GameObject;
		var tooltip = go.GetComponent<Tooltip>();
		// Starts under the canvas without keeping world position, so the prefab's local layout
		// applies.
		tooltip.transform.SetParent(ViewStackController.GetCanvas().transform, false);

		tooltip.AdjustWidthAndHeight(size);

		return tooltip;
	}

	public enum Direction
	{
		Above,
		Below, 
		Left, 
		Right
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			// Any left mouse press, including one on the tooltip itself, dismisses it.
			NotifyAndDestroy.Object(gameObject);
		}
	}

	void AdjustWidthAndHeight(Vector2 size)
	{
		this.GetRectTransform().sizeDelta = size;
	}

	public void AdjustPosition(RectTransform sourceTransform)
	{
		// The width is the text's preferred width plus 30, but never less than the height; for
		// example, a height of 80 gives 130 for 100-wide text, and 80 for 40-wide text.
		float bubbleWidth = Mathf.Max(bpText.GetTextComponent().preferredWidth + 30, this.GetRectTransform().rect.height);
		float bubbleHeight = this.GetRectTransform().rect.height;

		this.GetRectTransform().sizeDelta = new Vector2(bubbleWidth, bubbleHeight);

		
		Vector2 adjustedAnchorPos = new Vector2();

		//need to calculate 1/2 the total dimension, 1/2 the height of canvas
		//if either x or y exceed then we do an extra adjust
		//after which, we then need to check whether the requested location is off screen...
		
		if (direction == Direction.Above)
		{
			// Each branch puts the arrow on the side facing the source, sets the pivot on that
			// same edge, and offsets the anchor by half the source's size toward that side.
			this.arrow.transform.localPosition = new Vector3(0, -bubbleHeight / 2, 0);
			this.GetRectTransform().pivot = new Vector2(0.5f, 0.0f);
			adjustedAnchorPos = new Vector2(0, sourceTransform.rect.height / 2);
		}
		else if (direction == Direction.Below)
		{
			this.arrow.transform.localPosition = new Vector3(0, bubbleHeight / 2, 0);
			// Rotate is relative to the arrow's current rotation; the Above branch keeps the
			// prefab's rotation.
			this.arrow.transform.Rotate(0, 0, 180);
			this.GetRectTransform().pivot = new Vector2(0.5f, 1.0f);
			adjustedAnchorPos = new Vector2(0, -sourceTransform.rect.height/2);
		}
		else if (direction == Direction.Left)
		{
			this.arrow.transform.localPosition = new Vector3(bubbleWidth / 2, 0, 0);
			this.arrow.transform.Rotate(0, 0, 90);
			this.GetRectTransform().pivot = new Vector2(1.0f, 0.5f);
			adjustedAnchorPos = new Vector2(-sourceTransform.rect.width / 2, 0);
		}
		else if (direction == Direction.Right)
		{
			this.arrow.transform.localPosition = new Vector3(-bubbleWidth / 2, 0, 0);
			this.arrow.transform.Rotate(0, 0, 270);
			this.GetRectTransform().pivot = new Vector2(0.0f, 0.5f);
			adjustedAnchorPos = new Vector2(sourceTransform.rect.width / 2, 0);
		}
		// Parenting to the source with worldPositionStays false makes anchoredPosition relative to
		// the source. Parenting back with true keeps the resulting world position on the canvas.
		this.transform.SetParent(sourceTransform, false);
		this.GetRectTransform().anchoredPosition = adjustedAnchorPos;
		this.transform.SetParent(ViewStackController.GetCanvas().transform, true);
		// Reparenting with world position kept can change localScale, so it is set back to one.
		this.transform.localScale = Vector3.one;
		RectTransform canvasTransform = ViewStackController.GetCanvas().gameObject.GetRectTransform();
		// Only the axis across the arrow is checked, and at most one edge correction is applied
		// because each branch returns.
		if (direction == Direction.Above || direction == Direction.Below)
		{
			//check for borders in the x direction, small amounts should be ok since the arrow is also now in the local space
			if (this.transform.localPosition.x - bubbleWidth / 2 < -canvasTransform.sizeDelta.x / 2)
			{
				// Shifts the inner content right by the overflow; for example, canvas width 1000,
				// bubble width 200 and x -450 give (450 + 100) - 500 = 50.
				float amountToMove = (-this.transform.localPosition.x + bubbleWidth / 2) + -canvasTransform.sizeDelta.x / 2;
				this.textAndBackground.GetRectTransform().localPosition = new Vector3(amountToMove, 0, 0);
				return;
			}

			if (this.transform.localPosition.x + bubbleWidth / 2 > canvasTransform.sizeDelta.x / 2)
			{
				// Shifts the inner content left by the overflow; for example, canvas width 1000,
				// bubble width 200 and x 450 give (-450 - 100) + 500 = -50.
				float amountToMove = (-this.transform.localPosition.x - bubbleWidth / 2) + canvasTransform.sizeDelta.x / 2;
				this.textAndBackground.GetRectTransform().localPosition = new Vector3(amountToMove, 0, 0);
				this.textAndBackground.GetRectTransform().anchoredPosition = new Vector2(amountToMove, 0);
				return;
			}
		}
		else if (direction == Direction.Left || direction == Direction.Right)
		{
			if (this.transform.localPosition.y - bubbleHeight / 2 < -canvasTransform.sizeDelta.y / 2)
			{
				// Same correction vertically; for example, canvas height 800, bubble height 80 and
				// y -380 give (380 + 40) - 400 = 20.
				float amountToMove = (-this.transform.localPosition.y + bubbleHeight / 2) + -canvasTransform.sizeDelta.y / 2;
				this.textAndBackground.GetRectTransform().localPosition = new Vector3(0, amountToMove, 0);
				this.textAndBackground.GetRectTransform().anchoredPosition = new Vector2(0, amountToMove);
				return;
			}

			if (this.transform.localPosition.y + bubbleHeight / 2 > canvasTransform.sizeDelta.y / 2)
			{
				// For example, canvas height 800, bubble height 80 and y 380 give (-380 - 40) +
				// 400 = -20, moving the content down.
				float amountToMove = (-this.transform.localPosition.y - bubbleHeight / 2) + canvasTransform.sizeDelta.y / 2;
				this.textAndBackground.GetRectTransform().localPosition = new Vector3(0, amountToMove, 0);
				this.textAndBackground.GetRectTransform().anchoredPosition = new Vector2(0, amountToMove);
				return;
			}
		}
	}
}
