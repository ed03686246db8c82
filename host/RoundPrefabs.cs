// The prefabs of the round windows (slot machine, gone-fishing card select and bait screen, treasure chest) whose names
// are not their root script's, and the references and button calls that their prefab files would hold.
using UnityEngine;

public static class RoundPrefabs
{
	public static void Setup()
	{
		GameObject slots = (GameObject)Resources.Load(SlotMachineController.SlotMachinePrefab);
		SlotMachineController machine = slots.GetComponent<SlotMachineController>();
		SlotMachineLever lever = machine.slotsLever;
		Object.DestroyImmediate(lever.slotMachineController.gameObject);
		lever.slotMachineController = machine;
		lever.gameObject.AddComponent<MouseCall>().target = lever;
		Object.DestroyImmediate(machine.slotReels.slotMachineController.gameObject);
		machine.slotReels.slotMachineController = machine;
		BDSlotMachineExit exit = Child<BDSlotMachineExit>(slots, "ExitButton");
		Object.DestroyImmediate(exit.slotMachine.gameObject);
		exit.slotMachine = machine;

		((GameObject)Resources.Load(GoneFishingCardSelectView.CardSelectPrefab)).GetComponent<GoneFishingCardSelectView>();
		BaitView bait = ((GameObject)Resources.Load(BaitView.GoneFishingBaitViewPrefab)).GetComponent<BaitView>();
		foreach (GoneFishingBaitPanel panel in new[] { bait.BaitOne, bait.BaitTwo, bait.BaitThree })
		{
			Object.DestroyImmediate(panel.baitView.gameObject);
			panel.baitView = bait;
			panel.gameObject.AddComponent<GoneFishingBaitButton>().BaitPanel = panel;
		}

		((GameObject)Resources.Load("Prefabs/LobbyView/Pirates/TreasureChestWindow")).GetComponent<TreasureChestRedeemWindow>();
	}

	// A placeholder child carrying the script, part of the prefab.
	static T Child<T>(GameObject parent, string name) where T : Component
	{
		T child = Resources.Load<T>(parent.name + "/" + name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}
}
