using UnityEngine;


public class BDOpenFeedback : ButtonDelegate {

	public OptionsWindowView view;

	public override void OnClick() {

		if(!BingoPop.Instance.networkStatusCentre.IsNetworkAvailable()){
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!", true);
			return;
		}
		
		FeedbackWindowView feedbackWindowView = FeedbackWindowView.InstantiateWindowView();
		feedbackWindowView.Show();
		view.Hide(0);		// we hide the option window here instantly to allow updateoption view to be active for update radio button validation
	}
}
