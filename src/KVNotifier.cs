/*
 * The game's key-value notifier: keeps values by key and tells value observers and event observers of changes.
 * A value observer is a KVObserver<T>, or any method (sender, key, value, oldValue) handed over as a method
 * group: it is told the values that its value parameter can take.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

public class KVNotifier
{
	private Dictionary<object, object> values = new Dictionary<object, object>();
	// The object that last set each key's value: an observer told at once gets it as the sender.
	private Dictionary<object, object> senders = new Dictionary<object, object>();
	private Dictionary<object, List<Delegate>> valueObservers = new Dictionary<object, List<Delegate>>();
	private Dictionary<object, List<EventObserver>> eventObservers = new Dictionary<object, List<EventObserver>>();

	// notifyOnAdd: the observer is told the key's current value at once (as both new and old value).
	public void AddValueObserver<T>(object key, KVObserver<T> observer, bool notifyOnAdd = false)
	{
		AddValueObserver(key, (Delegate)observer, notifyOnAdd);
	}

	public void AddValueObserver(object key, Delegate observer, bool notifyOnAdd = false)
	{
		List<Delegate> observers;
		if (!valueObservers.TryGetValue(key, out observers))
		{
			observers = new List<Delegate>();
			valueObservers.Add(key, observers);
		}
		observers.Add(observer);

		if (notifyOnAdd)
		{
			object value;
			if (!values.TryGetValue(key, out value) || !Accepts(observer, value))
			{
				Type type = ValueType(observer);
				value = type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			object sender;
			if (!senders.TryGetValue(key, out sender))
			{
				sender = this;
			}
			Invoke(observer, sender, key, value, value);
		}
	}

	public void RemoveValueObserver<T>(object key, KVObserver<T> observer)
	{
		RemoveValueObserver(key, (Delegate)observer);
	}

	public void RemoveValueObserver(object key, Delegate observer)
	{
		List<Delegate> observers;
		if (valueObservers.TryGetValue(key, out observers))
		{
			int index = observers.FindIndex(d => d.Method == observer.Method && d.Target == observer.Target);
			if (index >= 0)
			{
				observers.RemoveAt(index);
			}
		}
	}

	// Sets field to value and tells the key's observers; with onlyIfChanged they are told only when the value differs.
	public void UpdateKV<T>(object sender, object key, ref T field, T value, bool onlyIfChanged = true)
	{
		T oldValue = field;
		field = value;
		values[key] = value;
		senders[key] = sender;
		if (onlyIfChanged && EqualityComparer<T>.Default.Equals(oldValue, value))
		{
			return;
		}
		Notify(sender, key, value, oldValue);
	}

	// Tells the key's observers its value, the previous one it had here being the old value.
	public void NotifyKVObservers<T>(object sender, object key, T value)
	{
		object previous;
		T oldValue = values.TryGetValue(key, out previous) && previous is T ? (T)previous : default(T);
		values[key] = value;
		senders[key] = sender;
		Notify(sender, key, value, oldValue);
	}

	public void AddEventObserver(object key, EventObserver observer)
	{
		List<EventObserver> observers;
		if (!eventObservers.TryGetValue(key, out observers))
		{
			observers = new List<EventObserver>();
			eventObservers.Add(key, observers);
		}
		observers.Add(observer);
	}

	public void RemoveEventObserver(object key, EventObserver observer)
	{
		List<EventObserver> observers;
		if (eventObservers.TryGetValue(key, out observers))
		{
			observers.Remove(observer);
		}
	}

	public void NotifyEventObservers(object sender, object key)
	{
		List<EventObserver> observers;
		if (!eventObservers.TryGetValue(key, out observers))
		{
			return;
		}
		foreach (EventObserver observer in observers.ToArray())
		{
			// An observer removed by an earlier one in this round is not called.
			if (observers.Contains(observer))
			{
				observer(sender, key);
			}
		}
	}

	private void Notify<T>(object sender, object key, T value, T oldValue)
	{
		List<Delegate> observers;
		if (!valueObservers.TryGetValue(key, out observers))
		{
			return;
		}
		foreach (Delegate observer in observers.ToArray())
		{
			if (!observers.Contains(observer))
			{
				continue;
			}
			KVObserver<T> typedObserver = observer as KVObserver<T>;
			if (typedObserver != null)
			{
				typedObserver(sender, key, value, oldValue);
			}
			else if (Accepts(observer, value) && Accepts(observer, oldValue))
			{
				Invoke(observer, sender, key, value, oldValue);
			}
		}
	}

	private static Type ValueType(Delegate observer)
	{
		ParameterInfo[] parameters = observer.Method.GetParameters();
		return parameters[parameters.Length - 2].ParameterType;
	}

	private static bool Accepts(Delegate observer, object value)
	{
		Type type = ValueType(observer);
		return value == null ? (!type.IsValueType || Nullable.GetUnderlyingType(type) != null) : type.IsInstanceOfType(value);
	}

	private static void Invoke(Delegate observer, object sender, object key, object value, object oldValue)
	{
		try
		{
			observer.DynamicInvoke(sender, key, value, oldValue);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}
}
