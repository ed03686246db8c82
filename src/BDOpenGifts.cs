/*
 * Button that opens every received gift through the gifting controller. From Start until it is
 * destroyed, it watches the controller's ProcessingRequest value and swaps itself with a separate
 * opening button while that value is true.
 */
using UnityEngine; using System.Collections;
using UnityEngine.UI;

public class BDOpenGifts : ButtonDelegate {
  public GiftingWindowController controller;

  // Shown instead of this button while gifts are being opened.
  public Button openingButton;
  void Start() {

    controller.kv.AddValueObserver<bool>(GiftingWindowController.KV.ProcessingRequest, onProcessingRequestChanged, true);
  }

  void OnDestroy() {

    if(controller != null) {

      controller.kv.RemoveValueObserver<bool>(GiftingWindowController.KV.ProcessingRequest, onProcessingRequestChanged);
    }
  }

  public override void OnClick() {

    controller.FinishReceivingAndOpenAllGifts();
  }

  private void onProcessingRequestChanged(object sender, object key, bool newValue, bool oldValue) {
    
    // While a request is in flight, only the opening button is visible; once the request clears,
    // this button comes back.
    if(newValue) {

      gameObject.SetActive(false);
      openingButton.gameObject.SetActive(true);
    }
    else {

      gameObject.SetActive(true);
      openingButton.gameObject.SetActive(false);
    }
  }
}
