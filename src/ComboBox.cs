// The game's combo box (missing from the first commit): a list of items of which one is selected, shown
// in its label; a click opens or closes the item list.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComboBox : MonoBehaviour
{
	public Text mainText;
	public GameObject itemList;

	public string[] Items = new string[0];

	private int selectedIndex = 0;
	public int SelectedIndex
	{
		get { return selectedIndex; }
		set
		{
			selectedIndex = Mathf.Clamp(value, 0, Mathf.Max(Items.Length - 1, 0));
			if (itemList != null)
			{
				itemList.SetActive(false);
			}
			UpdateGraphics();
		}
	}

	public void ClearItems()
	{
		Items = new string[0];
		selectedIndex = 0;
	}

	public void AddItems(params object[] newItems)
	{
		List<string> items = new List<string>(Items);
		foreach (object item in newItems)
		{
			items.Add(item == null ? string.Empty : item.ToString());
		}
		Items = items.ToArray();
	}

	// Shows the selected item in the label.
	public void UpdateGraphics()
	{
		if (mainText != null)
		{
			mainText.text = selectedIndex < Items.Length ? Items[selectedIndex] : string.Empty;
		}
	}

	public void OnClick()
	{
		if (itemList != null)
		{
			itemList.SetActive(!itemList.activeSelf);
		}
	}
}
