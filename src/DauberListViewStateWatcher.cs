/*
 * Keeps its GameObject active only while the watched dauber item is in one of the states listed in
 * showForState. Start subscribes to the item's state changes and OnDestroy unsubscribes.
 * Subclasses can override OnStateChanged to change how visibility follows the state.
 */
using UnityEngine;

//helper class that removes items from the cell that aren't needed based on state
public class DauberListViewStateWatcher : MonoBehaviour {

    public DauberListViewItem item;
    public DauberListViewItem.State[] showForState;

    #region MonoBehavior Callbacks

    private void Start()
    {
        item.kv.AddValueObserver<DauberListViewItem.State>(DauberListViewItem.KV.State, OnStateChanged, true);
    }

    private void OnDestroy()
    {
        item.kv.RemoveValueObserver<DauberListViewItem.State>(DauberListViewItem.KV.State, OnStateChanged);
    }
    #endregion

    protected virtual void OnStateChanged(object sender, object key, DauberListViewItem.State state, DauberListViewItem.State oldState)
    {
        bool thisStateActiveNew = false;

        foreach (DauberListViewItem.State s in showForState)
        {
            if (s == state)
            {
                thisStateActiveNew = true;
                break;
            }
        }

        // An empty showForState keeps the object hidden in every state.
        gameObject.SetActive(thisStateActiveNew);
    }

}
