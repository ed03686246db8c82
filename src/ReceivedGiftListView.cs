/*
 * Binds the list to the user's received gifts collection and builds each entry from the
 * received-gift item prefab.
 */
using UnityEngine;

public class ReceivedGiftListView : ObservableCollectionView<ReceivedGiftData>
{
  public override ObservableCollection<ReceivedGiftData> GetObservableCollection()
  {
    return BingoPop.Instance.userController.gifting.receivedGifts;
  }

  public override string PrefabPath()
  {
    return "Prefabs/StageSelectView/ReceivedGiftListViewItem";
  }
}
