/*
 * Button that sends gifts back to the senders of the gifts held by the opening state. It starts
 * disabled and becomes usable once the controller signals that gift opening has finished. It is
 * disabled again while the controller's ProcessingRequest value is true.
 */
using UnityEngine; using System.Collections;

public class BDSendGiftsBack : ButtonDelegate {

  // Reference to main gifting controller (and the open gifts response)
  public GiftingWindowController controller;
  public GiftingWindowOpeningState openingState;

  void Start() {
    
    controller.kv.AddEventObserver(GiftingWindowController.Event.FinishedOpeningGifts, OnFinishedOpeningGifts);
    controller.kv.AddValueObserver<bool>(GiftingWindowController.KV.ProcessingRequest, OnProcessingRequestChanged, false);

    // Button is disabled until it has been revealed to player.
    button.state = BPButton.State.Disabled;
  }

  void OnDestroy() {

    if(controller != null) {

      controller.kv.RemoveEventObserver(GiftingWindowController.Event.FinishedOpeningGifts, OnFinishedOpeningGifts);
      controller.kv.RemoveValueObserver<bool>(GiftingWindowController.KV.ProcessingRequest, OnProcessingRequestChanged);
    }
  }

  public override void OnClick() {

    controller.SendGiftsBack(openingState.giftData);
  }


  private void OnFinishedOpeningGifts(object sender, object key) {

    button.state = BPButton.State.Normal;
  }

  private void OnProcessingRequestChanged(object sender, object key, bool value, bool oldValue) {

    // When a request clears, the button becomes Normal even if the finished-opening event has not
    // fired yet.
    if(value) {
      button.state = BPButton.State.Disabled;
    }
    else {
      button.state = BPButton.State.Normal;
    }
  }
}
