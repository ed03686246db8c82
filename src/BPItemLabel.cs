/*
 * Mirrors the quantity of the inventory item named by itemKey into a BPText, observing item
 * quantities rather than a KV value. lastQuantity holds the last rendered value. Culture refreshes
 * use it to redraw, and the next update uses it to decide whether to animate.
 */
using UnityEngine;

[RequireComponent(typeof(BPText))]
public class BPItemLabel : MonoBehaviour
{
	public string itemKey;
	public string formatString = "{0:F0}";
	public string pluralFormat = "{0:F0}";

	public bool localized;
	public bool usePluralFormat;

	private int lastQuantity;

	void Start()
	{
		Singleton<BingoPop>.Instance.localizationManager.AddCultureObserver(RefreshCulture);
		UpdateText(0);
		Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(itemKey, QuantityChanged, true);
	}

	void OnDestroy()
	{
		if (Singleton<BingoPop>.Instance != null && Singleton<BingoPop>.Instance.userController.Inventory != null)
		{
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(itemKey, QuantityChanged);
		}

		if(Singleton<BingoPop>.Instance != null)
		{
			Singleton<BingoPop>.Instance.localizationManager.RemoveCultureObserver(RefreshCulture);
		}
	}

	void RefreshCulture()
	{
		if (localized && gameObject.GetComponent<AnimatedCountingLabel>() == null)
		{
			UpdateText(this.lastQuantity);
		}
	}

	private void UpdateText(int quantity, bool animated = false)
	{
		var animatedCountingLabel = gameObject.GetComponent<AnimatedCountingLabel>();
		if (animatedCountingLabel != null) {
			// Animates only when the previously shown quantity was non-zero. The first update from
			// 0 to 5 jumps, a later change from 5 to 8 counts up, and any change after reaching 0
			// jumps again.
			var updateAnimated = (lastQuantity != 0);
			animatedCountingLabel.SetCount(quantity, updateAnimated);
		}
		else {
			string f = formatString;

			if (usePluralFormat && quantity != 1)
			{
				f = pluralFormat;
			}

			string text;
			if (localized) {
				text = string.Format(LM.Text(f), quantity);
			}
			else {
				text = string.Format(f, quantity);
			}
			var bpText = GetComponent<BPText>();
			if (bpText != null) {
				GetComponent<BPText>().SetText(text);
			}
		}
		// Stored after rendering, because the branch above compares against the previous value.
		lastQuantity = quantity;
	}

	private void QuantityChanged(object sender, object key, int quantity, int oldQuantity)
	{
		UpdateText(quantity);
	}
}
