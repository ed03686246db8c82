/*
 * List row for one gifting friend, whose data is a GiftingFriend. Start styles the row and
 * observes the friend's State and DisabledUntilTime values, restyling on each change; OnDestroy
 * removes both observers. StyleItem colours the row by selection and picks the corner icon by
 * install status. UpdateTimerText shows a sending, countdown or sent label and re-arms itself each
 * second during a countdown, while Update ends the friend's sent state once the disabled-until
 * time has passed.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// Handles updating remaining duration and confirmation bevavior.
/// Also changes variable internal look states, and attaches listeners.
/// Selection is handled by the BDGiftingFriend button delegate.
public class GiftingFriendListViewItem : FriendListViewItem {

	public BPDynamicImage circleBackground;
	public Image textBackground;
	public BPDynamicImage cornerIcon;
	public BPText recentlySentText;

	public Color activeBackground;
	public Color disabledBackground;
	public Color activeText;
	public Color disabledText;

	public Sprite addFriendSprite;
	public string addFriendSpriteName;
	public Sprite checkmarkSprite;
	public string checkmarkSpriteName;

	public float disabledPictureAlpha = 0.4f;

	public GiftingFriend Friend {

		get { return data as GiftingFriend; }
	}

	/// <summary>
	/// Reads the id from the friend's user data instead of treating data as a string, so the base
	/// Update and Setup use this id.
	/// </summary>
	protected override string FacebookId { 

		get { return Friend.userData.id; }
	}

	public override void Start() {

		base.Start();

		Friend.kv.AddValueObserver<GiftingFriend.State>(GiftingFriend.KV.State, OnStateChange, true);
		Friend.kv.AddValueObserver<float?>(GiftingFriend.KV.DisabledUntilTime, OnDisabledTimeChange, true);

		StyleItem();
	}

	/// <summary>
	/// The user data is already on the friend, so no graph lookup is made and the name is applied
	/// directly.
	/// </summary>
	public override void RetrieveFacebookUserData() {

		// Does not need to watch for new values/changes.
		ApplyFacebookUserDataStyle(Friend.userData);
		picture.SetFacebookId(FacebookId);
	}

	void OnDestroy() {

    if (Friend != null) {

			Friend.kv.RemoveValueObserver<GiftingFriend.State>(GiftingFriend.KV.State, OnStateChange);
      Friend.kv.RemoveValueObserver<float?>(GiftingFriend.KV.DisabledUntilTime, OnDisabledTimeChange);
    }
  }

	protected override void Update() {

		base.Update();

    // Check for friend completion.
    if (remainingTime.HasValue) {

			// A negative remaining time means the disabled-until moment has passed; for example,
			// disabled until 12:00:00 and checked at 12:00:05 gives minus five seconds.
			if(remainingTime.Value.TotalHours < 0) {
      	Friend.FinishedSendState();
			}
    }
  }

	private void OnStateChange(object sender, object key, GiftingFriend.State value, GiftingFriend.State oldValue) {

		// Only a real change restyles the row and plays the Pop animation trigger.
		if(value != oldValue) {
			StyleItem();
			GetComponent<Animator>().SetTrigger("Pop");
		}
	}

	// Mainly loads correct time for confirmed state friends.
	private void OnDisabledTimeChange(object sender, object key, float? value, float? oldValue) {

		StyleItem();
	}

	private void OnPictureChange(object sender, object key) {

		StyleItem();
	}


	private void StyleItem() {

		UpdateTimerText();

		// Adjust size and colorings.
		if(Friend.state == GiftingFriend.State.Selected) {
			
			circleBackground.image.color = activeBackground;
			title.GetTextComponent().color = activeText;
			picture.profileColor = Color.white;
			cornerIcon.gameObject.SetActive(true);
		}
		else {

			circleBackground.image.color = disabledBackground;
			title.GetTextComponent().color = disabledText;
			picture.profileColor = new Color(1f, 1f, 1f, disabledPictureAlpha);
			cornerIcon.gameObject.SetActive(false);
		}

		// installed is nullable; a missing value counts as not installed and shows the add-friend
		// icon.
		if(Friend.userData.installed.HasValue && Friend.userData.installed.Value) {
			// Installed icon
			cornerIcon.SetBaseSprite(checkmarkSpriteName);
		}
		else {
			//Not installed icon.
			cornerIcon.SetBaseSprite(addFriendSpriteName);
		}
	}

  private void UpdateTimerText() {

    // This method also runs from a timer callback, and Unity's overloaded null check catches a row
    // whose object has been destroyed.
    if(this == null) {
      return;
    }

    if(Friend.state == GiftingFriend.State.SendAttempted || Friend.state == GiftingFriend.State.SendConfirmed) {
      
      recentlySentText.gameObject.SetActive(true);
    }
    else {

      recentlySentText.gameObject.SetActive(false);
      return;
    }
    

    if(Friend.state == GiftingFriend.State.SendAttempted) {

      recentlySentText.SetText(LM.Text("BP#Sending...", string.Empty));
    }
    else if(Friend.state == GiftingFriend.State.SendConfirmed) {

      if(remainingTime.HasValue) {

        recentlySentText.SetText(Singleton<BingoPop>.Instance.time.TimeSpanToHoursMinutesSecondsString(remainingTime.Value));
        // Re-arms a one-second tick so the countdown keeps refreshing while the friend stays
        // confirmed with time left.
        BPTimerController.ScheduleTimer(1f, UpdateTimerText);
      }
      else {

        recentlySentText.SetText(LM.Text("BP#Sent", string.Empty));
      }
    }
  }
  
	private TimeSpan? remainingTime {

		get {
			if( Friend.disabledUntilTime == null ) return null;

			// Converts the friend's unix-seconds disabled-until time to a date and subtracts the
			// current UTC time; the result is null when no time is set.
			return Singleton<BingoPop>.Instance.time.UnixSecondsSinceEpochToDateTime(Friend.disabledUntilTime.Value) - Singleton<BingoPop>.Instance.time.UtcNow();
		}
	}

}
