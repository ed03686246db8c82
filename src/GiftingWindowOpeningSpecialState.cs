/*
 * Shows special gifts one at a time once the controller returns the accepted list. The loading
 * text stays up during the request. Advance then builds a reward view for the first gift, waits
 * two seconds and pops it out, which credits that gift, and repeats until the list is empty; at
 * that point it tells the controller the special sequence is finished. If the controller reference
 * is null when the callback or a step runs, the remaining gifts are credited directly with no
 * animation and the list is cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftingWindowOpeningSpecialState : GiftingWindowState
{
  private const string RewardPrefabPath = "Prefabs/StageSelectView/OpenedSpecialGiftReward";

  public GameObject loadingText;

  private List<ReceivedGiftData> specialGifts;

  public GiftingWindowOpeningSpecialState()
  {
    state = State.OpeningSpecial;
  }

  protected override void Start()
  {
    base.Start();
    // Start only initializes when this state is already current; later activations arrive through
    // OnStateChanged.
    if (stateActive)
    {
      InitalizeState();
    }
  }

  private void InitalizeState()
  {
    loadingText.SetActive(true);
    controller.OpenSpecialGifts(delegate(List<ReceivedGiftData> acceptedGifts)
    {
      specialGifts = acceptedGifts;
      if (controller == null)
      {
        AwardAllGifts();
        return;
      }

      loadingText.SetActive(false);
      Advance();
    });
  }

  private void AwardAllGifts()
  {
    foreach (ReceivedGiftData specialGift in specialGifts)
    {
      BingoPop.Instance.rewardWalletController.CreditToRewardWallet(
        specialGift.InventoryKey(),
        specialGift.amount,
        Vector3.zero,
        specialGift.GetEventName(),
        specialGift.GetSourceSink());
    }

    specialGifts.Clear();
  }

  private void Advance()
  {
    if (specialGifts.Count > 0)
    {
      if (controller == null)
      {
        AwardAllGifts();
        return;
      }

      ReceivedGiftData data = specialGifts[0];
      specialGifts.RemoveAt(0);
      var prefab = (GameObject)Instantiate(Resources.Load(RewardPrefabPath));
      prefab.transform.SetParent(transform, false);
      OpenedGiftRewardView view = prefab.GetComponent<OpenedGiftRewardView>();
      view.Setup(data);
      BPTimerController.ScheduleTimer(2f, delegate
      {
        view.PopOut(Advance);
      });
    }
    else
    {
      controller.FinishOpeningSpecialGifts();
    }
  }

  protected override void OnStateChanged(object sender, object item, State newState, State oldState)
  {
    base.OnStateChanged(sender, item, newState, oldState);
    if (newState == State.OpeningSpecial)
    {
      InitalizeState();
    }
  }
}
