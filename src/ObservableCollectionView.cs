// The game's list view over an ObservableCollection: its items are the collection's elements, refreshed whenever the collection changes.
using System.Collections.Generic;

public abstract class ObservableCollectionView<T> : ListView
{
	private ObservableCollection<T> observed;

	public abstract ObservableCollection<T> GetObservableCollection();

	public override List<object> GetList()
	{
		// Each list request asks for the collection again, so a different instance moves the
		// subscription to it; a null one yields an empty list.
		Observe(GetObservableCollection());
		return observed == null ? new List<object>() : ListHelper.CastToObjectList(observed);
	}

	protected override void OnDestroy()
	{
		// Unsubscribes so the collection's event stops calling this view once it is destroyed.
		Observe(null);
		base.OnDestroy();
	}

	private void Observe(ObservableCollection<T> collection)
	{
		if (collection == observed)
		{
			return;
		}
		if (observed != null)
		{
			observed.CollectionChanged -= OnCollectionChanged;
		}
		observed = collection;
		if (observed != null)
		{
			observed.CollectionChanged += OnCollectionChanged;
		}
	}

	private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
		// Only sets the base's refresh flag; the details in e are not used.
		listRefreshScheduled = true;
	}
}
