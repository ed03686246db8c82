/*
 * Lists the senders of the gifts being opened, capped at six, and schedules a refresh whenever the
 * opening state becomes active or inactive.
 */
using System.Collections.Generic;
using UnityEngine;

public class OpeningGiftFriendsListView : ListView
{
  public GiftingWindowOpeningState openingState;

  protected override void Start()
  {
    base.Start();
    openingState.kv.AddValueObserver(GiftingWindowState.KV.Active, OnStateActiveChanged);
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();
    if (openingState != null)
    {
      openingState.kv.RemoveValueObserver(GiftingWindowState.KV.Active, OnStateActiveChanged);
    }
  }

  public override string PrefabPath()
  {
    return "Prefabs/StageSelectView/OpeningGiftFriend";
  }

  public override List<object> GetList()
  {
    var index = 0;
    var balanced = new List<string>();
    // Takes sender ids in gift order and stops after the sixth, keeping repeats from the same
    // sender; for example, eight gifts give six entries.
    foreach (ReceivedGiftData gift in openingState.giftData)
    {
      balanced.Add(gift.senderFacebookId);
      index = index + 1;
      if (index == 6) break;
    }
    return ListHelper.CastToObjectList(balanced);
  }

  private void OnStateActiveChanged(object sender, object key, bool value, bool oldValue)
  {
    listRefreshScheduled = true;
  }
}
