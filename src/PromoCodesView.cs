/*
 * Window where the player types a promo code, posts it to the server and claims each granted
 * reward in turn. SubmitPromoCode sends the code with the user id, and a successful response puts
 * each reward's name and quantity into rewardQueue. Update takes one reward at a time whenever no
 * reward window is open. ShowRewardShareWindow builds a share window for that reward and appends
 * its text to redeemTextGroup. The item goes into the inventory only when that window hides, which
 * clears displayingReward so the next reward can show. The Facebook like button is hidden once the
 * account is connected, tracked through an authentication status observer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Velrilix.Framework.MiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class PromoCodesView : WindowController
{
	#region Members

	public BPText errorText;
	public BPText successText;
	public BPText enterCodeText;
	public BPButton redeemButton;
	public InputField codeInputField;
	public GameObject likeButton;
	private const string prefabPath = "Prefabs/LobbyView/PromoCodesView";
	/// <summary>
	/// Colour of the typed code in its normal state; errorColour replaces it after a rejected code
	/// until the input changes.
	/// </summary>
	private Color normalColour = new Color(0.3216f, 0.2118f, 0.1256f);
	private Color errorColour = new Color(0.5f, 0.0196f, 0.0000f);
	private const string promoUrl = "/promo_codes";
	/// <summary>
	/// Pending rewards as obtainable name and quantity; filled by a successful redemption and
	/// drained one window at a time by Update.
	/// </summary>
	Queue<KeyValuePair<string, double>> rewardQueue = new Queue<KeyValuePair<string, double>>();
	/// <summary>
	/// True while a reward window is open; set in ShowRewardShareWindow and cleared by that
	/// window's hide observer, which gates Update.
	/// </summary>
	bool displayingReward = false;
	/// <summary>
	/// Running phrase listing the rewards of one redemption; reset on each successful response and
	/// shown in the success text after the last reward.
	/// </summary>
	string redeemTextGroup;
	/// <summary>
	/// Code kept from the last submit so the inventory transaction can still record it after the
	/// input field has been cleared.
	/// </summary>
	string enteredCode;

	#endregion
	public static PromoCodesView InstantiateWindowView()
	{
		return (PromoCodesView)InstantiateWindowView(prefabPath, ViewDescriptionHelper.GetView("PromoCodesView"));
	}
	#region lifetime events

	public override void Start()
	{
		base.Start();
		// Redeem stays disabled until OnInputValueChange sees non-empty text.
		redeemButton.state = BPButton.State.Disabled;
		likeButton.SetActive(!Singleton<BingoPop>.Instance.authenticator.IsFacebookConnected());
		Singleton<BingoPop>.Instance.authenticator.kv.AddValueObserver<Authenticator.AuthenticationStatus>(Authenticator.KV.authenticationStatus, OnAuthStatusChange, true);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// The singleton may already be gone during teardown, so the observer is removed only while
		// it still exists.
		if (Singleton<BingoPop>.Instance != null)
		{
			Singleton<BingoPop>.Instance.authenticator.kv.RemoveValueObserver<Authenticator.AuthenticationStatus>(Authenticator.KV.authenticationStatus, OnAuthStatusChange);
		}
	}

	#endregion

	#region Protected Methods

	void Update()
	{
		// A new reward is dequeued only after the previous window has hidden, so only one reward
		// window is open at a time.
		if (rewardQueue.Count > 0 && !displayingReward)
		{
			ShowRewardShareWindow(rewardQueue.Dequeue());
		}
	}
	#endregion
	#region Events

	public void OnInputValueChange(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			redeemButton.state = BPButton.State.Disabled;
		}
		else
		{
			redeemButton.state = BPButton.State.Normal;
		}

		// Any edit clears the result state: it restores the text colour and swaps the error or
		// success line back to the prompt.
		codeInputField.textComponent.color = normalColour;
		errorText.gameObject.SetActive(false);
		successText.gameObject.SetActive(false);
		enterCodeText.gameObject.SetActive(true);
	}

	public void SubmitPromoCode()
	{
		// Disabled while the request is in flight. It is re-enabled on success or on request
		// failure; after a rejected code it stays disabled until the input changes.
		redeemButton.state = BPButton.State.Disabled;
		redeemButton.SetText("BP#Checking...");

		Action<VelrilixRequest> onSuccess = delegate(VelrilixRequest request) {
			Dictionary<string, object> json = (Dictionary<string, object>)request.json;
			bool success = Convert.ToBoolean(json["success"]);
			if(success)
			{
				// Each operation holds a name and a quantity. The quantity goes through
				// Convert.ToInt32, so a fractional amount is rounded before being stored as a
				// double.
				List<object> ops = (List<object>)json["obtainable_operations"];
				foreach(object op in ops)
				{
					var opDict = (Dictionary<string, object>)op;
					rewardQueue.Enqueue(
						new KeyValuePair<string, double>(
							opDict["name"].ToString(), 
							Convert.ToInt32(opDict["quantity"])
							)
						);
				}
				// Reset before Update starts showing this batch, so the phrase holds only this
				// redemption's rewards.
				redeemTextGroup = String.Empty;
				codeInputField.text = String.Empty;
				redeemButton.SetText("BP#Redeem!");
				redeemButton.state = BPButton.State.Normal;
			}
			else
			{
				var error = json["error"].ToString();
				// Only these four error values show a message; any other value reaches no case and
				// leaves the view as it is.
				switch(error)
				{
					case "ALREADY_REDEEMED":
						HandleError("BP#Sorry, you have already redeemed this code.");
						break;
					case "INVALID_CODE":
						HandleError("BP#Oops, the code was invalid. Please check the format and try again.");
						break;
					case "EXPIRED_CODE":
						// Expired and future codes keep the enter-code prompt visible beside the
						// error, unlike the two cases above.
						HandleError("BP#Sorry, this code has expired.", false);
						break;
					case "FUTURE_CODE":
						HandleError("BP#Sorry, this code can't be used yet.", false);
						break;
				}
			}
		};

		Action<VelrilixRequest> onFailure = delegate(VelrilixRequest request) {
			VelrilixDebug.Log("Promo code failed to send.");
			HandleError("BP#Oops, something went wrong. Please try again.", false);
			redeemButton.state = BPButton.State.Normal;
		};

		// Captured before the request is sent, so later edits to the field do not change what the
		// inventory transaction records.
		enteredCode = codeInputField.text;
		Dictionary<string, object> parameters = new Dictionary<string, object> {
			{ "promo_code", enteredCode },
			{ "user_id", Singleton<BingoPop>.Instance.userController.id }
		};
		VelrilixWeb.MakeRequest(promoUrl, VelrilixRequestType.POST, parameters, onSuccess, onFailure);
	}

	/// <summary>
	/// Shows the message, can hide the prompt, turns the typed code red and restores the redeem
	/// label; the button state is left to the caller.
	/// </summary>
	private void HandleError(string errorMessage, bool hideEnterCodeText=true)
	{
		errorText.SetText(errorMessage);
		errorText.gameObject.SetActive(true);

		if(hideEnterCodeText)
			enterCodeText.gameObject.SetActive(false);

		codeInputField.textComponent.color = errorColour;
		redeemButton.buttonTextObject.SetText("BP#Redeem!");
	}

	private void ShowRewardShareWindow(KeyValuePair<string, double> reward)
	{
		displayingReward = true;
		// The quantity was stored as a whole number, so this cast loses nothing.
		int type_quantity = (int)reward.Value;

		string shareDescription = null;
		Item item = Singleton<BingoPop>.Instance.itemCatalogue.GetItem(reward.Key);

		// The description is picked in this order: the catalogue item's localized reward text,
		// then its plain reward text, else the quantity and inventory name. For example, 5 of an
		// item gives "5 " followed by the name.
		if(item != null &&
		   item.ContainsKeyAndValueNotNull("on_reward_text_localized"))
		{
			shareDescription =  LM.Text(item["on_reward_text_localized"].ToString(), "");
		}
		else if (item != null &&
		         item.ContainsKeyAndValueNotNull("on_reward_text"))
		{
			shareDescription = item["on_reward_text"].ToString();
		}
		else 
		{
			shareDescription = type_quantity + " " + InventoryHelper.GetInventoryNameFromObtainableName(reward.Key, (int)reward.Value);
		}

		redeemTextGroup += shareDescription;

		// Joins the batch from the count still queued. With rewards A, B and C, the phrase grows
		// to "A, ", then "A, B and ", then "A, B and C".
		if(rewardQueue.Count > 1) {
			redeemTextGroup += ", ";
		} else if (rewardQueue.Count == 1) {
			redeemTextGroup += " and ";
		}

		string inventoryItemSpritePath = InventoryHelper.GetInventoryItemSpritePath(reward.Key);
		ResourceHelper.LoadSprite(
			inventoryItemSpritePath, 
			(bool success, UnityEngine.Sprite sprite) => {
				var shareWindow = ShareWindowView.InstantiateShareWindowView(
					shareDescription,
					iconSprite: sprite,
					showStarburst: true,
					confirmButtonText: "BP#Claim!"
				);
				shareWindow.localizedMessage = false;
				shareWindow.messageLabel.SetAlignment(UnityEngine.TextAnchor.MiddleCenter);
				shareWindow.showCloseButton = DialogController.ConditionalBool.False;
				// The reward is granted only when the player closes this window. Clearing
				// displayingReward then lets Update show the next reward.
				shareWindow.hideObservers += view => {
					var rewards = new Dictionary<string, int>();
					rewards.Add(reward.Key, Convert.ToInt32(reward.Value));
					Singleton<BingoPop>.Instance.userController.Inventory.Transaction(rewards, "promo_code", enteredCode);
					displayingReward = false;
				};
				// The icon is parented to the background to take its centre, then moved back under
				// the window with its world position kept.
				shareWindow.iconImage.transform.SetParent(shareWindow.view.background.transform, false);
				shareWindow.iconImage.transform.localPosition = UnityEngine.Vector3.zero;
				// reset the parent so it will scale uniformly
				shareWindow.iconImage.transform.SetParent(shareWindow.transform, true);
				shareWindow.SetAutoCloseOnConfirm(true);
				shareWindow.pulseConfirmButton();
				shareWindow.Show();

				// once all the rewards are claimed, show success text 
				if(rewardQueue.Count == 0)
				{
					successText.SetText(String.Format(LM.Text("BP#Success!\\nYou've redeemed {0}"), redeemTextGroup), false);
					successText.gameObject.SetActive(true);
				}
				enterCodeText.gameObject.SetActive(false);
				// Redeem is disabled after each reward window; typing a new code enables it again.
				redeemButton.state = BPButton.State.Disabled;
			},
			false
		);
	}

	private void OnAuthStatusChange(object sender, object key, Authenticator.AuthenticationStatus value, Authenticator.AuthenticationStatus oldValue)
	{
		// The like button is refreshed only when the status reaches FacebookAuthenticated.
		if (value == Authenticator.AuthenticationStatus.FacebookAuthenticated) {
			likeButton.SetActive(!Singleton<BingoPop>.Instance.authenticator.IsFacebookConnected());
		}
	}

	#endregion
}
