// The game's dynamic limited-time offer window (missing from the first commit): once the offer's images
// are loaded it shows the offer (background, texts, item icons and the time left) and buys it through the
// payment provider.
using System.Collections.Generic;
using UnityEngine;

public class LTOView : WindowController
{
	public static string LTOViewPrefab = "Prefabs/LobbyView/LTOView";

	public BPDynamicImage background;
	public BPText descriptionText;
	public BPText priceText;
	public BPText timeText;
	public BPText badgeBigText;
	public BPText badgeSmallText;
	public GameObject badge;
	public List<BPDynamicImage> itemIcons = new List<BPDynamicImage>();
	public BPUIButton buyButton;

	public DynamicLimitedOfferData offer;
	public GenericHudView hudView;

	private float timeSinceUpdate;

	/// <summary>
	/// Collects the background image and every icon image, downloads them all, and only then builds
	/// and shows the window, so Configure can find their sprites.
	/// </summary>
	public static void ShowAfterDownloads(DynamicLimitedOfferData offer, GenericHudView hudView)
	{
		List<string> images = new List<string>();
		images.Add(offer.BGImage);
		foreach (DynamicIcon icon in offer.icons)
		{
			images.Add(icon.IconImage);
		}

		DynamicLTOImages.Download(images, () =>
		{
			LTOView view = InstantiateWindowView(offer, hudView);
			view.Show();
		});
	}

	public static LTOView InstantiateWindowView(DynamicLimitedOfferData offer, GenericHudView hudView)
	{
		// The offer and hudView are set before Configure runs, because Configure reads the offer's
		// images and texts.
		LTOView view = (LTOView)WindowController.InstantiateWindowView(LTOViewPrefab, ViewDescriptionHelper.GetView("LTOView"));
		view.offer = offer;
		view.hudView = hudView;
		view.Configure();
		return view;
	}

	private void Configure()
	{
		// A sprite that is not available leaves the prefab's own image in place.
		Sprite backgroundSprite = DynamicLTOImages.GetSprite(offer.BGImage);
		if (backgroundSprite != null)
		{
			background.SetSprite(backgroundSprite);
		}
		descriptionText.SetText(offer.Description_Text);
		priceText.SetText(offer.Price_Text);
		badge.SetActive(offer.ShowBadge);
		badgeBigText.SetText(offer.BadgeBig_Text);
		badgeSmallText.SetText(offer.BadgeSmall_Text);

		// Icon slots beyond the offer's icon count are hidden. For example, 4 slots and 2 icons
		// leave slots 2 and 3 hidden, and icons beyond the slot count are not shown.
		for (int i = 0; i < itemIcons.Count; i++)
		{
			bool used = i < offer.icons.Count;
			itemIcons[i].gameObject.SetActive(used);
			if (used)
			{
				Sprite iconSprite = DynamicLTOImages.GetSprite(offer.icons[i].IconImage);
				if (iconSprite != null)
				{
					itemIcons[i].SetSprite(iconSprite);
				}
			}
		}

		buyButton.onClick.AddListener(Buy);
		UpdateTimeLeft();
	}

	void Update()
	{
		// Time left is redrawn about once a second rather than every frame.
		timeSinceUpdate += Time.deltaTime;
		if (offer != null && timeSinceUpdate >= 1f)
		{
			timeSinceUpdate = 0f;
			UpdateTimeLeft();
		}
	}

	private void UpdateTimeLeft()
	{
		System.TimeSpan left = offer.userEnd - BingoPop.Instance.time.UtcNow();
		// Once the offer's end has passed, the text shows zero rather than a negative span.
		if (left.TotalSeconds <= 0)
		{
			left = System.TimeSpan.Zero;
		}
		timeText.SetText(BingoPop.Instance.time.TimeSpanToHoursMinutesSecondsString(left), false);
	}

	public void Buy()
	{
		// The button stays off while the purchase is pending, so a second tap cannot start another
		// purchase. The callback turns it back on whatever the result.
		buyButton.interactable = false;
		BingoPop.Instance.userController.limitedOffers.LogEvent(offer, "lto_buy_click");
		BingoPop.Instance.purchaseController.Purchase(offer.productRefName, offer.rewardGroupName, (result, product) =>
		{
			GenericWindowView.ShowTransactionResult(result);
			buyButton.interactable = true;
			if (result == TalleTec.VelrilixPurchaseResult.Success)
			{
				// On success, the offer is marked accepted, its HUD button is hidden, and the
				// window closes.
				offer.acceptedLTO = true;
				if (hudView != null)
				{
					hudView.gameObject.SetActive(false);
				}
				Hide();
			}
		});
	}
}
