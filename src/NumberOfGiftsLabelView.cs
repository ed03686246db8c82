/*
 * Shows the received-gifts count and displays its background only when the network is online and
 * the count is above zero. Network changes and count changes both update the background through
 * the same rule.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Text))]
public class NumberOfGiftsLabelView : MonoBehaviour
{
	public UnityEngine.UI.Image LabelBackground;

	private int currentGiftsCount;

	private bool isOnline = true;

	void Start ()
	{
		Singleton<BingoPop>.Instance.networkStatusCentre.statusObservers += NetworkStatusChanged;
		// The status is read before the gifts observer is added, so the first visibility check
		// uses the real network state.
		isOnline = Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable();
		Singleton<BingoPop>.Instance.userController.gifting.kv.AddValueObserver<int>(BPGifting.KV.TotalReceivedGifts, OnTotalGiftsChange, true);
	}

	void OnDestroy ()
	{
		if (Singleton<BingoPop>.Instance != null)
		{
			Singleton<BingoPop>.Instance.networkStatusCentre.statusObservers -= NetworkStatusChanged;
			Singleton<BingoPop>.Instance.userController.gifting.kv.RemoveValueObserver<int>(BPGifting.KV.TotalReceivedGifts, OnTotalGiftsChange);
		}
	}

	void OnTotalGiftsChange(object sender, object key, int value, int oldValue)
	{
		
		currentGiftsCount = value;
		SetVisibility();

		// The number text is updated even when the background is hidden, so it is current when the
		// background shows again.
		GetComponent<BPText>().SetText(value.ToString());
	}

	private void SetVisibility()
	{
		// Both conditions are needed: for example, 3 gifts while offline, or 0 gifts while online,
		// keep the background hidden.
		LabelBackground.gameObject.SetActive(isOnline && currentGiftsCount > 0);
	}

	public void NetworkStatusChanged(bool status)
	{
		isOnline = status;
		if (status == true)
		{
			SetVisibility();
		}
		else
		{
			// Going offline hides the background whatever the count; going online uses the count
			// stored earlier.
			LabelBackground.gameObject.SetActive(false);
		}
	}
}
