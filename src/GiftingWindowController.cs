using System;
using System.Collections.Generic;

using UnityEngine;
using fastJSON;

/// Handles logic for the gifting window.
public partial class GiftingWindowController : WindowController {
  public enum Event {
    FinishedOpeningGifts
  }

  public enum KV
  {
    ProcessingRequest,
    State
  }

  public LobbySceneController lobbySceneController;

  private bool _processingRequest;
  private GiftingWindowState.State _state;
  public Dictionary<GiftingWindowState.State, GiftingWindowState> states;
  public KVNotifier kv = new KVNotifier();

  public static string GiftingWindowPrefab = "Prefabs/StageSelectView/GiftingWindowView";

// Methods
  public static GiftingWindowController InstantiateWindowView(LobbySceneController controller) {

    var one = (GiftingWindowController)InstantiateWindowView(GiftingWindowPrefab, ViewDescriptionHelper.GetView("GiftingWindowView"));
    one.lobbySceneController = controller;
    OfflineWarningHelper.RegisterOnlineOnlyWindow(one);
    return one;
  }

  public bool processingRequest {
    get { return _processingRequest; }
    private set {
      kv.UpdateKV(this, KV.ProcessingRequest, ref _processingRequest, value);
    }
  }

  public GiftingWindowState.State state {
    get { return _state; }
  }

  void Awake() {

    var one = GetComponentsInChildren<GiftingWindowState>();
    states = new Dictionary<GiftingWindowState.State, GiftingWindowState>();

    for(int i = 0 ; i < one.Length ; ++i){

      states.Add(one[i].state, one[i]);
    }

    // Special gifts are opened in their own state first.
    int velrilixCount = 0;
    foreach(ReceivedGiftData one2 in Singleton<BingoPop>.Instance.userController.gifting.receivedGifts) {

      if(one2.IsVelrilixGift) {

        velrilixCount++;
      }
    }
      
    if(Singleton<BingoPop>.Instance.userController.gifting.receivedGifts.Count <= 0) {

      SetState(GiftingWindowState.State.Sending, null, true);
    }
    else if(velrilixCount > 0) {

      SetState(GiftingWindowState.State.OpeningSpecial, null, true);
    }
    else {

      SetState(GiftingWindowState.State.Receiving, null, true);
    }
  }

  // Users should not access this. But in dev I want to be able to force any debug state.
  public void ForceDebugState(GiftingWindowState.State value) {

    SetState(value);
  }

  public GiftingWindowState GetState(GiftingWindowState.State stateValue) {

    return states[stateValue];
  }

  // Only updates state is no null or duplicate. Animation flow/behaviors defined below.
  // Usually you can just call SetState, but sometimes you need to do stuff, then refresh, then transition.
  void SetState(GiftingWindowState.State value, Action onTransitionComplete = null, bool skipTransitions = false) {

    if(value == _state) return;
    
    GiftingWindowState oldState = states[_state];
    GiftingWindowState newState = states[value];

    if(oldState == null || newState == null) {
      VelrilixDebug.LogWarning("Could not find associated gifting state for " + _state.ToString() + " -> " + value.ToString()); 
      return;
    }

    // This will probably get handlers attached or other variables with actions defined
    // then called separately.
    Action onComplete = delegate() {

      if(onTransitionComplete != null) {
        onTransitionComplete();
      }

      kv.UpdateKV(this, KV.State, ref _state, value);
      newState.TransitionViewsIn();
    };

    // For receive -> opening, transition in is instant since no enter transition, but the gifts are impatient.
    if(skipTransitions) {
      onComplete();
      return;
    }
    
    // Play transition out of current state.
    oldState.TransitionViewsOut();
   
    BPTimerController.ScheduleTimer(oldState.leaveTransitionTime, onComplete);
  }

// State transitions defined here:

  /// Only special gifts are opened. If action accepted, these are removed and next incomplete state switched to.
  public void OpenSpecialGifts(Action<List<ReceivedGiftData>> onComplete) {

    // Add all special ('velrilixGifts').
    List<ReceivedGiftData> specialGifts = new List<ReceivedGiftData>();

    foreach(ReceivedGiftData one in Singleton<BingoPop>.Instance.userController.gifting.receivedGifts) {

      if(one.IsVelrilixGift) {

        specialGifts.Add(one);
      }
    }

    if(specialGifts.Count == 0) {

      if (onComplete != null) {
        onComplete(specialGifts);
      }
      return;
    }

    // Tell the server to open and remove from receivedGifts.
    Singleton<BingoPop>.Instance.userController.gifting.OpenGifts(specialGifts, delegate(bool success, List<ReceivedGiftData> acceptedGifts) {

      if (success) {

        foreach (ReceivedGiftData one2 in acceptedGifts) {

          Singleton<BingoPop>.Instance.userController.gifting.receivedGifts.Remove(one2);
        }
      }

      if (onComplete != null) {
        onComplete(acceptedGifts);
      }
    });
  }

  /// Called by UI closer or countdown after special open flow completion.
  public void FinishOpeningSpecialGifts() {

    if(Singleton<BingoPop>.Instance.userController.gifting.receivedGifts.Count > 0) {

      SetState(GiftingWindowState.State.Receiving);
    }
    else {

      SetState(GiftingWindowState.State.Sending);
    }
  }

  /// This is also triggered before looking at gifts, but is normal except it is the only one lacking user actions.
  public void FinishReceivingAndOpenAllGifts() {

    if(processingRequest) return;

    if (Singleton<BingoPop>.Instance.userController.gifting.receivedGifts.Count == 0) {

      SetState(GiftingWindowState.State.Sending);
      return;
    }

    processingRequest = true;

    var receivedGifts = new List<ReceivedGiftData>();

    foreach (ReceivedGiftData a in Singleton<BingoPop>.Instance.userController.gifting.receivedGifts) {

      receivedGifts.Add(a);
    }

    // Tell the server to open the received gifts. And triggers reveal stage switch.
    Singleton<BingoPop>.Instance.userController.gifting.OpenGifts(receivedGifts, delegate(bool success, List<ReceivedGiftData> acceptedGifts) {

      if (success) {

        foreach (ReceivedGiftData one2 in acceptedGifts) {

          Singleton<BingoPop>.Instance.userController.gifting.receivedGifts.Remove(one2);
        }

        if (this == null)
        {
          foreach (ReceivedGiftData gift in acceptedGifts)
          {
            Singleton<BingoPop>.Instance.rewardWalletController.CreditToRewardWallet(
              gift.InventoryKey(),
              gift.amount, 
              Vector3.zero, 
              gift.GetEventName(), 
              gift.GetSourceSink());
          }
          return;
        }

        var openingState = GetState(GiftingWindowState.State.Opening) as GiftingWindowOpeningState;
        openingState.AddGiftData(acceptedGifts);
        SetState(GiftingWindowState.State.Opening, delegate() {
        
          processingRequest = false;
        });
      }
      else {
            
        processingRequest = false;
        ShowGiftingError();
        SetState(GiftingWindowState.State.Sending);
      }
      }
    );
  }


  public static GenericWindowView ShowGiftingError() {
    var giftError = GenericWindowView.InstantiateGenericWindowView(
      "BP#Sorry! An error occurred while opening\\nyour gifts. Please try again later.",
        ViewDescriptionHelper.GetView("ErrorView"),
      WarningIconName,
      false,
      false,
      "BP#Ok");
    giftError.SetAutoCloseOnConfirm(true);
    DialogController.ShowInQueue(giftError);
    return giftError;
  }


  /// Finishes the opening one gift one at a time sequence, turning off the open gifts 1 by 1 screen.
  public void FinishOpeningGiftSequence() {

    kv.NotifyEventObservers(this, Event.FinishedOpeningGifts);
  }

  /// Sends gifts back to the senders of the received gifts.
  public void SendGiftsBack(List<ReceivedGiftData> receivedGifts) {

    processingRequest = true;

    // Result events. Success shows the thank you/sent dialog which on close also completes the flow.
    Action<List<string>> onSuccessWithRecentlySentIds = delegate(List<string> list) {
      
      ShowGiftCompletionPrompt(true, list);

      SetState(GiftingWindowState.State.Sending, delegate() {

        processingRequest = false;
      });
    };

    Action onError = delegate() {

      ShowGiftCompletionPrompt(false, null);

      SetState(GiftingWindowState.State.Sending, delegate() {

        processingRequest = false;
      });       

    };

    List<string> unsentToFriends = new List<string>();
    foreach(ReceivedGiftData one in receivedGifts) {

      // Don't send extra if recently granted this user the bonus.
      if(!Singleton<BingoPop>.Instance.userController.gifting.RecentlySentGiftTo(one.senderFacebookId)) {

        unsentToFriends.Add(one.senderFacebookId);
      }
    }

    // If disconnected or nobody left to send to, go straight to sending.
    bool isFacebookConnected = Singleton<BingoPop>.Instance.authenticator.IsFacebookConnected();
    if(unsentToFriends.Count == 0 || !isFacebookConnected) {
        processingRequest = false;
        SetState(GiftingWindowState.State.Sending);
    }
    // Send gifts to the selected friends and wait for result.
    else {
      Singleton<BingoPop>.Instance.userController.gifting.SendGiftsWithFacebook(unsentToFriends.ToArray(), onSuccessWithRecentlySentIds, onError);
    }
  }

  public void ShowGiftCompletionPrompt(bool success, List<string> sentIds = null) 
  {
    int sendCount = 0;
    if (success && sentIds != null) {
      sendCount = sentIds.Count;
    }
    

    ShowGiftCompletion(success, sendCount);
  }

  public static  GenericWindowView ShowGiftCompletion(bool success, int giftCount)
  {
    var successMessage = "BP#Some friends were not sent a gift!";
    var localized = true;
    var icon = FriendIconUnsent;
    if(success) {
      icon = FriendIconSent;
      if(giftCount == 1) {
        successMessage = "BP#You sent a gift!";
      }
      else {
        successMessage = string.Format(LM.Text("BP#You sent {0} gifts!", string.Empty), giftCount.ToString());
        localized = false;
      }
    }
    var giftResult = GenericWindowView.InstantiateGenericWindowView(
      successMessage,
      ViewDescriptionHelper.GetView("GiftCompletionView"),
      icon,
      false,
      success,                                                    
      "BP#Ok");
    giftResult.localizedMessage = localized;
    giftResult.SetAutoCloseOnConfirm(true);
    DialogController.ShowInQueue(giftResult);
    return giftResult;
  }
}
