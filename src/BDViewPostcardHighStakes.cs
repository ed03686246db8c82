/*
 * Opens the high-stakes postcard window when online and the card-select buttons are unlocked.
 * While it is open those buttons stay locked and meter updates are relayed to the card-select
 * view; when it is destroyed the handlers are removed, buttons unlocked and the meter refreshed.
 */
using UnityEngine;


public class BDViewPostcardHighStakes : ButtonDelegate
{
	public HighStakesCardSelectView CardSelect;

	HighStakesPostcardView postcardView;
	bool PostCardViewEnabled;

	public override void OnClick()
	{
		if(!BingoPop.Instance.networkStatusCentre.IsNetworkAvailable())
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!");
			return;
		}

		if (!CardSelect.GetButtonsLocked ()) {
			postcardView = HighStakesPostcardView.InstantiateWindowView (false);
			postcardView.Show ();
			postcardView.OnViewDestroyed += DialogClosed;
			postcardView.OnPostcardMeterUpdated += UpdatePostcard;
			CardSelect.ToggleLockButtons (true);
			PostCardViewEnabled = true;
		}
	}

	private void UpdatePostcard()
	{
		CardSelect.UpdatePostcardMeter ();
	}

	private void DialogClosed()
	{
		postcardView.OnViewDestroyed -= DialogClosed;
		postcardView.OnPostcardMeterUpdated -= UpdatePostcard;
		CardSelect.ToggleLockButtons (false);
		PostCardViewEnabled = false;
		CardSelect.UpdatePostcardMeter ();
	}

	private void OnDestroy()
	{
		// Handlers are dropped before the window is closed through its continue button, so
		// DialogClosed no longer runs for this destroyed button.
		if (PostCardViewEnabled) {
			postcardView.OnViewDestroyed -= DialogClosed;
			postcardView.OnPostcardMeterUpdated -= UpdatePostcard;
			postcardView.continueButton.OnClick();
		}
	}
}
