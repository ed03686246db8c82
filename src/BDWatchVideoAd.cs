// The game's store video-ad button (missing from the first commit): plays a rewarded video for the store's
// currency (coins for the coin store, cherries for the cherry store); it can be pressed only while ads can
// be shown.
using UnityEngine;

public class BDWatchVideoAd : BDWatchVideoAdSolitaire
{
	private AdsController.CurrencyReward reward = AdsController.CurrencyReward.NoReward;

	public void SetProductType(string productType)
	{
		if (productType == "cash")
		{
			reward = AdsController.CurrencyReward.Coins;
		}
		else if (productType == "tokens")
		{
			reward = AdsController.CurrencyReward.Cherries;
		}
		else
		{
			reward = AdsController.CurrencyReward.NoReward;
		}
		UpdateButtonState();
	}

	public override void UpdateButtonState()
	{
		if (buttonBase != null)
		{
			buttonBase.interactable = Singleton<BingoPop>.Instance.adController.CanDisplayAds(AdsController.WatchType.Video);
		}
	}

	public override void OnClick()
	{
		Singleton<BingoPop>.Instance.adController.DisplayVideoAd(OnDisplayComplete, reward);
	}

	public override void OnDisplayComplete(AdsController.AdShowState state)
	{
		UpdateButtonState();
	}
}
