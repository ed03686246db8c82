/*
 * Toggles the selection of the friend shown by the sibling list item each time the button is
 * clicked.
 */
using UnityEngine;

/// Friend item - select or not
public class BDGiftingFriend : ButtonDelegate {

  public override void OnClick() {

    item.Friend.TrySetSelected(!(item.Friend.state == GiftingFriend.State.Selected));
  }

  void Start() {

    item = GetComponent<GiftingFriendListViewItem>();
  }

  private GiftingFriendListViewItem item;
}
