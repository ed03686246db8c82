using UnityEngine;


public class BDLanguageSelect : BDToggleButtonNew {

	public string languageCode;

	protected override void Start() {
		base.Start();
		//on any culture changes update our text since thats all we are right now!
		BingoPop.Instance.localizationManager.AddCultureObserver(StyleButton);
	}

	void OnDestroy() {
		if (BingoPop.Instance != null) {
			BingoPop.Instance.localizationManager.RemoveCultureObserver(StyleButton);
		}
	}

	protected override void SetButtonValue(bool value) {
		BingoPop.Instance.localizationManager.SetCulture(languageCode);
		BingoPop.Instance.userController.ReportCensusInfo();
	}

	protected override bool GetButtonValue() {
		return BingoPop.Instance.localizationManager.CurrentCulture() == languageCode;
	}
}
