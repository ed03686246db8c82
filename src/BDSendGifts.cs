/*
 * Send button that mirrors the sending state's count of selected friends, watching TotalSelected
 * from Start until it is destroyed. At zero it turns grey and blocks clicks; otherwise it turns
 * green and puts the count in its label. A click sends gifts to the selected friends.
 */
using UnityEngine; using System.Collections;

public class BDSendGifts : ButtonDelegate {
  public GiftingWindowSendingState sendingState;

  // Disable button (ie make it disableable) until at least 1 friend is selected. Then set the text to X/1 friends.
  void Start() {

    sendingState.kv.AddValueObserver<int>(GiftingWindowSendingState.GiftingWindowSendingKV.TotalSelected, OnTotalSelectedChanged, true);
  }

  void OnDestroy() {

    if(sendingState != null) {

      sendingState.kv.RemoveValueObserver<int>(GiftingWindowSendingState.GiftingWindowSendingKV.TotalSelected, OnTotalSelectedChanged);
    }
  }

  public override void OnClick() {

    sendingState.SendGiftsToSelectedFriends();
  }

  private void OnTotalSelectedChanged(object sender, object key, int value, int prevValue) {

    if(value == 0) {
      uiButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Grey);
      uiButton.interactable = false;
    }
    else {
      uiButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Green);
      uiButton.interactable = true;
    }

    // The count is formatted into the localized label, so 3 selected friends give the text for
    // Send Gifts (3).
    uiButton.SetText(string.Format(LM.Text("BP#Send Gifts ({0})", string.Empty), value));
  }
}
