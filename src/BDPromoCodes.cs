/*
 * Opens the promo codes window after a network check. When offline it shows the internet-required
 * message and returns without creating the window; otherwise the new window is registered with the
 * offline helper as online-only and then shown.
 */
using UnityEngine;

public class BDPromoCodes : ButtonDelegate
{
	public override void OnClick()
	{
		NetworkStatusCentre ns = BingoPop.Instance.networkStatusCentre;
		if (!ns.IsNetworkAvailable()){
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!", true);
			return;
		}
		PromoCodesView promoCodesView = PromoCodesView.InstantiateWindowView();
		OfflineWarningHelper.RegisterOnlineOnlyWindow( promoCodesView );
		promoCodesView.Show();
	}
}
