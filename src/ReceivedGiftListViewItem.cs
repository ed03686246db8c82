/*
 * Friend list item whose Facebook id is the sender of the ReceivedGiftData it is bound to.
 */
using UnityEngine;

public class ReceivedGiftListViewItem : FriendListViewItem
{
  private ReceivedGiftData Gift { get { return data as ReceivedGiftData; } }

  protected override string FacebookId { get { return Gift.senderFacebookId; } }
}
