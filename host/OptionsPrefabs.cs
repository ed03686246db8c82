// The options window's prefabs as their files would hold them: the feedback window's submit button pointing at the
// window and its fields, the promo-code window's redeem button and code field calling the window, and the debug
// panel's buttons, each calling its method of the panel.
using UnityEngine;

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
		ValueChangedCall change = promo.codeInputField.gameObject.AddComponent<ValueChangedCall>();
		change.target = promo;
		change.method = "OnInputValueChange";

		QADebugPanel panel = ((GameObject)Resources.Load("Prefabs/LobbyView/OptionsWindowView")).GetComponent<OptionsWindowView>().debugPanel.AddComponent<QADebugPanel>();
		foreach (string method in debugButtons)
		{
			GameObject button = (GameObject)Resources.Load("Prefabs/LobbyView/OptionsWindowView/DebugPanel/" + method);
			button.transform.SetParent(panel.transform, false);
			ClickCall.Add(button, panel, method);
		}
	}
}
