/*
 * Integer label that shows the gifting service's total received gifts by registering its handler
 * under that key and removing it on unregister.
 */
using UnityEngine;

public class TotalReceivedGiftsLabel : LabelInt
{
  protected override void Register(KVObserver<int> handler)
  {
    BingoPop.Instance.userController.gifting.kv.AddValueObserver(BPGifting.KV.TotalReceivedGifts, handler);
  }

  protected override void Unregister(KVObserver<int> handler)
  {
    BingoPop.Instance.userController.gifting.kv.RemoveValueObserver(BPGifting.KV.TotalReceivedGifts, handler);
  }
}
