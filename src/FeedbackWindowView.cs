/*
 * Feedback form window. Start fills the category combo box from two parallel arrays. SendFeedback
 * either shows one prompt listing every validation error, or posts the question to the server.
 * While a request is in flight the sending flag is true; it is published through kv for the submit
 * button, and both request callbacks clear it. ShowPrompt is the shared modal for validation
 * errors and results.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FeedbackWindowView : WindowController {
    private const string EmailRegex = @"^[A-Za-z0-9._%+-]+@[A-Za-z0-9.-]+\.[A-Za-z]{2,8}$";
    private const string FeedbackUrl = "/questions";
    public const string FeedbackSuccessIcon = "Sprites/Dialogs/Modals/success";
    public const string FeedbackFailedIcon = "Sprites/Dialogs/Modals/somethingWentWrong";

    public InputField nameInputField;
    public InputField emailInputField;
    public InputField feedbackInputField;
    public ComboBox categoryComboBox;
    public object[] feedbackCategoryIds;
    public object[] feedbackCategoryNames;

    public static string WindowPrefab = "Prefabs/LobbyView/FeedbackWindowView";

    private bool _sendingFeedback;
    /// <summary>
    /// Writes go through kv.UpdateKV under KV.SendingFeedback, the key BDSubmitFeedback observes.
    /// Assigning _sendingFeedback directly would bypass that path.
    /// </summary>
    private bool sendingFeedback {
        get { return _sendingFeedback;  } 
        set { kv.UpdateKV(this, FeedbackWindowView.KV.SendingFeedback, ref _sendingFeedback, value); }
    }

    public KVNotifier kv = new KVNotifier();

    public static FeedbackWindowView InstantiateWindowView() {
        FeedbackWindowView feedbackWindowView = (FeedbackWindowView)InstantiateWindowView(WindowPrefab, ViewDescriptionHelper.GetView("FeedbackWindowView"), -1);
        OfflineWarningHelper.RegisterOnlineOnlyWindow(feedbackWindowView);
        return feedbackWindowView;
    }

    public enum CategoryType {
        None = 0,
        Account = 1,
        GeneralInquiry = 2,
        Payments = 3,
        ReportABug = 4,
        ReportCheating = 5,
        SuggestionsAndFeedback = 6,
    }

    public enum KV {
        SendingFeedback = 0,
    }

    public override void Start() {
        initializeCategoryComboBox();

        base.Start();
    }

    public void SendFeedback(string name, string email, string feedback, string category) {
        List<string> errors = new List<string>();

        // Every check runs, so all problems show together. Each message is localized here and ends
        // in a newline.
        if (name.IsNullOrEmpty()) {
            errors.Add(LM.Text("BP#A name is required.") + "\n");
        }

        if (category.IsNullOrEmpty()) {
            errors.Add(LM.Text("BP#A category is required.") + "\n");
        }

        if (email.IsNullOrEmpty()) {
            errors.Add(LM.Text("BP#An email is required.") + "\n");
        } else if (!Regex.IsMatch(email, EmailRegex)) {
            errors.Add(LM.Text("BP#A valid email is required.") + "\n");
        }

        // Messages shorter than 5 characters fail; exactly 5 characters pass.
        if (feedback.IsNullOrEmpty() || feedback.Length < 5) {
            errors.Add(LM.Text("BP#A message longer than 5 characters is required.") + "\n");
        }

        string message = string.Empty;
        if (errors.Count > 0) {
            foreach (string e in errors) {
                message += e;
            }
            // Passes false because the messages were already run through LM.Text. Nothing is sent
            // to the server.
            ShowPrompt(message, false, FeedbackFailedIcon);
            return;
        }

        // Success clears the flag, shows the success prompt and hides this window with no delay.
        Action<VelrilixRequest> onSuccess = (request) => {
            sendingFeedback = false;
            ShowPrompt("BP#Your feedback was sent!\\nWe'll get back to you shortly.", true, FeedbackSuccessIcon);
            Hide(0.0f);

            return;
        };

        // Failure clears the flag and shows the error prompt, but does not hide the window, so the
        // user can submit again.
        Action<VelrilixRequest> onFailure = (request) => {
            sendingFeedback = false;
            ShowPrompt("BP#There was an error sending the feedback!\\nPlease try again later.", true, FeedbackFailedIcon);
            VelrilixDebug.Log("Feedback failed to send.");

            return;
        };

        var questionHash = new Dictionary<string, object>
        {
            { "text", feedback },
            { "email", email },
            { "name", name },
            { "category", category }
        };

        // The form fields are nested under "question", beside the current user's id.
        var hash = new Dictionary<string, object>
        {
            { "question", questionHash },
            { "user_id", Singleton<BingoPop>.Instance.userController.id }
        };

        // The flag is set only after validation has passed, just before the request goes out.
        sendingFeedback = true;
        VelrilixWeb.MakeRequest(FeedbackUrl, VelrilixRequestType.POST, hash, onSuccess, onFailure);
    }

    /// <summary>
    /// Shows a modal prompt with an OK button. Callers pass false for text already run through
    /// LM.Text and true for raw "BP#" keys.
    /// </summary>
    public static GenericWindowView ShowPrompt(string prompt, bool localized, string icon = FeedbackFailedIcon) {
        var newView = GenericWindowView.InstantiateGenericWindowView(
          prompt,
          ViewDescriptionHelper.GetView("PromptView"), // which ViewDescription template to use to show this dialog
          icon,
          false, // the dialog is a modal, it will not close on outside clicks
          false,// you are responsible for the life and death of a picker :(
          "BP#Ok"
          );
        newView.localizedMessage = localized;
        // The icon is shown at 75% of its size, and auto-close on confirm is turned on.
        newView.iconImage.transform.localScale = new Vector3(0.75f, 0.75f, 1f);

        newView.SetAutoCloseOnConfirm(true);

        newView.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
        newView.Show();
        return newView;
    }

    private void initializeCategoryComboBox() {
        // Names and ids are parallel by index and must stay the same length. Index 0 is the
        // prompt, whose id BDSubmitFeedback never sends. Selecting "Report a Bug" (index 4) yields
        // id "7".
        feedbackCategoryNames = new object[] {
            LM.Text("BP#- Category -"),
            LM.Text("BP#Account"),
            LM.Text("BP#General Inquiry"),
            LM.Text("BP#In-App Purchases"),
            LM.Text("BP#Report a Bug"),
            LM.Text("BP#Report Cheating"),
            LM.Text("BP#Suggestions and Feedback")
        };

        feedbackCategoryIds = new object[] {
            "0",
            "2",
            "3",
            "5",
            "7",
            "4",
            "8"
        };

        // Sizes the combo box to the name field's width and height.
        categoryComboBox.GetRectTransform().sizeDelta = new Vector2(nameInputField.GetRectTransform().rect.width,
            nameInputField.GetRectTransform().rect.height);

        // Existing items are cleared first, so running this again does not append a second set.
        if (categoryComboBox.Items != null && categoryComboBox.Items.Length > 0) {
            categoryComboBox.ClearItems();
        }

        categoryComboBox.AddItems(feedbackCategoryNames);
        categoryComboBox.UpdateGraphics();
    }

    public void TextChanged() {

    }
}
