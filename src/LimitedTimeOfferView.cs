// The game's limited-time offer window for an offer event (missing from the first commit): shows the
// event's offer and accepts it for BDBuyLimitedTimeOffer once the player can pay for it.
using System;
using UnityEngine;

public class LimitedTimeOfferView : WindowController
{
	public static string LimitedTimeOfferPrefab = "Prefabs/LobbyView/LimitedTimeOfferView";

	public BPDynamicImage offerImage;
	public BPText offerTitle;
	public BPText priceText;

	public EventData eventData;

	public static LimitedTimeOfferView InstantiateWindowView(EventData eventData)
	{
		LimitedTimeOfferView view = (LimitedTimeOfferView)WindowController.InstantiateWindowView(LimitedTimeOfferPrefab, ViewDescriptionHelper.GetView("LimitedTimeOfferView"));
		view.eventData = eventData;

		LimitedTimeOfferData offer = view.Offer();
		if (offer != null)
		{
			// A money offer's price is its product's, as the payment provider sells it.
			TalleTec.VelrilixPaymentProduct product = eventData.limitedTimeOfferMoney != null ? BingoPop.Instance.purchaseController.GetProduct(eventData.limitedTimeOfferMoney.productRefName) : null;
			if (product != null)
			{
				offer.formattedPrice = product.GetFormattedPrice();
			}
			view.offerImage.SetBaseSprite(offer.offerImageName);
			view.offerTitle.SetText(offer.GetOfferTitleText(), false);
			view.priceText.SetText(eventData.limitedTimeOfferVirtualCurrency != null ? offer.cost : offer.formattedPrice, false);
		}
		return view;
	}

	private LimitedTimeOfferData Offer()
	{
		if (eventData.limitedTimeOfferVirtualCurrency != null)
		{
			return eventData.limitedTimeOfferVirtualCurrency;
		}
		return eventData.limitedTimeOfferMoney;
	}

	// Calls onAccepted(true) once the offer is accepted; an offer in a currency the player has too little of
	// is refused with a message instead.
	public void AcceptOffer(Action<bool> onAccepted)
	{
		LimitedTimeOfferVirtualCurrencyData virtualOffer = eventData.limitedTimeOfferVirtualCurrency;
		if (virtualOffer != null && BingoPop.Instance.userController.Inventory.QuantityOfItem(virtualOffer.currency) < Convert.ToInt32(virtualOffer.cost))
		{
			GenericWindowView window = GenericWindowView.InstantiateGenericWindowView("BP#You don't have enough to buy this offer.", ViewDescriptionHelper.GetView("NotEnoughCherriesView"), "Sprites/Dialogs/Modals/uhOh");
			window.SetAutoCloseOnConfirm(true);
			window.Show();
			return;
		}

		AnalyticsLogger.Create("limited_offer", "lto_accept").EventData("event_name", eventData.eventName).Send();
		onAccepted(true);
	}
}
