/*
 * Builds, positions and scrolls the player's bingo cards. ShowPlayerCards instantiates one card
 * prefab per card into the container's auto grid and configures each one. It then calls AnimateIn,
 * which slides the scroll view up from below the screen; when that tween finishes, every card is
 * unlocked and the swap button is shown or hidden. UpdateCardLayout runs on each layout change and
 * from every CardView.Configure call. It picks between a scrolling, snapping layout and a fixed
 * fit-to-parent layout, based on the layout, the device and the card count. AnimateOut sends every
 * card off screen and empties the grid.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class CardArea : BorderedArea
{
	public GameObject cardContainer;
	public GameObject rewardContainer;

	public BPScrollSnap scrollSnap;
	public ScrollRect scrollRect;
	public VerticalLayoutGroup layoutGroup;
	public GameObject callBoard;
	public BPUIButton SwapButton;

	public float rightBorderPhone;
	/// <summary>
	/// The border fields below are documented as multipliers.
	/// </summary>
	public float leftBorderPhone = 1.9f; 	// this is a multiplier
	public float leftBorderTablet = 1.5f; 	// this is a multiplier
	public float leftBorderTabletWide = 1.9f; 	// this is a multiplier
	public float rightBorderTablet = 1.65f; 	// this is a multiplier
	public float rightBorderTabletWide = 2f; 	// this is a multiplier
	public float maxVerticalSpacePhone;
	public float minHorizontalSpacing=0.1f;	// this is the minimum

	public float minVerticalSpacing=0.1f;	// this is the minimum
	public float cardPeekSpacing=0.2f;		// the higher this number the thinner the card can be

	private BPAutoGrid autoGrid;
	private Vector2 tabletAnchors;
	private Vector2 nonTabletAnchors;

	/// <summary>
	/// Set by ShowPlayerCards. AnimateInComplete reads it to decide whether the swap button may
	/// appear.
	/// </summary>
	private int cardCount; //keeps track of how many cards are being displayed, for use in other functions

	/// <summary>
	/// These statics are shared by every CardArea. Once UpdateCardLayout has saved the original
	/// rect position and size, later calls never overwrite them, so the restored values are always
	/// those captured on the first shift.
	/// </summary>
	private static bool savedCardSettings = false;

	private static Vector2 baseCardAreaPosition;
	private static Vector2 baseCardAreaSize;

	private static float AnimateInDuration = 0.65f;

	private static float iPhoneCardViewZoom = 2.0f;
	private static float sixteenByNineCardAreaAspect = 65.4f;
	private static float cardContainerZoomAmount = -0.8f;
		
	public void ShowPlayerCards(string prefabString, int numCards)
	{
		// The grid is cached here. UpdateCardLayout refreshes it only if this method has already
		// run.
		this.autoGrid = this.cardContainer.GetComponent<BPAutoGrid>();
		this.autoGrid.ClearList();

		this.cardCount = numCards;
		for (int i = 0; i < numCards; ++i) 
		{
			//adjustment for card data name to prefab name (which lacks "Object")
			if (prefabString.Contains("bingoCard5x5HiddenObject"))
			{
				// Replacing the name turns the card data name into the prefab name, because
				// Resources.Load needs the exact prefab name.
				prefabString = prefabString.Replace("bingoCard5x5HiddenObject", "bingoCard5x5");
			}

			if (!LayoutManager.IsTablet())
			{
				this.nonTabletAnchors = this.autoGrid.GetRectTransform().anchorMin;

				this.tabletAnchors = this.nonTabletAnchors; 
				
				// With the zoom at 2.0 this sets anchorMin.y to -0.5, so on non-tablets the grid
				// extends below its parent and each card is shown larger.
				this.nonTabletAnchors.y = 1.0f / -CardArea.iPhoneCardViewZoom;

				this.autoGrid.GetRectTransform().anchorMin = this.nonTabletAnchors;
			}

			GameObject cardObject = GameObject.Instantiate(Resources.Load(prefabString)) as GameObject;
			this.autoGrid.AddObject(cardObject);
			CardView theCard = cardObject.GetComponent<CardView>();

			// Every card gets its own index and the current mode's row and column counts.
			// Configure also calls UpdateCardLayout, so the layout is recomputed once per card.
			theCard.Configure(i, this, GameController.CurrentStage().Mode().numberOfRows, GameController.CurrentStage().Mode().numberOfColumns);
		}

		this.AnimateIn();
	}

	public void AnimateIn()
	{        
        Vector3 desiredPosition = this.scrollRect.transform.localPosition;

        // Starting one full screen height lower, the scroll view tweens back to its saved local
        // position over 0.65 s with a QuintOut ease.
        this.scrollRect.transform.localPosition = desiredPosition + new Vector3(0, -Screen.height);

        Go.to(this.scrollRect.transform, AnimateInDuration, new GoTweenConfig()
            .setEaseType(GoEaseType.QuintOut)
            .vector3Prop("localPosition", desiredPosition, false)
            .onComplete(_ => AnimateInComplete())
        );
    }
	
	private void AnimateInComplete()
	{
		BPAutoGrid autoGrid = this.cardContainer.GetComponent<BPAutoGrid>();
		List<GameObject> list = autoGrid.GetObjects ();

		// iterate to unlock all the cards at once
		for(int i=0; i<list.Count; ++i)
		{
			CardView card =  list[i].GetComponent<CardView>();
			card.UnlockCard();
		}

		// The swap button appears only on non-tablets with more than two cards and the debug swap
		// flag set; in every other case it is hidden.
		if(!LayoutManager.IsTablet() 
			&& this.cardCount > 2 
			&& BingoEnvironment.Instance.DebugSwapButton)
		{
			this.SwapButton.gameObject.SetActive(true);
		}
		else
		{
			this.SwapButton.gameObject.SetActive(false);
		}
	}

	public void AnimateOut()
	{
		BPAutoGrid autoGrid = this.cardContainer.GetComponent<BPAutoGrid>();
		List<GameObject> list = autoGrid.GetObjects ();
		
		// Each card runs its own staggered fly-out. CardView.AnimateOut reparents the card to the
		// canvas, so clearing the grid next does not cut the animation short.
		for(int i=0; i<list.Count; ++i)
		{
			CardView card =  list[i].GetComponent<CardView>();
			card.AnimateOut();
		}
		
		autoGrid.ClearList ();
		// Listeners are cleared so that handlers added for this round do not fire in the next one.
		SwapButton.onClick.RemoveAllListeners();
	}

	public void UpdateCardLayout()
	{
		bool isPhoneLayout = false;
		// isPhoneLayout becomes true only for the WideTablet layout. In that case, with more than
		// one card, the call board is hidden and the card area is widened.
		if (LayoutManager.layout == LayoutManager.Layout.WideTablet)
		{
			isPhoneLayout = true;
		}
		else
		{
			isPhoneLayout = false;
		}

		int numPlayerCards = Singleton<BingoPop>.Instance.gameController.data.numPlayerCards;

		var cardAreaRect = GetRectTransform();

		if (isPhoneLayout && numPlayerCards > 1)
		{
            callBoard.SetActive(false);

            Vector2 anchoredPosition = cardAreaRect.anchoredPosition;
			// The original anchored position and size are stored only the first time, before being
			// overwritten. This gives the else branch something to restore.
			if(!savedCardSettings) baseCardAreaPosition = anchoredPosition;
			anchoredPosition.x = 82f;
			cardAreaRect.anchoredPosition = anchoredPosition;

            var newSize = cardAreaRect.sizeDelta;
			if (!savedCardSettings) baseCardAreaSize = newSize;
            newSize.x = -165.5f; // Right border
            cardAreaRect.sizeDelta = newSize;

			savedCardSettings = true;
        }
        else
        {
            // Without a saved state the rect was never moved, so nothing is restored and the call
            // board is left alone.
            if (savedCardSettings)
			{
				callBoard.SetActive(true);

				// Retrieve 7in Tablet settings
				cardAreaRect.anchoredPosition = baseCardAreaPosition;
				cardAreaRect.sizeDelta = baseCardAreaSize;
			}
        }

		// update scroll settings
		if (numPlayerCards > 2 && !LayoutManager.IsTablet()) {

			var container = cardContainer.GetComponent<RectTransform>();
			Vector2 containerVal = container.anchorMin;

			containerVal.y = CardArea.cardContainerZoomAmount;
			container.anchorMin = containerVal;

			this.scrollRect.enabled = this.scrollSnap.enabled = true;
			
			var cards = this.scrollRect.content;
			
			if(cards.childCount > 0)
			{
                var bounds = scrollRect.GetRectTransform();

                var padding = this.layoutGroup.padding;

                padding.left = 0; ;
                padding.right = 0;

                // Example for a 700 x 1000 scroll rect: borderPadding is 70 and the ratio is 70.
                // That exceeds 65.4, so yPadding is (70 - 65.4) * 10 = 46. Top and bottom padding
                // each become 10 + 23 = 33, and the content height becomes 70 * 2 + 20 = 160.
                float borderPadding = bounds.rect.height * 0.1f;

                Vector2 cardsSize = cards.sizeDelta;

                float widthHeightRatio = bounds.rect.height / bounds.rect.width * 100f;

                float yPadding = 0;

                if (widthHeightRatio > CardArea.sixteenByNineCardAreaAspect) {

                    yPadding = widthHeightRatio - CardArea.sixteenByNineCardAreaAspect;
                    yPadding *= 10f;

                }

                cardsSize.y = borderPadding * 2 + 20f; // Card snap (2 circles) + 10pt for each white border

                padding.top = 10 + (int)(yPadding * 0.5f);
                padding.bottom = 10 + (int)(yPadding * 0.5f);

                cards.sizeDelta = cardsSize;
                this.layoutGroup.padding = padding;
		    }
        }
		else
		{
			
			// Every case that does not scroll falls back to the static layout, which also undoes
			// the negative anchor set above.
			ReturnCardAreaTransformToFitParent (numPlayerCards);
		}
		
		if(this.autoGrid != null)
		{
			this.autoGrid.RefreshGridLayout();
		}
	}

	public void ReturnCardAreaTransformToFitParent(int totalCards)
	{
		RectTransform container = cardContainer.GetComponent<RectTransform>();
		Vector2 containerVal = container.anchorMin;

		// Only a negative anchorMin.y is reset to 0. A positive value set elsewhere is kept.
		if (containerVal.y < 0) {
			containerVal = container.anchorMin;
			containerVal.y = 0;
			container.anchorMin = containerVal;
		}

		this.cardContainer.GetRectTransform ().localPosition = Vector3.zero;
		
		var cards = this.scrollRect.content;
		this.scrollSnap.enabled = this.scrollRect.enabled = false;
		
		if(cards.childCount > 0)
		{
			var padding = this.layoutGroup.padding;
            // With more than two cards, 30 units of horizontal padding are kept. Otherwise the
            // padding is cleared, as are the vertical padding and the content height.
            if (totalCards > 2)
            {
                padding.left = 30;
                padding.right = 30;
            }
            else
            {
                padding.left = 0;
                padding.right = 0;
            }
			
			Vector2 cardsSize = cards.sizeDelta;
			cardsSize.y = 0f;
			cards.sizeDelta = cardsSize;
			
			padding.top = padding.bottom = 0;
			this.layoutGroup.padding = padding;
		}
	}

	protected override void LayoutChanged(object sender, object key, LayoutManager.Layout layout, LayoutManager.Layout oldLayout)
	{
		this.UpdateCardLayout ();
	}
}
