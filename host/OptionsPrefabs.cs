// The options window's prefabs as their files would hold them: the feedback window's submit button pointing at the
// window and its fields, the promo-code window's redeem button and code field calling the window, the debug
// panel's buttons and toggles, each calling its method of the panel (one more toggle showing the crash button), and
// the crash button's prefabs: its helper's script, and the global crash button (tagged) holding its button.
using UnityEngine;
using UnityEngine.UI;

public static class OptionsPrefabs
{
	static readonly string[] debugButtons = {
		"Give10Tokens", "Give1kCoins", "WipeUserData", "DisableDebug", "SkipTutorial", "SetToAlmostLevel5", "SetToMidLevelUser", "SetToHighLevelUser",
	};

	public static void Setup()
	{
		FeedbackWindowView feedback = ((GameObject)Resources.Load(FeedbackWindowView.WindowPrefab)).GetComponent<FeedbackWindowView>();
		BDSubmitFeedback submit = Resources.Load<BDSubmitFeedback>(FeedbackWindowView.WindowPrefab + "/BDSubmitFeedback");
		submit.transform.SetParent(feedback.transform, false);
		while (submit.transform.childCount > 0)
		{
			Object.DestroyImmediate(submit.transform.GetChild(0).gameObject);
		}
		submit.feedbackController = feedback;
		submit.playerName = feedback.nameInputField;
		submit.email = feedback.emailInputField;
		submit.feedback = feedback.feedbackInputField;
		submit.category = feedback.categoryComboBox;

		PromoCodesView promo = ((GameObject)Resources.Load("Prefabs/LobbyView/PromoCodesView")).GetComponent<PromoCodesView>();
		ClickCall.Add(promo.redeemButton.gameObject, promo, "SubmitPromoCode");
		ValueChangedCall.Add(promo.codeInputField.gameObject, promo, "OnInputValueChange");

		QADebugPanel panel = ((GameObject)Resources.Load("Prefabs/LobbyView/OptionsWindowView")).GetComponent<OptionsWindowView>().debugPanel.AddComponent<QADebugPanel>();
		foreach (string method in debugButtons)
		{
			GameObject button = (GameObject)Resources.Load("Prefabs/LobbyView/OptionsWindowView/DebugPanel/" + method);
			button.transform.SetParent(panel.transform, false);
			ClickCall.Add(button, panel, method);
		}
		ValueChangedCall.Add(panel.FastCalls.gameObject, panel, "OnFastCallToggle");
		ValueChangedCall.Add(panel.AutoDaubing.gameObject, panel, "OnAutoDaubToggle");
		ValueChangedCall.Add(panel.Force70Calls.gameObject, panel, "On70CallToggle");
		ValueChangedCall.Add(panel.FailedPayments.gameObject, panel, "OnFailedPaymentsToggle");
		ValueChangedCall.Add(panel.SwapButton.gameObject, panel, "OnSwapButtonToggle");
		Toggle crash = Resources.Load<Toggle>("Prefabs/LobbyView/OptionsWindowView/DebugPanel/ShowCrashButton");
		crash.transform.SetParent(panel.transform, false);
		ValueChangedCall.Add(crash.gameObject, panel, "ShowCrashButton");

		Resources.Load<GameObject>("Prefabs/LobbyView/CrashButtonHelper").AddComponent<CrashButtonManager>();
		GameObject crashButton = Resources.Load<GameObject>("Prefabs/LobbyView/crashButtonGlobal");
		crashButton.tag = "crashButton";
		Resources.Load<BDCrashButtonGlobal>("Prefabs/LobbyView/crashButtonGlobal/BDCrashButtonGlobal").transform.SetParent(crashButton.transform, false);
	}
}
