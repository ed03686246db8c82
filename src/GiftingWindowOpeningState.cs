/*
 * Animates the normal gift-opening sequence. AddGiftData keeps the raw gifts and merges them by
 * inventory key. One second later it lays out a row with one reward view per merged entry plus a
 * trailing giant-gift icon; with no container assigned, it credits the merged totals directly
 * instead. On entering from Receiving, Advance pops the leftmost view, slides the rest left and
 * repeats until the merged list is empty, then tells the controller the sequence is done.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftingWindowOpeningState : GiftingWindowState
{
    private const string RewardPrefabPath = "Prefabs/StageSelectView/OpenedGiftReward";

    public GameObject openedGiftContainer;

    /// <summary>
    /// Raw, unmerged gifts from the last AddGiftData call, read by the opening friends list view.
    /// </summary>
    public List<ReceivedGiftData> giftData { get; private set; }
    private List<ReceivedGiftData> summedGiftData;
    private List<OpenedGiftRewardView> rewardPrefabs;
    /// <summary>
    /// Horizontal local distance between neighbouring reward views; view i sits at x = i * 480.
    /// </summary>
    private float PrefabSpacing = 480;

    public GiftingWindowOpeningState()
    {
        state = State.Opening;
        giftData = new List<ReceivedGiftData>();
    }

    private void InitalizeState()
    {
        AwardGifts();
    }

    public void AwardGifts()
    {
      BPTimerController.ScheduleTimer(1f, Advance);
    }

    public void AddGiftData(List<ReceivedGiftData> newGiftData)
    {
        // Merging example: amounts 2, 3 and 1, where the first two share a key, give two entries
        // with amounts 5 and 1. The first gift for each key is cloned with its amount zeroed, then
        // every gift with that key adds its amount.
        var summed = new Dictionary<string, ReceivedGiftData>();
        giftData.Clear();

        for (var i = 0; i < newGiftData.Count; i++)
        {
            giftData.Add(newGiftData[i]);
            var key = newGiftData[i].InventoryKey();
            if (!summed.ContainsKey(key))
            {
              summed.Add(key, newGiftData[i].Clone());
              summed[key].amount = 0;
            }
            summed[key].amount += newGiftData[i].amount;
        }
        summedGiftData = new List<ReceivedGiftData>(summed.Values);
        BPTimerController.ScheduleTimer(1f, delegate
        {
          rewardPrefabs = new List<OpenedGiftRewardView>();
          int i = 0;
          // With no container, no views are built and the merged gifts are credited below instead.
          if (openedGiftContainer != null)
          foreach (ReceivedGiftData item in summedGiftData)
          {
            OpenedGiftRewardView view = InstantiateIconPrefab(item);
            view.Setup(item);
            RectTransform rectTransform = view.GetRectTransform();
            rectTransform.localPosition += new Vector3(i * PrefabSpacing, 0, 0);
            rewardPrefabs.Add(view);
            i++;
          }

          if (openedGiftContainer == null)
          {
            foreach (ReceivedGiftData item in summed.Values)
            {
              BingoPop.Instance.rewardWalletController.CreditToRewardWallet(
                item.InventoryKey(),
                item.amount,
                Vector3.zero,
                item.GetEventName(),
                item.GetSourceSink());
            }
            return;
          }
          // The trailing giant-gift icon is built from strings only, so popping it credits
          // nothing; it sits one slot after the last merged entry.
          OpenedGiftRewardView giftRewardView = InstantiateIconPrefab("", "Sprites/Icons/iconGiantGift", "");
          RectTransform giftRewardTransform = giftRewardView.GetRectTransform();
          giftRewardTransform.localPosition += new Vector3(i * PrefabSpacing, 0, 0);
          rewardPrefabs.Add(giftRewardView);
        });
    }

    private void Advance()
    {
      // Each pass removes one merged entry and its view together, so index 0 of both lists stays
      // paired.
      if (summedGiftData.Count > 0)
      {
        OpenedGiftRewardView view = rewardPrefabs[0];
        view.PopOut(delegate
        {
          summedGiftData.RemoveAt(0);
          rewardPrefabs.RemoveAt(0);
          var popOutTime = 0.5f;
          // The remaining views tween to slots 0, 1, 2… over the same 0.5 s before the next
          // Advance, so the next view to pop has slid into the first slot.
          for (var i = 0; i < rewardPrefabs.Count; i++)
          {
            if (rewardPrefabs[i] != null)
            {
              GoTweenConfig goTweenConfiguration = new GoTweenConfig();
              goTweenConfiguration.localPosition(new Vector3(i * PrefabSpacing, 0, 0));
              goTweenConfiguration.setEaseType(GoEaseType.QuadOut);

              Go.to(rewardPrefabs[i].GetRectTransform(), popOutTime, goTweenConfiguration);
            }
          }
          BPTimerController.ScheduleTimer(popOutTime, Advance);
        });
      }
      else
      {
        controller.FinishOpeningGiftSequence();
      }
    }

    private OpenedGiftRewardView InstantiateIconPrefab(ReceivedGiftData data)
    {
      return InstantiateIconPrefab(data.GetNameWitLocalization(true), data.ImagePath(), data.senderName);
    }

    private OpenedGiftRewardView InstantiateIconPrefab(string aDescription, string anImagePath, string aSender)
    {
      var prefab = (GameObject)Instantiate(Resources.Load(RewardPrefabPath));
      prefab.transform.SetParent(openedGiftContainer.transform, false);
      prefab.transform.localPosition = Vector3.zero;
      prefab.transform.localScale = Vector3.one;
      OpenedGiftRewardView view = prefab.GetComponent<OpenedGiftRewardView>();
      view.Setup(aDescription, anImagePath, aSender);
      return view;
    }

    protected override void OnStateChanged(object sender, object item, State newState, State oldState)
    {
        // Only a change from Receiving starts the sequence, and it starts before the base class
        // updates stateActive and visibility.
        if (newState == State.Opening
         && oldState == State.Receiving)
        {
            InitalizeState();
        }
        base.OnStateChanged(sender, item, newState, oldState);
    }
}
