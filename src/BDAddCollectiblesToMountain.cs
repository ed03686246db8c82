/*
 * Button delegate that, when clicked, asks the collection window state to move collected items
 * onto the mountain. It watches the theme notifier, and each theme value becomes the inventory
 * category it observes. On each theme change the button title is reset, either from the matching
 * event's collection text or from a fallback label. The observers added in Start and on theme
 * change are removed in OnDestroy.
 */
using UnityEngine;

public class BDAddCollectiblesToMountain : ButtonDelegate
{
    public CollectionWindowState state;
    public ThemeNotifier themeNotifier;
    
    string collection;

    void Start()
    {
        themeNotifier.kv.AddValueObserver<string>(ThemeNotifier.KV.Theme, OnThemeChange, true);
    }

    void OnDestroy()
    {
        themeNotifier.kv.RemoveValueObserver<string>(ThemeNotifier.KV.Theme, OnThemeChange);
        // The singleton may already be gone during teardown, and collection stays null until a
        // theme arrives, so both are checked before unsubscribing.
        if (Singleton<BingoPop>.Instance != null && collection != null)
        {
            Singleton<BingoPop>.Instance.userController.Inventory.RemoveCategoryObserver(collection, OnCollectionChange);
        }
    }

    void OnThemeChange(object sender, object key, string value, string oldValue)
    {
        // The observer on the old category is dropped first, so only one category is observed at a
        // time.
        if (collection != null)
        {
            Singleton<BingoPop>.Instance.userController.Inventory.RemoveCategoryObserver(collection, OnCollectionChange);
        }

        collection = value;

        UpdateButtonTitle();

        // A null theme leaves no category observed, and OnDestroy then skips removal because
        // collection is null.
        if (value != null)
        {
            Singleton<BingoPop>.Instance.userController.Inventory.AddCategoryObserver(collection, OnCollectionChange, true);
        }
    }

    void UpdateButtonTitle()
    {
        EventData collectionEventData = Singleton<BingoPop>.Instance.userController.events.GetEvent(themeNotifier.theme);
        // The generic localized label is used when the theme has no event or the event has no
        // global collection.
        if (collectionEventData != null && collectionEventData.globalCollection != null)
        {
            button.SetText(collectionEventData.globalCollection.GetEventAddButtonText(true));
        }
        else
        {
            button.SetText(LM.Text("BP#Add"));
        }
    }

	void OnCollectionChange(object sender, object key, int value, int oldValue)
	{
	}

    public override void OnClick()
    {
        state.AddCollectiblesToMountain();
    }
}
