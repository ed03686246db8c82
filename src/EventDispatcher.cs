// The game's global event dispatcher: events by key that any object can post or observe.
public static class EventDispatcher
{
	private static KVNotifier notifier = new KVNotifier();

	public static void AddEventObserver(object key, EventObserver observer)
	{
		notifier.AddEventObserver(key, observer);
	}

	public static void RemoveEventObserver(object key, EventObserver observer)
	{
		notifier.RemoveEventObserver(key, observer);
	}

	public static void NotifyEventObservers(object sender, object key)
	{
		notifier.NotifyEventObservers(sender, key);
	}
}
