/*
 * Holds a reference to a UI Button; its Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class BPHandleTouchOnPurchase : MonoBehaviour
{
	public Button button;

	void Update()
	{
	}
}
