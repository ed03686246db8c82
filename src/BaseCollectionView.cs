/*
 * Base window for one collection. Setup stores the collection and subscribes to quantity changes
 * of its currency, and OnDestroy removes that subscription. Show subscribes to network status and
 * logs an open event with the collection name, Hide unsubscribes, and a lost connection hides the
 * window. Setup must run before Show or OnDestroy, since both read collection.
 */
using UnityEngine;

public class BaseCollectionView : WindowController
{
    protected CollectionData collection;

    public override void OnDestroy()
    {
        // Unsubscribing is skipped when the singleton is already gone at teardown.
        if (Singleton<BingoPop>.Instance != null)
        {
            Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(collection.currency, OnQuantityChange);
        }
        base.OnDestroy();
    }

    public override void Hide(float delay = 0)
    {
        // Removing a new delegate for the same method detaches the one added in Show, because C#
        // delegates compare by target and method.
        Singleton<BingoPop>.Instance.networkStatusCentre.statusObservers -= new NetworkStatusObserver(this.NetworkStatusChanged);
        base.Hide(delay);
    }

    public override void Show(float delay = 0)
    {
        Singleton<BingoPop>.Instance.networkStatusCentre.statusObservers += new NetworkStatusObserver(this.NetworkStatusChanged);
        base.Show(delay);

        AnalyticsLogger.Create("lobby", "collection_open")
                       .EventData("collection_event", collection.name)
                       .Send();
    }

	public virtual new void NetworkStatusChanged(bool status)
	{
		if (!status)
		{
			Hide(0f);
		}
	}

    public virtual void Setup(CollectionData collectionData)
    {
        collection = collectionData;
        Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(collection.currency, OnQuantityChange, false);
    }

    /// <summary>
    /// Empty hook that subclasses override to react when the currency quantity changes.
    /// </summary>
    protected virtual void OnQuantityChange(object sender, object key, int value, int oldValue)
    {
    }
}
