/*
 * Checks the inventory's total power-up count every frame and updates the number reel only when
 * the count changes.
 */
using UnityEngine;

public class PowerUpNumberReelView : MonoBehaviour
{

	public NumberReel numberReel;
	private double totalPowerups;

	void Update()
	{
		if(totalPowerups != Singleton<BingoPop>.Instance.userController.Inventory.TotalPowerUps)
		{
			totalPowerups = Singleton<BingoPop>.Instance.userController.Inventory.TotalPowerUps;
			numberReel.SetNumber((int)totalPowerups);
		}
	}

}
