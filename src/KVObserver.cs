// Observer of one value kept by a KVNotifier: told the new and the old value of its key.
public delegate void KVObserver<T>(object sender, object key, T value, T oldValue);
