/*
 * Moves the stage's postcard between its place in the layout and a fullscreen view on the window
 * canvas, with an overlay that fades behind it. SetFullscreen reparents the postcard to the canvas
 * and tweens it to the canvas origin at the largest scale that fits. Closing tweens it back to its
 * saved position and scale under PostcardParent. isAnimating blocks new requests until the move
 * tween finishes, and Escape closes fullscreen. The class also watches the stage's merged and
 * complete items to keep the active merged piece count in quantity.
 */
using UnityEngine;
using UnityEngine.UI;

public class PostcardAnimator : MonoBehaviour {

	/// <summary>
	/// Marks that no count has been read yet.
	/// </summary>
	private const int UnsetQuantity = -999;
	private const float FullscreenAnimationDuration = 0.4f;

	public PostcardView postcard;
	public GameObject fullscreenOverlay;
	private string stageKey;
	private int quantity = UnsetQuantity;

	private Vector3 originalPostcardPosition;
	private Vector3 defaultScale;
	/// <summary>
	/// Target color when the overlay fades in; it fades out to clear.
	/// </summary>
	private readonly Color originalOverlayColor = BPColor.BlackTranslucent;
	private BPTimer timer = null;
	public GameObject PostcardParent;

	/// <summary>
	/// Set at the start of each transition, not when the transition ends.
	/// </summary>
	private bool inFullScreen;
	private bool isAnimating;
	
	private void Start() {
		UpdateStageKey(LobbyController.CurrentStage().stageRef);
		// Saved here and again before each expand, so closing restores the most recent scale.
		defaultScale = postcard.transform.localScale;
	}
	
	private void OnDestroy() {
		if(Singleton<BingoPop>.Instance != null && stageKey != null && Singleton<BingoPop>.Instance.userController != null) {
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Merged(stageKey), QuantityChanged);
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Complete(stageKey), QuantityChanged);
		}
		// While fullscreen the postcard is parented to the canvas, not to this object, so it has
		// to be destroyed here explicitly.
		if(inFullScreen) {
			Destroy(postcard.gameObject);
		}
	}
	
	private void Update() {
		// Escape only closes fullscreen; it never opens it.
		if(InputHelper.isEscapedPressed() && inFullScreen) {
			SetFullscreen(false);
		}
	}
	
	public void SetFullscreen(bool fullscreen) {
		// Calls during a transition are ignored. Only the postcard's move tween clears the flag,
		// not the scale or overlay tweens.
		if(isAnimating) {
			return;
		}
		
		isAnimating = true;
		
		StageData stageData = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(stageKey);
		PostcardLogger logger = new PostcardLogger(stageData);
				
		if(fullscreen) {
			logger.LogFullscreen();
			inFullScreen = true;
			
			Vector3 postcardSize = postcard.PostcardSize();
			// Largest uniform scale that fits the canvas: a 400x300 card on a 1200x600 canvas
			// gives min(3, 2) = 2.
			float scale = Mathf.Min(
				WindowController.GetCanvas().sizeDelta.x / postcardSize.x, 
				WindowController.GetCanvas().sizeDelta.y / postcardSize.y);
			defaultScale = postcard.transform.localScale;
			originalPostcardPosition = postcard.GetRectTransform().position;
			
			// Made the postcard's first child so it is drawn behind the card and moves with it to
			// the canvas.
			fullscreenOverlay.GetRectTransform().SetParent(postcard.transform);
			fullscreenOverlay.GetRectTransform().SetAsFirstSibling();
			fullscreenOverlay.GetRectTransform().anchoredPosition = Vector2.zero;
			
			// Starts clear and tweens to the translucent color over 0.4 seconds.
			fullscreenOverlay.GetComponent<Image>().color = Color.clear;
			fullscreenOverlay.SetActive(true);
			
			Go.to(fullscreenOverlay.GetComponent<Image>(), FullscreenAnimationDuration, new GoTweenConfig().colorProp("color", originalOverlayColor));
			
			// Reparenting before the tween makes the local target zero relative to the canvas.
			postcard.GetRectTransform().SetParent(WindowController.GetCanvas());
			postcard.transform.localPositionTo(FullscreenAnimationDuration, Vector3.zero)
				.setOnCompleteHandler(_ => { isAnimating = false; });
			postcard.transform.scaleTo(FullscreenAnimationDuration, new Vector3(scale, scale, 1f));
		} else {
			logger.LogFullscreenClose();
			inFullScreen = false;
			
			Go.to(fullscreenOverlay.GetComponent<Image>(), FullscreenAnimationDuration, 
				new GoTweenConfig()
					.colorProp("color", Color.clear)
					.onComplete(_ => {
					fullscreenOverlay.SetActive(false);
					
					// The overlay goes back under this object only after the fade, so the fade
					// stays visible on the postcard.
					fullscreenOverlay.GetRectTransform().SetParent(this.gameObject.transform);
					fullscreenOverlay.GetRectTransform().anchoredPosition = Vector2.zero;
				})
			);
			
			// Returns under PostcardParent as the first child, then tweens in world space to the
			// position saved on expand.
			postcard.GetRectTransform().SetParent(PostcardParent.transform);
			postcard.GetRectTransform().SetAsFirstSibling();
			
			postcard.transform.positionTo(FullscreenAnimationDuration, originalPostcardPosition)
				.setOnCompleteHandler(_ => { 
				// Snaps to zero local position inside PostcardParent once the move ends.
				postcard.transform.localPosition = Vector3.zero;
				isAnimating = false; 
			});
			
			postcard.transform.scaleTo(FullscreenAnimationDuration, defaultScale);
		}
	}
	
	private void UpdateStageKey(string stageKey) {
		if(this.stageKey != null) {
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Merged(this.stageKey), QuantityChanged);
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Complete(this.stageKey), QuantityChanged);
		}
		
		this.stageKey = stageKey;

		Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(ItemConstants.Postcard.Merged(this.stageKey), QuantityChanged, true);
		Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(ItemConstants.Postcard.Complete(this.stageKey), QuantityChanged, true);
	}
	
	private void UpdateValues() {
		int newQuantity = Singleton<BingoPop>.Instance.userController.Inventory.ActiveMergedPostcardPieces(stageKey);
		
		if(newQuantity != quantity && timer != null) {
			timer.Cancel();
			timer = null;
		}
		
		// On a rise after the first reading, a 1.15-second timer is kept whose only action is to
		// clear itself. Any later change cancels it.
		if(newQuantity > quantity && quantity != UnsetQuantity) {
			quantity = newQuantity;
			timer = BPTimerController.ScheduleTimer(1.15f,
				() => {
				timer.Cancel();
				timer = null;
			}, 0f, "_timer");
		} else if(newQuantity != quantity) {
			quantity = newQuantity;
		}
	}
	
	public void QuantityChanged(object sender, object key, int quantity, int oldQuantity) {
		UpdateValues();
	}


	/// <summary>
	/// Editor context-menu entry that opens the redeem window for the current stage.
	/// </summary>
	[ContextMenu("REDEEM")]
	void BDRedeemPostcard() {
		PostcardRedeemWindowView.InstantiateWindowView(stageKey, false).Show();
	}
}
