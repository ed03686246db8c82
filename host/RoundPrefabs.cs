// The prefabs of the round windows (slot machine, gone-fishing card select, bait screen and milestone alert, treasure chest, jackpot win) whose names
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
		((GameObject)Resources.Load(JackpotWinningView.JackpotWinningPrefab)).GetComponent<JackpotWinningView>();
		((GameObject)Resources.Load("Prefabs/LobbyView/Gone Fishing/FishingMilestoneAlert")).GetComponent<GoneFishingMilestoneRedeemView>();

		// The standard card select's rules tab: the rules section and its tab button in the window's first state (its
		// content in itself), the rules state beside that state.
		CardSelectView select = ((GameObject)Resources.Load(CardSelectView.CardSelectPrefab)).GetComponent<CardSelectView>();
		WindowStateController states = select.windowStateController;
		states.defaultState.stateContentPrefab = null;
		CardSelectRulesSection rules = Child<CardSelectRulesSection>(states.defaultState.gameObject, "RulesSection");
		rules.gameRulesState.stateName = "rules";
		rules.gameRulesState.transform.SetParent(states.transform, false);
		states.windowStates = new WindowState[] { states.defaultState, rules.gameRulesState };
		WindowStateButtonDelegate tab = Child<WindowStateButtonDelegate>(states.defaultState.gameObject, "RulesButton");
		tab.stateController = states;
		tab.onMouseUpState = "rules";
		// The rules screen that the rules state shows: a state with no further content.
		Resources.Load<GameObject>("Prefabs/LobbyView/Rules/GameRulesState").GetComponent<WindowState>().stateContentPrefab = null;
	}

	// A placeholder child carrying the script, part of the prefab.
	static T Child<T>(GameObject parent, string name) where T : Component
	{
		T child = Resources.Load<T>(parent.name + "/" + name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}
}
