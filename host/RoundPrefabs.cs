// The prefabs of the round windows (slot machine, gone-fishing card select, bait screen and milestone alert, treasure chest, jackpot win) whose names
// are not their root script's, and the references and button calls that their prefab files would hold; the older round's bingo card, power-up
// slot, card select and pirates map, and the older GameScene's call board.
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

		// The bingo card: its 5x5 cells, each knowing its row and column (their daubs and marks are made in the round).
		CardView card = ((GameObject)Resources.Load("Prefabs/GameView/bingoCard5x5")).GetComponent<CardView>();
		for (int i = 0; i < 25; i++)
		{
			CardCellView cell = Child<CardCellView>(card.gameObject, "Cell" + i);
			cell.row = i / 5;
			cell.column = i % 5;
			Object.DestroyImmediate(cell.daub.gameObject);
			Object.DestroyImmediate(cell.customObject);
		}

		// The power-up slot: three reels with their shines, the spin button and the play button.
		PowerupsSlotView slot = ((GameObject)Resources.Load(PowerupsSlotView.PowerupsSlotViewPrefab)).GetComponent<PowerupsSlotView>();
		slot.powerupSlotReels = new PowerupsSlotReel[3];
		for (int i = 0; i < 3; i++)
		{
			PowerupsSlotReel reel = Child<PowerupsSlotReel>(slot.gameObject, "Reel" + (i + 1));
			reel.reelIndex = i;
			reel.shines.Add(Child<Animator>(reel.gameObject, "Shine"));
			slot.powerupSlotReels[i] = reel;
		}
		BDPowerupSlot spin = slot.spinButton.gameObject.AddComponent<BDPowerupSlot>();
		Object.DestroyImmediate(spin.powerupSlotView.gameObject);
		spin.powerupSlotView = slot;
		BDPlayButtonPowerupSlot play = Child<BDPlayButtonPowerupSlot>(slot.gameObject, "PlayButton");
		Object.DestroyImmediate(play.powerupsSlotView.gameObject);
		play.powerupsSlotView = slot;

		// The older card select: a button for each count of cards a stage allows, calling the window with its count.
		GameObject oldSelect = (GameObject)Resources.Load(Old_CardSelectView.CardSelectPrefab);
		for (int cards = 1; cards <= 4; cards++)
		{
			ClickCall call = ClickCall.Add(Child<RectTransform>(oldSelect, "CardsButton" + cards).gameObject, oldSelect.GetComponent<Old_CardSelectView>(), "SelectNumberOfCards");
			call.intArgument = true;
			call.argument = cards;
		}

		// The pirates map: the path's points under the path, and the button that adds the won pieces.
		PiratesMapView map = ((GameObject)Resources.Load("Prefabs/LobbyView/Pirates/PiratesMapView")).GetComponent<PiratesMapView>();
		for (int i = 0; i < 6; i++)
		{
			Child<RectTransform>(map.PiratesMap.pathController.gameObject, "Point" + i);
		}
		ClickCall.Add(Child<RectTransform>(map.gameObject, "AddPiecesButton").gameObject, map, "AddPieces");
	}

	// The older GameScene's content the bingo round reads: the call board's five columns.
	public static void BingoTable(Component root)
	{
		GameSceneController scene = (GameSceneController)root;
		scene.callBoard.GridColumn = new UnityEngine.UI.VerticalLayoutGroup[5];
		for (int i = 0; i < 5; i++)
		{
			GameObject column = new GameObject("Column" + i, typeof(RectTransform));
			column.transform.SetParent(scene.callBoard.transform, false);
			scene.callBoard.GridColumn[i] = column.AddComponent<UnityEngine.UI.VerticalLayoutGroup>();
		}
	}

	// A placeholder child carrying the script, part of the prefab.
	static T Child<T>(GameObject parent, string name) where T : Component
	{
		T child = Resources.Load<T>(parent.name + "/" + name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}
}
