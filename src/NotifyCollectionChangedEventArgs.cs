// The game's collection-change arguments: the .NET ones, under the global name that the game's ObservableCollection hands out.
using System.Collections.Specialized;

public class NotifyCollectionChangedEventArgs : System.Collections.Specialized.NotifyCollectionChangedEventArgs
{
	public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action)
		: base(action)
	{
	}

	public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, object changedItem, int index)
		: base(action, changedItem, index)
	{
	}

	public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, object newItem, object oldItem, int index)
		: base(action, newItem, oldItem, index)
	{
	}
}
