using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// List view for list of friends to send gifts to.
/// Gets the ObservableCollectionView<GiftingFriend>.Collection from the controller.
/// The list it gets is the diffed version only containing new additions.
public class GiftingFriendListView : ObservableCollectionView<GiftingFriend> {
  // Friends to send gifts to list.
  public GiftingWindowSendingState sendingController;

  public override ObservableCollection<GiftingFriend> GetObservableCollection() {

    return sendingController.viewGiftingFriends;
  }

  public override string PrefabPath() {

    return "Prefabs/StageSelectView/GiftingFriendListViewItem";
  }
}
