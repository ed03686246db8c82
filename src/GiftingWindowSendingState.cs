/*
 * Drives the send-gifts screen. Each Facebook friend is wrapped in a GiftingFriend whose
 * observable state starts from the recent-send and pending-send records. The wrappers are rebuilt
 * whenever the shared friends collection changes, and the ones shown are auto-selected; later
 * record changes are mirrored onto them. The displayed list holds at most 20 friends, selected
 * first, filtered by the search text. A selected count is kept through per-friend state observers.
 * Sending passes the selected ids to the gifting service, logs the outcome and rebuilds the view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftingFriend
{
  /// <summary>
  /// Keys under which kv reports changes to state and disabledUntilTime.
  /// </summary>
  public enum KV
  {
    State,
    DisabledUntilTime
  }

  public enum State
  {
    NotSelected,
    Selected,
    SendAttempted,
    SendConfirmed
  }

  public KVNotifier kv = new KVNotifier();

  public FacebookUserData userData;
  private State _state;

  /// <summary>
  /// Send-again time copied from the recent-send record; cleared when FinishedSendState resets the
  /// friend.
  /// </summary>
  private float? _disabledUntilTime;

  public GiftingFriend(FacebookUserData user)
  {
    userData = user;
    state = State.NotSelected;
    // Order matters: a recent-send record makes the friend SendConfirmed, and a pending send
    // attempt then overrides that with SendAttempted.
    BPGifting.RecentlySentGiftData sentData = BingoPop.Instance.userController.gifting.GetRecentlySentGiftData(userData.id);
    if (sentData != null)
    {
      state = State.SendConfirmed;
      disabledUntilTime = sentData.sendAgainAt;
    }
    if (BingoPop.Instance.userController.gifting.attemptingToSendToFacebookIDs.Contains(userData.id))
    {
      state = State.SendAttempted;
    }
  }

  public State state
  {
    get { return _state; }
    // Setting through UpdateKV notifies observers registered on KV.State; this is how the sending
    // state recounts selections.
    private set { kv.UpdateKV(this, KV.State, ref _state, value); }
  }

  public float? disabledUntilTime
  {
    get { return _disabledUntilTime; }
    set { kv.UpdateKV(this, KV.DisabledUntilTime, ref _disabledUntilTime, value); }
  }

	/// <summary>
	/// Selection only toggles between NotSelected and Selected; friends that are mid-send or
	/// already sent are left as they are.
	/// </summary>
	public void TrySetSelected(bool selected)
  {
    if (state == State.NotSelected || state == State.Selected)
    {
      state = selected ? State.Selected : State.NotSelected;
    }
  }

  public void AttemptSendState()
  {
    state = State.SendAttempted;
  }

  public void ConfirmSendState()
  {
    state = State.SendConfirmed;
  }

  /// <summary>
  /// A failed attempt returns the friend to NotSelected only if it is still SendAttempted, so a
  /// confirmation that arrived first is kept.
  /// </summary>
  public void FailSendState()
  {
    if (state == State.SendAttempted)
    {
      state = State.NotSelected;
    }
  }

  /// <summary>
  /// Runs when the recent-send record goes away; it makes the friend selectable again and clears
  /// the wait time.
  /// </summary>
  public void FinishedSendState()
  {
    if (state == State.SendConfirmed || state == State.SendAttempted)
    {
      state = State.NotSelected;
      disabledUntilTime = null;
    }
  }
}

public class GiftingWindowSendingState : GiftingWindowState
{
  public enum GiftingWindowSendingKV
  {
    TotalSelected = 100
  }

  /// <summary>
  /// Static, so the recently-sent query runs once across all instances; later calls only refresh
  /// the friends list.
  /// </summary>
  public static bool queriedRecentlySentGifts = false;

  private const int MaxFriendsInView = 20;

  public GameObject loadingText;
  public InputField searchBar;

  /// <summary>
  /// viewGiftingFriends is the ordered, filtered subset on screen; allGiftingFriends holds a
  /// wrapper for every friend.
  /// </summary>
  public ObservableCollection<GiftingFriend> viewGiftingFriends;
  public ObservableCollection<GiftingFriend> allGiftingFriends;

  int _totalSelectedFriends;

  private BPTimer friendRequestRetryTimer;

  public GiftingWindowSendingState()
  {
    state = State.Sending;
  }

  public int totalSelectedFriends
  {
    get { return _totalSelectedFriends; }
    set { kv.UpdateKV(this, GiftingWindowSendingKV.TotalSelected, ref _totalSelectedFriends, value); }
  }

  void Awake()
  {
    viewGiftingFriends = new ObservableCollection<GiftingFriend>();
    allGiftingFriends = new ObservableCollection<GiftingFriend>();
  }

  protected override void Start()
  {
    base.Start();
    if (stateActive)
    {
      QueryFriendsList();
    }
    searchBar.onValueChanged.AddListener(OnSearchStringChanged);
    // Subscribing before PopulateFriendList below lets each new wrapper get its state observer
    // attached.
    allGiftingFriends.CollectionChanged += OnAllGiftingFriendsChanged;
    BingoPop.Instance.userController.gifting.recentlySentGifts.CollectionChanged += OnRecentlySentDataChanged;
    BingoPop.Instance.userController.gifting.attemptingToSendToFacebookIDs.CollectionChanged += OnSendingAttemptsChanged;
    BingoPop.Instance.facebookGraph.friends.CollectionChanged += OnFacebookGraphFriendsChanged;
    // With friends already cached, the list is filled now; otherwise the loading text stays until
    // the friends collection changes.
    if (BingoPop.Instance.facebookGraph.friends.Count > 0)
    {
      loadingText.SetActive(false);
      PopulateFriendList(BingoPop.Instance.facebookGraph.friends.ToList());
    }
    else
    {
      loadingText.SetActive(true);
    }
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();
    searchBar.onValueChanged.RemoveAllListeners();
    allGiftingFriends.CollectionChanged -= OnAllGiftingFriendsChanged;
    if (BingoPop.Instance != null)
    {
      BingoPop.Instance.userController.gifting.recentlySentGifts.CollectionChanged -= OnRecentlySentDataChanged;
      BingoPop.Instance.userController.gifting.attemptingToSendToFacebookIDs.CollectionChanged -= OnSendingAttemptsChanged;
      BingoPop.Instance.facebookGraph.friends.CollectionChanged -= OnFacebookGraphFriendsChanged;
    }
    // Cancels any pending retry, so QueryFriendsList does not run after this object is destroyed.
    if (friendRequestRetryTimer != null)
    {
      friendRequestRetryTimer.Cancel();
    }
  }

  public void SendGiftsToSelectedFriends()
  {
    var friendsToSend = new List<string>();
    foreach (GiftingFriend giftingFriend in allGiftingFriends)
    {
      if (giftingFriend.state == GiftingFriend.State.Selected)
      {
        friendsToSend.Add(giftingFriend.userData.id);
      }
    }

    // Both callbacks capture friendsToSend, so the logged count is the number selected at send
    // time, not the size of the list returned on success.
    Action<List<string>> onSendSuccess = delegate(List<string> list)
    {
        LogGiftSend(friendsToSend.Count, "success");
        controller.ShowGiftCompletionPrompt(true, list);
        RebuildListView();
    };
    Action onSendFailure = delegate
    {
        LogGiftSend(friendsToSend.Count, "fail");
        controller.ShowGiftCompletionPrompt(false, null);
        RebuildListView();
    };

    BingoPop.Instance.userController.gifting.SendGiftsWithFacebook(friendsToSend.ToArray(), onSendSuccess, onSendFailure);
    
  }

  private void LogGiftSend(int recipientCount, string status)
  {
    AnalyticsLogger.Create("gifting", "gifting_send")
           .EventData("recipient_count", recipientCount)
           .EventData("status", status)
           .Send();
  }

  protected override void OnStateChanged(object sender, object key, State newState, State oldState)
  {
    base.OnStateChanged(sender, key, newState, oldState);
    if (newState == State.Sending)
    {
      QueryFriendsList();     
    }
  }

  private void QueryFriendsList()
  {
    // The first call fetches recent sends before the friends list, so new wrappers see the send
    // records. On failure, either path retries after two seconds through the stored timer.
    if (!queriedRecentlySentGifts)
    {
      BingoPop.Instance.userController.gifting.QueryRecentlySentGifts(delegate
      {
          BingoPop.Instance.facebookGraph.QueryFriendsList(delegate(bool success, List<FacebookUserData> friends)
          {
              // Unity's destroyed-object comparison keeps a destroyed state from scheduling a
              // retry.
              if (!success && this != null)
              {
                  friendRequestRetryTimer = BPTimerController.ScheduleTimer(2f, QueryFriendsList);
              }
          });
      });

      queriedRecentlySentGifts = true;
    }
    else
    {
      BingoPop.Instance.facebookGraph.QueryFriendsList(delegate(bool success, List<FacebookUserData> friends)
      {
          if (!success && this != null)
          {
              friendRequestRetryTimer = BPTimerController.ScheduleTimer(2f, QueryFriendsList);
          }
      });
    }
  }

  private void OnFacebookGraphFriendsChanged(object sender, NotifyCollectionChangedEventArgs e)
  {
    loadingText.SetActive(false);
    PopulateFriendList(BingoPop.Instance.facebookGraph.friends.ToList());
  }

  /// <summary>
  /// Every call builds fresh wrappers, so their states come straight from the gifting records.
  /// Friends that land in the view are then preselected, subject to TrySetSelected's rule; friends
  /// not shown stay NotSelected.
  /// </summary>
  public void PopulateFriendList(List<FacebookUserData> friends)
  {
    allGiftingFriends.Clear();
    foreach (FacebookUserData friend in friends)
    {
      allGiftingFriends.Add(new GiftingFriend(friend));
    }

    RebuildListView();
    foreach (GiftingFriend viewGiftingFriend in viewGiftingFriends)
    {
      viewGiftingFriend.TrySetSelected(true);
    }
  }

  private void OnRecentlySentDataChanged(object sender, NotifyCollectionChangedEventArgs e)
  {
    // A new recent-send record confirms the matching friend and copies its send-again time; a
    // removed record resets that friend through FinishedSendState.
    if (e.NewItems != null)
    {
      foreach (BPGifting.RecentlySentGiftData item in e.NewItems)
      {
        foreach (GiftingFriend giftingFriend in allGiftingFriends)
        {
          if (giftingFriend.userData.id == item.facebookId)
          {
            giftingFriend.ConfirmSendState();
            giftingFriend.disabledUntilTime = item.sendAgainAt;
          }
        }
      }
    }
    if (e.OldItems != null)
    {
      foreach (BPGifting.RecentlySentGiftData item in e.OldItems)
      {
        foreach (GiftingFriend giftingFriend in allGiftingFriends)
        {
          if (giftingFriend.userData.id == item.facebookId)
          {
            giftingFriend.FinishedSendState();
          }
        }
      }
    }
  }

  private void OnSendingAttemptsChanged(object sender, NotifyCollectionChangedEventArgs e)
  {
    if (e.NewItems != null)
    {
      foreach (string item in e.NewItems)
      {
        foreach (GiftingFriend giftingFriend in allGiftingFriends)
        {
          if (giftingFriend.userData.id == item)
          {
            giftingFriend.AttemptSendState();
          }
        }
      }
    }
    if (e.OldItems != null)
    {
      foreach (string item in e.OldItems)
      {
        foreach (GiftingFriend giftingFriend in allGiftingFriends)
        {
          // A removed pending id only reverts friends still in SendAttempted.
          if (giftingFriend.state == GiftingFriend.State.SendAttempted)
          {
            if (giftingFriend.userData.id == item)
            {
              giftingFriend.FailSendState();
            }
          }
        }
      }
    }
  }

  private void OnAllGiftingFriendsChanged(object sender, NotifyCollectionChangedEventArgs e)
  {
    // Observers follow membership: each added wrapper reports state changes to
    // OnGiftSelectedChange, and each removed wrapper stops.
    if (e.NewItems != null)
    {
      foreach (GiftingFriend friend in e.NewItems)
      {
        friend.kv.AddValueObserver(GiftingFriend.KV.State, OnGiftSelectedChange);
      }
    }
    if (e.OldItems != null)
    {
      foreach (GiftingFriend friend in e.OldItems)
      {
        friend.kv.RemoveValueObserver(GiftingFriend.KV.State, OnGiftSelectedChange);
      }
    }
  }

  private void OnSearchStringChanged(string changedText)
  {
    RebuildListView();
  }

  private void RebuildListView()
  {
    viewGiftingFriends.Clear();
    List<GiftingFriend> friendsToDisplay = OrderAllFriends();
    if (!searchBar.text.IsNullOrEmpty())
    {
      List<GiftingFriend> filteredFriends = new List<GiftingFriend>();
      foreach (GiftingFriend friend in friendsToDisplay)
      {
        // Case-insensitive substring match on the full name; for example, "an" matches "Dana".
        // Filtering runs on the ordered list, so the 20-item cap keeps the highest-ranked matches.
        if (friend.userData.fullName.ToLower().Contains(searchBar.text.ToLower()))
        {
          filteredFriends.Add(friend);
        }
      }
      friendsToDisplay = filteredFriends.GetRange(0, Mathf.Min(filteredFriends.Count, MaxFriendsInView));
    }
    else if (friendsToDisplay.Count > MaxFriendsInView)
    {
      friendsToDisplay = friendsToDisplay.GetRange(0, MaxFriendsInView);
    }

    foreach (GiftingFriend friend in friendsToDisplay)
    {
      // Re-applies each friend's current selection; states other than NotSelected and Selected are
      // unaffected.
      friend.TrySetSelected(friend.state == GiftingFriend.State.Selected);
      viewGiftingFriends.Add(friend);
    }
  }

  public void OnGiftSelectedChange(object sender, object key, GiftingFriend.State value, GiftingFriend.State oldValue)
  {
    UpdateTotalSelectedFriends();
  }

  /// <summary>
  /// Recounts from zero over all friends, not only the visible ones, so hidden selections are
  /// counted; each assignment goes through UpdateKV.
  /// </summary>
  public void UpdateTotalSelectedFriends()
  {
    totalSelectedFriends = 0;
    foreach (GiftingFriend friend in allGiftingFriends)
    {
      if (friend.state == GiftingFriend.State.Selected)
      {
        totalSelectedFriends++;
      }
    }
  }

  private List<GiftingFriend> OrderAllFriends()
  {
    var sortedList = new List<GiftingFriend>();
    foreach (GiftingFriend giftingFriend in allGiftingFriends)
    {
      sortedList.Add(giftingFriend);
    }

    // Selected friends sort ahead and SendConfirmed friends sort behind the others. List.Sort is
    // unstable, so friends within the same group have no fixed order.
    sortedList.Sort(delegate(GiftingFriend f1, GiftingFriend f2)
    {
      if (f1.state == GiftingFriend.State.Selected && f2.state != GiftingFriend.State.Selected)
      {
        return -1;
      }
      if (f1.state == GiftingFriend.State.SendConfirmed && f2.state != GiftingFriend.State.SendConfirmed)
      {
        return 1;
      }
      return 0;
    });
    return sortedList;
  }
}
