/*
 * List view whose items come from a fixed collectible prefab path. Each created item is given the
 * mountain image as its animation target and the theme notifier for its background. A theme
 * observer is added in Start and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectiblesListView : ListView
{
    public BPDynamicImage collectibleMountainImage;
    private string theme = "mothersmonth";
    public ThemeNotifier themeNotifier;
    public Transform moreThan6Position;

    protected override void Start()
    {
        base.Start();
        this.themeNotifier.kv.AddValueObserver<string>(ThemeNotifier.KV.Theme, ThemeChanged, true);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        this.themeNotifier.kv.RemoveValueObserver<string>(ThemeNotifier.KV.Theme, ThemeChanged);
    }

    private void ThemeChanged(object sender, object key, string value, string oldValue)
    {
    }

    public override string PrefabPath()
    {
        return "Prefabs/CollectionView/CollectibleListViewItem";
    }

    public override List<object> GetList()
    {
        return null;
    }

    protected override ListViewItem InstantiateListViewItem(int index, object item)
    {
        // The as-cast gives null if the prefab's item is not a CollectiblesListViewItem, and the
        // Setup call would then throw.
        var newItem = base.InstantiateListViewItem(index, item);
        (newItem as CollectiblesListViewItem).Setup(this.collectibleMountainImage.gameObject, this.themeNotifier);
        return newItem;
    }
}
