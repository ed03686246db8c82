/*
 * Submit button for the feedback window. It shows the window's sending flag as its pressed state
 * and turns the form fields into a SendFeedback call, mapping the combo box index to a category
 * id.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDSubmitFeedback : ButtonDelegate {
    public FeedbackWindowView feedbackController;
    public InputField playerName;
    public InputField email;
    public InputField feedback;
    public ComboBox category;

    private void Start() {
        // The observer added here is removed in OnDestroy, which checks first that the window
        // still exists.
        feedbackController.kv.AddValueObserver<bool>(FeedbackWindowView.KV.SendingFeedback, OnSendingChange);
    }

    private void OnDestroy() {
        if (feedbackController != null) {
            feedbackController.kv.RemoveValueObserver<bool>(FeedbackWindowView.KV.SendingFeedback, OnSendingChange);
        }
    }

    private void OnSendingChange(object sender, object key, bool value, bool oldValue) {
        // The button is held Down while a request is in flight and returns to Up when either
        // request callback clears the flag.
        button.state = value ? BPButton.State.Down : BPButton.State.Up;
    }

    public override void OnClick() {
        string categoryText = string.Empty;
        // Index 0 and any out-of-range index leave categoryText empty, which SendFeedback rejects
        // as a missing category. For example, index 4 sends "7".
        if (category.SelectedIndex > 0 && category.SelectedIndex < feedbackController.feedbackCategoryIds.Length) {
            // The first item of the combo box is the "- Category -" prompt, so we need to weed that out and treat it as nothing
            categoryText = feedbackController.feedbackCategoryIds[category.SelectedIndex].ToString();
        }

        feedbackController.SendFeedback(playerName.text, email.text, feedback.text, categoryText);
    }
}
