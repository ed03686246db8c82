// The game's list view (missing from the first commit): makes one ListViewItem from a prefab for each
// element of GetList, keeps the items in step with the list when a refresh is scheduled, and lays them
// out one after the other.
using System.Collections.Generic;
using UnityEngine;

public class ListView : MonoBehaviour
{
	public RectTransform content;
	public bool horizontal = false;
	public float spacing = 0f;
	public bool asynchronousListBuild = false;
	public bool listRefreshScheduled = false;

	public List<ListViewItem> items = new List<ListViewItem>();

	private List<object> pendingList;
	private int pendingIndex;

	protected virtual void Start()
	{
		RefreshListView();
	}

	protected virtual void Update()
	{
		if (listRefreshScheduled)
		{
			listRefreshScheduled = false;
			RefreshListView();
		}
		else if (pendingList != null)
		{
			// An asynchronous build makes one item a frame.
			AddOrReuseItem(pendingIndex, pendingList[pendingIndex]);
			pendingIndex++;
			if (pendingIndex >= pendingList.Count)
			{
				List<object> list = pendingList;
				pendingList = null;
				UpdateLayout(list);
			}
		}
	}

	protected virtual void OnDestroy()
	{
	}

	public virtual List<object> GetList()
	{
		return new List<object>();
	}

	public virtual string PrefabPath()
	{
		return null;
	}

	public RectTransform GetRectTransform()
	{
		return transform as RectTransform;
	}

	// Rebuilds the items from GetList: an item whose element is still in the list is kept (moved to its new
	// index), an element without an item gets a new one, and items whose element has gone are destroyed.
	public void RefreshListView()
	{
		List<object> list = GetList();
		list = FilteredVisibleItems(list == null ? new List<object>() : list);

		List<ListViewItem> oldItems = items;
		items = new List<ListViewItem>();
		pendingList = null;

		for (int i = 0; i < list.Count; i++)
		{
			ListViewItem kept = oldItems.Find(item => item != null && Equals(item.data, list[i]));
			if (kept != null)
			{
				oldItems.Remove(kept);
				kept.index = i;
				items.Add(kept);
			}
		}
		foreach (ListViewItem item in oldItems)
		{
			if (item != null)
			{
				Destroy(item.gameObject);
			}
		}

		if (asynchronousListBuild && list.Count > items.Count)
		{
			pendingList = list;
			pendingIndex = 0;
			return;
		}

		for (int i = 0; i < list.Count; i++)
		{
			AddOrReuseItem(i, list[i]);
		}
		UpdateLayout(list);
	}

	private void AddOrReuseItem(int index, object element)
	{
		if (items.Exists(item => item != null && item.index == index && Equals(item.data, element)))
		{
			return;
		}

		ListViewItem newItem = InstantiateListViewItem(index, element);
		if (newItem == null)
		{
			return;
		}
		newItem.transform.SetParent(content != null ? content : transform, false);
		items.Add(newItem);
	}

	protected virtual List<object> FilteredVisibleItems(List<object> list)
	{
		return list;
	}

	protected virtual ListViewItem InstantiateListViewItem(int index, object item)
	{
		GameObject itemObject = (GameObject)Instantiate(Resources.Load<GameObject>(PrefabPath()));
		ListViewItem listViewItem = itemObject.GetComponent<ListViewItem>();
		listViewItem.index = index;
		listViewItem.data = item;
		listViewItem.parent = this;
		return listViewItem;
	}

	// Orders the items by index and places each after the one before it; the content grows to hold them all.
	protected virtual void UpdateLayout(List<object> list)
	{
		items.RemoveAll(item => item == null);
		items.Sort((a, b) => a.index.CompareTo(b.index));

		float offset = 0f;
		foreach (ListViewItem item in items)
		{
			Vector2 size = item.GetSize();
			if (horizontal)
			{
				item.transform.localPosition = new Vector3(offset + size.x / 2f, 0f, 0f);
				offset += size.x + spacing;
			}
			else
			{
				item.transform.localPosition = new Vector3(0f, -(offset + size.y / 2f), 0f);
				offset += size.y + spacing;
			}
			item.transform.SetAsLastSibling();
		}

		if (content != null)
		{
			Vector2 contentSize = content.sizeDelta;
			if (horizontal)
			{
				contentSize.x = offset;
			}
			else
			{
				contentSize.y = offset;
			}
			content.sizeDelta = contentSize;
		}
	}
}
