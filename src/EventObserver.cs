// Observer of an event posted through a KVNotifier or the EventDispatcher.
public delegate void EventObserver(object sender, object key);
