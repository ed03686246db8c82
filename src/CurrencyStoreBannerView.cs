// The game's currency store banner (missing from the first commit): over the coin or cherry store, shows
// the purchase scale's image and how many times more the packs give, while scaled purchases are on.
using UnityEngine;

public class CurrencyStoreBannerView : MonoBehaviour
{
	public BPDynamicImage bannerImage;
	public BPText bannerText;

	public void SetProductType(string productType, bool hasScaledPurchases)
	{
		PurchaseScaleData scale = BingoPop.Instance.userController.purchaseScales.GetCurrentPurchaseScale();
		float multiplier = scale != null ? scale.GetMultiplier(productType) : 1f;
		if (!hasScaledPurchases || multiplier == 1f)
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);
		if (!string.IsNullOrEmpty(scale.imagePath))
		{
			bannerImage.SetBaseSprite(scale.imagePath);
		}
		string currency = productType == "tokens" ? LM.TextRoman("BP#cherries") : LM.TextRoman("BP#coins");
		bannerText.SetText(string.Format(LM.TextRoman("BP#{0}x {1}!"), multiplier, currency), false);
	}
}
