// The game's observable list: tells CollectionChanged observers of each add, removal, replacement and clear.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

public class ObservableCollection<T> : Collection<T>
{
	public event EventHandler<NotifyCollectionChangedEventArgs> CollectionChanged;

	/// <summary>
	/// A separate list holding the current elements; later changes to this collection do not reach
	/// it.
	/// </summary>
	public List<T> ToList()
	{
		return new List<T>(this);
	}

	protected override void InsertItem(int index, T item)
	{
		// The base inserts first, so observers run with the item already standing at index.
		base.InsertItem(index, item);
		OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
	}

	protected override void RemoveItem(int index)
	{
		// Read before removal, since afterwards index names the following element; the event
		// reports the item that left.
		T item = this[index];
		base.RemoveItem(index);
		OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
	}

	protected override void SetItem(int index, T item)
	{
		T oldItem = this[index];
		base.SetItem(index, item);
		OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, oldItem, index));
	}

	protected override void ClearItems()
	{
		base.ClearItems();
		// Reset carries no items, so observers learn nothing of what was cleared and must read the
		// whole, now empty, list again.
		OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
	}

	private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
	{
		if (CollectionChanged != null)
		{
			CollectionChanged(this, e);
		}
	}
}
