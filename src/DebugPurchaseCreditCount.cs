/*
 * Shows the user's quantity of the purchase_credit item in a UI Text, refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugPurchaseCreditCount : MonoBehaviour 
{
	public Text text;
	
	void Update()
	{
		if (text != null)
		{
			text.text = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem("purchase_credit").ToString();
		}
	}
}
