/*
 * Blocks touches during tutorials, either with one full-screen blocker or with four rectangles
 * around a single allowed RectTransform. Initialize must run first: it stores the canvas used for
 * sizes and starts in full-screen mode. AllowTouchToTransform measures the target in canvas units
 * and sizes the four blockers around it. GoToFullScreenTouchBlock returns to full-screen blocking,
 * and EndTouchBlocking turns off all blocking.
 */
using UnityEngine;

public class TutorialTouchBlocker : MonoBehaviour {
	
	public RectTransform touchBlockLeft;
	public RectTransform touchBlockRight;
	public RectTransform touchBlockTop;
	public RectTransform touchBlockBottom;
	public GameObject fullscreenTouchBlock;
	protected Canvas canvas;
	
	public virtual void Initialize(Canvas aCanvas)
	{
		this.canvas = aCanvas;
		SetFullscreenTouchBlockEnabled(true);
		SetTransformTouchBlockEnabled(false);
	}
	
	protected void SetFullscreenTouchBlockEnabled(bool enabled)
	{
		this.fullscreenTouchBlock.SetActive(enabled);
	}
	
	protected void SetTransformTouchBlockEnabled(bool enabled)
	{
		this.touchBlockLeft.gameObject.SetActive(enabled);
		this.touchBlockRight.gameObject.SetActive(enabled);
		this.touchBlockTop.gameObject.SetActive(enabled);
		this.touchBlockBottom.gameObject.SetActive(enabled);
	}
	
	public void AllowTouchToTransform(RectTransform touchTransform)
	{
		SetFullscreenTouchBlockEnabled(false);
		SetTransformTouchBlockEnabled(true);
		
		float screenWidth = this.canvas.gameObject.GetRectTransform().rect.width;
		float screenHeight = this.canvas.gameObject.GetRectTransform().rect.height;
		
		//This all of this junk in a method is to get the bounds of the touchTransform
		//We need to convert sizedelta local units to world units and account for the
		//position in the transform parent
		this.touchBlockLeft.anchoredPosition = new Vector2(0,0);
		var startPosition = RectTransformUtility.WorldToScreenPoint (Camera.main, touchTransform.position);

		var siblingIndex = touchTransform.GetSiblingIndex ();
		var parent = touchTransform.parent;
		// Reparenting to the canvas, with world position kept, makes the anchors and offsets
		// relative to the canvas. The original parent and sibling index are restored right after,
		// so hierarchy order is unchanged.
		touchTransform.SetParent (this.canvas.transform);
		// Each edge is the anchor fraction times the canvas size plus the offset. Example:
		// anchorMin.x 0.5 on a 1000-wide canvas with offsetMin.x -50 gives left 450.
		float left = touchTransform.offsetMin.x + touchTransform.anchorMin.x * screenWidth;
		float bottom = touchTransform.offsetMin.y + touchTransform.anchorMin.y * screenHeight;
		float right = touchTransform.offsetMax.x + touchTransform.anchorMax.x * screenWidth;
		float top = touchTransform.offsetMax.y + touchTransform.anchorMax.y * screenHeight;
		touchTransform.SetParent (parent);
		touchTransform.SetSiblingIndex(siblingIndex);

		// Left takes the full height up to the hole's left edge. Top spans from the hole's left
		// edge to the right side above it. Right fills from the bottom up to the top edge. Bottom
		// covers only the hole's width beneath it.
		this.touchBlockLeft.sizeDelta = new Vector2(left, screenHeight);
		
		this.touchBlockTop.anchoredPosition = new Vector2(left, top);
		this.touchBlockTop.sizeDelta = new Vector2(screenWidth-left, screenHeight - top);
		
		this.touchBlockRight.anchoredPosition =  new Vector2(right,0);
		this.touchBlockRight.sizeDelta = new Vector2(screenWidth-right,top);
		
		this.touchBlockBottom.anchoredPosition = new Vector2(left, 0);
		this.touchBlockBottom.sizeDelta = new Vector2(right - left, bottom);
	}
	
	public void GoToFullScreenTouchBlock()
	{
		SetFullscreenTouchBlockEnabled(true);
		SetTransformTouchBlockEnabled(false);
	}
	
	public void EndTouchBlocking()
	{
		SetFullscreenTouchBlockEnabled(false);
		SetTransformTouchBlockEnabled(false);
	}
}
