/*
 * Lays added UI objects out as a wrapping grid. This object's VerticalLayoutGroup stacks row
 * objects, each with a HorizontalLayoutGroup. AddObject fills the first row holding fewer than
 * MaxItemsPerRow children, or creates a new row and tries again. Placed objects are kept in
 * ownedObjects, which ClearList empties along with the rows and RefreshGridLayout walks to force a
 * relayout.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using System.Collections;

[RequireComponent(typeof(VerticalLayoutGroup))]
public class BPAutoGrid : MonoBehaviour

{
	private List<GameObject> ownedObjects = new List<GameObject>();

	private List<HorizontalLayoutGroup> rows = new List<HorizontalLayoutGroup>();

	public int MaxColumns = 2;
	public int MaxItemsPerRow = 2;
    public TextAnchor AutoAlignment = TextAnchor.MiddleCenter; 

	void Awake() {
		GameObject o = gameObject;
		VerticalLayoutGroup verticalLayoutGroup = o.GetOrAddComponent<VerticalLayoutGroup>();
        verticalLayoutGroup.childAlignment = AutoAlignment;
		
	}

	public List<GameObject> GetObjects()
	{
		return ownedObjects;
	}

	public void ClearList()
	{
		ownedObjects.Clear();

		for (int i = rows.Count - 1; i >= 0; i--)
		{
			// Destroying a row GameObject also destroys the objects parented under it.
			Destroy(rows[i].gameObject);
		}
		rows.Clear();
	}

	public bool AddObject(GameObject obj)
	{
		bool addedToRow = false;

		for (int i = 0; i < rows.Count; i++)
		{
			// Rows are scanned from the front, so an earlier row with room is filled first. With
			// MaxItemsPerRow 2, five calls leave Row_0 and Row_1 holding two objects each and
			// Row_2 holding one.
			bool isRowSpace = (rows[i].transform.childCount < MaxItemsPerRow);
			if (isRowSpace)
			{
				LayoutElement layoutElement = obj.GetComponent<LayoutElement> ();
				if(layoutElement == null)
				{
                    // An object without a LayoutElement gets one sized from its current rect and
                    // allowed to shrink to half that size.
                    AddDefaultLayout(obj, 0.5f);
				}
				obj.transform.SetParent(rows[i].transform, false);
				addedToRow = true;
				this.ownedObjects.Add(obj);
				break;
			}
		}

		if (!addedToRow)
		{
			GameObject newRowObj = new GameObject("Row_" + rows.Count);
			HorizontalLayoutGroup newRow = newRowObj.AddComponent<HorizontalLayoutGroup>();

			newRow.childForceExpandHeight = false;
			newRow.childForceExpandWidth = false;
			newRow.childAlignment = AutoAlignment;
			rows.Add(newRow);

			newRowObj.transform.SetParent(transform, false);

			// Return the obj back through AddObject to resize the grid with new row.
			return AddObject(obj);
		}
		return addedToRow;
	}

	public void RefreshGridLayout()
	{
		StartCoroutine(FlickSwitch());
	}

	IEnumerator FlickSwitch()
	{
		for (int i = 0; i < ownedObjects.Count; i++)
		{
			// Disabling each LayoutElement for one frame and then enabling it again makes the
			// layout groups recompute their sizes.
			LayoutElement element = ownedObjects[i].GetOrAddComponent<LayoutElement>();
			element.enabled = false;
		}

		yield return null;

		for (int i = 0; i < ownedObjects.Count; i++)
		{
			LayoutElement element = ownedObjects[i].GetOrAddComponent<LayoutElement>();
			element.enabled = true;
		}
	}

    public void AddDefaultLayout(GameObject source, float minScale=1.0f) //maybe freaky, but may save alot of time through code
    {
        LayoutElement layoutElement =  source.GetOrAddComponent<LayoutElement>();
        // A 200 by 100 rect with minScale 0.5 gets preferred size 200 by 100 and minimum size 100
        // by 50.
        layoutElement.preferredHeight = source.GetRectTransform().rect.height;
        layoutElement.preferredWidth = source.GetRectTransform().rect.width;
        layoutElement.minWidth = source.GetRectTransform().rect.width*minScale;
        layoutElement.minHeight = source.GetRectTransform().rect.height*minScale;
    }
}
