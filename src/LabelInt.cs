// The game's number label (missing from the first commit): shows an int kept in some KVNotifier, which a
// subclass names by registering the label's observer with it.
using UnityEngine;

public class LabelInt : MonoBehaviour
{
	public BPText label;
	public string format = "{0}";

	private KVObserver<int> observer;

	protected virtual void Start()
	{
		observer = ValueChanged;
		Register(observer);
	}

	protected virtual void OnDestroy()
	{
		if (observer != null && Singleton<BingoPop>.Instance != null)
		{
			Unregister(observer);
		}
	}

	protected virtual void Register(KVObserver<int> handler)
	{
	}

	protected virtual void Unregister(KVObserver<int> handler)
	{
	}

	private void ValueChanged(object sender, object key, int value, int oldValue)
	{
		label.SetText(string.Format(format, value), false);
	}
}
