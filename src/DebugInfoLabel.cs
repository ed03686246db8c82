/*
 * Writes the user id, tokens, coins, XP, level, build version, environment with its server URL,
 * and network availability into this object's TextMesh, and rebuilds the text once per second.
 */
using UnityEngine;
using System.Collections;

public class DebugInfoLabel : MonoBehaviour
{
	IEnumerator Start()
	{
		// Update quite infrequently to save performance.
		while (true)
		{
			UpdateDebugInfo();
			// The loop never exits on its own and runs until the coroutine stops with the object.
			yield return new WaitForSeconds(1);
		}
	}

	// ======================================================================

	void UpdateDebugInfo()
	{
		// don't try if user controller hasn't been
		// created yet.
		if (Singleton<BingoPop>.Instance.userController == null)
		{
			return;	
		}
		
		TextMesh debugText = GetComponent<TextMesh>();
		string debugString = "User Id: " + Singleton<BingoPop>.Instance.userController.id;
		// The inventory-based lines are added only once an inventory exists, and XP and level are
		// grouped with them.
		if (Singleton<BingoPop>.Instance.userController.Inventory != null)
		{
			debugString += "\nCherries: " + Singleton<BingoPop>.Instance.userController.Inventory.Tokens;
			debugString += "\nCoins: " + Singleton<BingoPop>.Instance.userController.Inventory.Coins;
			debugString += "\nXp: " + Singleton<BingoPop>.Instance.userController.Xp;
			debugString += "\nLevel: " + Singleton<BingoPop>.Instance.userController.Level;
		}
		debugString += "\nVersion: " + VelrilixSettings.BuildVersion;
		debugString += "\nEnivornment: " + VelrilixEnvironment<BingoEnvironment>.CurrentName() + " (" + VelrilixEnvironment<BingoEnvironment>.Instance.serverBaseUrl + ")";
		// The Internet line is left out until the network status object exists.
		if(Singleton<BingoPop>.Instance.networkStatusCentre != null)
		{
			debugString += "\nInternet: " + Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable();		
		}
		debugText.text = debugString;
	}
}
