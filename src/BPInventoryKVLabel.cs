/*
 * Keeps a BPText in sync with an integer inventory value stored under itemKey, and re-renders it
 * when the value or the culture changes. Rendering either hands the number to an
 * AnimatedCountingLabel on the same object or formats it with the singular or plural format
 * string, optionally localized. Every call in this class renders without animation.
 */
using UnityEngine;

[RequireComponent(typeof(BPText))]
public class BPInventoryKVLabel : MonoBehaviour {
	
	public InventoryController.KV itemKey;
	public string formatString = "{0:F0}";
	public string pluralFormat = "{0:F0}";
	
	public bool localized;
	public bool usePluralFormat;
	
	private int lastQuantity;
	
	void Start()
	{
		Singleton<BingoPop>.Instance.localizationManager.AddCultureObserver(RefreshCulture);
		UpdateText(0);
		Singleton<BingoPop>.Instance.userController.Inventory.kv.AddValueObserver<int>(itemKey, QuantityChanged, true);
	}
	
	void OnDestroy()
	{
		if(Singleton<BingoPop>.Instance != null)
		{
			Singleton<BingoPop>.Instance.userController.Inventory.kv.RemoveValueObserver<int>(itemKey, QuantityChanged);
			Singleton<BingoPop>.Instance.localizationManager.RemoveCultureObserver(RefreshCulture);
		}
	}
	
	void RefreshCulture()
	{
		// An AnimatedCountingLabel writes its own abbreviated text, so a culture change only
		// matters on the format-string path.
		if (localized && gameObject.GetComponent<AnimatedCountingLabel>() == null)
		{
			RefreshText();
		}
	}

	public void RefreshText()
	{
		UpdateText(lastQuantity);
	}

	private void UpdateText(int quantity, bool animated = false)
	{
		lastQuantity = quantity;
		
		var animatedCountingLabel = gameObject.GetComponent<AnimatedCountingLabel>();
		if (animatedCountingLabel != null) {
			animatedCountingLabel.SetCount(quantity, animated);
		}
		else {
			string f = formatString;
			
			// Any quantity other than 1, including 0, uses the plural format.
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
			GetComponent<BPText>().SetText(text);
		}
	}
	
	private void QuantityChanged(object sender, object key, int quantity, int oldQuantity)
	{
		// Changes that arrive while the component is disabled are dropped. The label keeps the old
		// number until the next change or a RefreshText call.
		if (enabled) 
		{
			UpdateText(quantity);
		}
	}
}
