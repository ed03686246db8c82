/*
 * Shows HUD slots with an icon, a bottom label and closed and offline banners. HudItemView follows
 * network status from Start until OnDestroy. The offline banner takes priority over the closed
 * banner, and the remembered closed state brings the closed banner back when the network returns.
 * HudItemManager sends depth events through its KVNotifier. Each HudZObserver keeps a count of
 * those events and moves its transform's z between its starting depth and just under the highest
 * dialog layer.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudItemManager : BaseController
{
	/// <summary>
	/// Shared notifier; each HudZObserver registers for all three Event values on it in Awake.
	/// </summary>
	public KVNotifier kv = new KVNotifier();

	public enum Event
	{
		BringHUDToFront,
		SendHUDToBack,
		RefreshHUDDepth,
	}

	public void BringItemsToFront()
	{
		kv.NotifyEventObservers(this, Event.BringHUDToFront);
	}

	public void SendItemsToBack()
	{
		kv.NotifyEventObservers(this, Event.SendHUDToBack);
	}

	public void RefreshHUDDepth()
	{
		kv.NotifyEventObservers(this, Event.RefreshHUDDepth);
	}
}

public class HudItemView : MonoBehaviour
{
	public enum NetworkStatus
	{
		Offline,
		Online
	}

	private const string HudItemViewPrefab = "Prefabs/LobbyView/HudItem";
	public string tooltipText;
	public BPText bottomTextMesh;
	public BPDynamicImage icon;
	public GameObject closedBanner;
	public GameObject offlineBanner;
	/// <summary>
	/// Remembers the closed state so NetworkStatusChanged can show the closed banner again after
	/// going back online.
	/// </summary>
	bool isClosed = false;

	void Start()
	{
		Singleton<BingoPop>.Instance.networkStatusCentre.statusObservers += NetworkStatusChanged;
		// Applies the current status at once, so the banners are correct before any change
		// arrives.
		NetworkStatusChanged(Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable());
	}

	void OnDestroy()
	{
		// Skips unsubscribing during teardown if the singleton is already gone.
		if (Singleton<BingoPop>.Instance != null)
		{
			Singleton<BingoPop>.Instance.networkStatusCentre.statusObservers -= NetworkStatusChanged;
		}
	}

	public void SetClosed(bool status)
	{
		if (closedBanner == null)
		{
			return;
		}

		// Passing false marks the item closed. The closed banner stays hidden while the offline
		// banner is active, so only one banner shows at a time.
		if (status == false)
		{
			if (!offlineBanner.activeSelf)
			{
				closedBanner.SetActive(true);
			}
			else
			{
				closedBanner.SetActive(false);
			}

			isClosed = true;
		}
		else
		{
			closedBanner.SetActive(false);
			isClosed = false;
		}
	}

	public void NetworkStatusChanged(bool status)
	{
		if (offlineBanner == null)
		{
			return;
		}

		// Going offline hides the closed banner but leaves isClosed untouched, so it can be
		// restored later.
		if (status == false)
		{
			offlineBanner.SetActive(true);
			closedBanner.SetActive(false);
		}
		else
		{
			offlineBanner.SetActive(false);

			//network back error
			if (isClosed)
			{
				closedBanner.SetActive(true);
			}
		}
	}

	public static HudItemView InstantiateHudItemView()
	{
		// Loads the prefab from Resources; parenting and placing the returned view are left to the
		// caller.
		var go = GameObject.Instantiate(Resources.Load(HudItemViewPrefab)) as GameObject;
		var view = go.GetComponent<HudItemView>();

		return view;
	}

	public void HideBottomText()
	{
		if (this.bottomTextMesh != null)
			this.bottomTextMesh.gameObject.SetActive(false);
	}

	public void SetBottomText(string text)
	{
		if (this.bottomTextMesh != null)
		{
			this.bottomTextMesh.SetText(text, true);
			// Null or empty text hides the label rather than showing a blank one.
			if (text != null && text.Length > 0)
			{
				this.bottomTextMesh.gameObject.SetActive(true);
			}
			else
			{
				HideBottomText();
			}
		}
	}


	public void SetAsInventoryObserver(string itemKey)
	{
		// The label is added only once; a second call with another key leaves the existing label's
		// itemKey unchanged.
		if (bottomTextMesh.gameObject.GetComponent<BPItemLabel>() == null)
		{
			BPItemLabel BPItem = bottomTextMesh.gameObject.AddComponent<BPItemLabel>();
			BPItem.itemKey = itemKey;
		}
	}
	public void RemoveAsInventoryObserver()
	{
		var inventoryObserver = bottomTextMesh.gameObject.GetComponent<BPItemLabel>();
		if (inventoryObserver != null)
		{
			Destroy(inventoryObserver);
		}
	}
}

public class HudZObserver : MonoBehaviour
{
	/// <summary>
	/// Bring requests minus send requests, so nested callers balance out: two brings and one send
	/// leave 1, and the item stays in front.
	/// </summary>
	int bringHUDForward = 0;
	float baseZIndex;
	void Awake()
	{
		Singleton<BingoPop>.Instance.hudItemManager.kv.AddEventObserver(HudItemManager.Event.BringHUDToFront, OnShowHUD);
		Singleton<BingoPop>.Instance.hudItemManager.kv.AddEventObserver(HudItemManager.Event.SendHUDToBack, OnHideHUD);
		Singleton<BingoPop>.Instance.hudItemManager.kv.AddEventObserver(HudItemManager.Event.RefreshHUDDepth, OnRefreshHUDDepth);

		// Starting depth, used again whenever the counter is zero or below.
		baseZIndex = transform.localPosition.z;
	}

	void OnDestroy()
	{
		if (Singleton<BingoPop>.Instance != null)
		{
			Singleton<BingoPop>.Instance.hudItemManager.kv.RemoveEventObserver(HudItemManager.Event.BringHUDToFront, OnShowHUD);
			Singleton<BingoPop>.Instance.hudItemManager.kv.RemoveEventObserver(HudItemManager.Event.SendHUDToBack, OnHideHUD);
			Singleton<BingoPop>.Instance.hudItemManager.kv.RemoveEventObserver(HudItemManager.Event.RefreshHUDDepth, OnRefreshHUDDepth);
		}
	}

	void OnShowHUD(object sender, object key)
	{
		bringHUDForward++;
		UpdateZIndex();
	}

	void OnHideHUD(object sender, object key)
	{
		bringHUDForward--;
		UpdateZIndex();
	}

	void OnRefreshHUDDepth(object sender, object key)
	{
		UpdateZIndex();
	}

	void UpdateZIndex()
	{
		float z = 0.0f;

		if (bringHUDForward > 0)
		{
			// Places the item just under the highest dialog layer; for example, highestLayer 5
			// gives z 4.9.
			z = Singleton<BingoPop>.Instance.dialogManager.highestLayer - 0.1f;
		}
		else
		{
			z = baseZIndex;
		}

		// Only z changes; x and y keep their current values.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y,
			z);
	}
}
