/*
 * Shows an offer icon and countdown as a tappable HUD button. Initialize stores the callback and
 * data object, loads the icon from a sprite path or by download, and shows the label only when
 * there is data. Update refreshes the countdown about once a second, and IsExpired reads the last
 * value recorded below an hour.
 */
using System;
using UnityEngine;
using System.Collections;


public class GenericHudView : HudView
{
	public BPDynamicImage icon;
	public BPText text;
	public Animator anim;
	public Animator starburst;
	public System.Action<object, GenericHudView> onClick;

	private object dataObject;
	private float timeSinceUpdate;
	private TimeSpan lastDiff = TimeSpan.Zero;
	private string hudIconPath;
	private bool imageDownloading = false;
	private bool HideAfterTimeout = false;

	//allows setting up image before view is enabled
	public void Initialize(string aHudIconPath, object hudDataObject, System.Action<object, GenericHudView> hudOnClick, string nameID, bool hideAfterTimeout = false, bool _anim = false) {
		HideAfterTimeout = hideAfterTimeout;
		identifier = nameID;
		onClick = hudOnClick;
		dataObject = hudDataObject;
		hudIconPath = aHudIconPath;

		if(!_anim){
			anim.enabled = false;
			starburst.gameObject.SetActive (false);
		}else{
			anim.enabled = true;
			starburst.gameObject.SetActive (true);
		}

		SetupImage();
		text.gameObject.SetActive(true);
		ConfigureTimer();
	}

	/// <summary>
	/// Views set up without hideAfterTimeout never expire; otherwise expiry rests on lastDiff,
	/// which only the under-an-hour branch of UpdateTimer sets.
	/// </summary>
	public override bool IsExpired() {
		if (!HideAfterTimeout) {
			return false;
		}
		return (lastDiff.TotalSeconds <= 0d);
	}

	void SetupImage() {
		// Skipped while a download runs or once a sprite is set, so calls from both Initialize and
		// OnEnable load the icon at most once.
		if (hudIconPath != null && !imageDownloading && icon.image.sprite == null) {
			if (IsUrl(hudIconPath)) {
				StartCoroutine(DownloadImage(hudIconPath));
			} else {
				icon.SetBaseSprite(hudIconPath);
			}
		}
	}

	public bool IsUrl(string iconPath)
	{
		return iconPath.Contains ("http");
	}

	void OnDisable() {
		// Clearing the flag lets OnEnable start a fresh download if one was cut short.
		imageDownloading = false;
	}

	void OnEnable() {
		SetupImage();
	}

	public override void OnClick() {
		if (onClick != null) {
			onClick(dataObject, this);
		}
	}

	IEnumerator DownloadImage(string url) {
		imageDownloading = true;

		var www = new WWW(url);
		yield return www;

		if (!StringExtensions.IsNullOrEmpty(www.error)) {
			imageDownloading = false;
			yield break;
		}

		Sprite sprite = null;
		try {
			var texture = www.texture;
			// Uses the whole texture with a centred pivot; any exception leaves sprite null and
			// the icon unchanged.
			sprite = Sprite.Create(texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
			sprite.name = "webimage";
		} catch {
		}

		if (sprite != null) {
			icon.SetSprite(sprite);
		}

		imageDownloading = false;
	}

	void ConfigureTimer() {
		text.gameObject.SetActive(dataObject != null);
	}

	void Update() {
		if (timeSinceUpdate > 1f) {
			timeSinceUpdate = 0;
			UpdateTimer();
		}

		timeSinceUpdate += Time.deltaTime;
	}

	void UpdateTimer() {
		var offer = dataObject as DynamicLimitedOfferData;
		var eventData = dataObject as EventData;
		if (offer == null && eventData == null) {
			return;
		}
		var diff = (offer != null ? offer.userEnd : eventData.endDate) - BingoPop.Instance.time.UtcNow();

		// With 30 hours left this shows hours and minutes, and with 50 minutes it shows minutes
		// and seconds; only that last band skips unchanged values and records lastDiff.
		if( diff.TotalHours > 48.0d )
		{
			text.SetText( BingoPop.Instance.time.TimeSpanToDaysHoursString(diff) );
		}
		else if( diff.TotalHours <= 48.0d && diff.TotalHours > 1.0d )
		{
			text.SetText( BingoPop.Instance.time.TimeSpanToHoursMinutesString(diff) );
		}
		else if(diff != lastDiff) 
		{
			text.SetText( BingoPop.Instance.time.TimeSpanToMinutesSecondsString(diff) );
			lastDiff = diff;
		}
	}
}
