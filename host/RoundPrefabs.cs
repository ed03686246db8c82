// The prefabs of the round windows (slot machine, gone-fishing card select, bait screen and milestone alert, treasure chest, jackpot win, the
// extra-calls top bar) whose names are not their root script's, and the references and button calls that their prefab files would hold; the
// older round's bingo card, power-up slot, card selects, round-over and extra-calls buttons and pirates map, and the older GameScene's call
// board and power-up meter.
using UnityEngine;
using static PrefabContent;

public static class RoundPrefabs
{
	public static void Setup()
	{
		GameObject slots = (GameObject)Resources.Load(SlotMachineController.SlotMachinePrefab);
		SlotMachineController machine = slots.GetComponent<SlotMachineController>();
		SlotMachineLever lever = machine.slotsLever;
		Replace(ref lever.slotMachineController, machine);
		lever.gameObject.AddComponent<MouseCall>().target = lever;
		Replace(ref machine.slotReels.slotMachineController, machine);
		BDSlotMachineExit exit = Child<BDSlotMachineExit>(slots, "ExitButton");
		Replace(ref exit.slotMachine, machine);

		// The gone-fishing and pirates card selects: a button for each count of cards a stage allows, calling the window.
		GoneFishingCardSelectView fishing = ((GameObject)Resources.Load(GoneFishingCardSelectView.CardSelectPrefab)).GetComponent<GoneFishingCardSelectView>();
		foreach (BDFishingCardSelect button in CardButtons<BDFishingCardSelect>(fishing.gameObject))
		{
			Replace(ref button.FishCardSelectView, fishing);
		}
		PiratesCardSelectView pirates = ((GameObject)Resources.Load(PiratesCardSelectView.CardSelectPrefab)).GetComponent<PiratesCardSelectView>();
		foreach (PiratesCardSelect button in CardButtons<PiratesCardSelect>(pirates.gameObject))
		{
			Replace(ref button.piratesCardSelectView, pirates);
		}
		BaitView bait = ((GameObject)Resources.Load(BaitView.GoneFishingBaitViewPrefab)).GetComponent<BaitView>();
		foreach (GoneFishingBaitPanel panel in new[] { bait.BaitOne, bait.BaitTwo, bait.BaitThree })
		{
			Replace(ref panel.baitView, bait);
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
		// Beside the rules tab, a button for each count of cards a stage allows, calling the window.
		foreach (BDCardSelect button in CardButtons<BDCardSelect>(states.defaultState.gameObject))
		{
			button.cardSelectView = select;
		}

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
		// Its bingo button, claiming a bingo on the card.
		BDBingo bingo = card.bingoButton.AddComponent<BDBingo>();
		Object.DestroyImmediate(bingo.bingoCard);
		bingo.bingoCard = card.gameObject;

		// The round-over top bar's finish button; the extra-calls top bar (its script at the root), whose button finishes the
		// extra calls; the extra-calls window's two buttons, taking the calls or not.
		Child<BDFinishRoundOver>((GameObject)Resources.Load("Prefabs/GameView/TopBarRoundOverViewFinish"), "FinishButton");
		((GameObject)Resources.Load("Prefabs/GameView/TopBarExtraCallsView")).GetComponent<TBExtraCallsView>().button.AddComponent<BDFinishExtraCalls>();
		ExtraCallsView extraCalls = ((GameObject)Resources.Load(ExtraCallsView.ExtraCallsPrefab)).GetComponent<ExtraCallsView>();
		foreach (bool optIn in new[] { true, false })
		{
			BDExtraCallsOption option = Child<BDExtraCallsOption>(extraCalls.gameObject, optIn ? "OptInButton" : "OptOutButton");
			Replace(ref option.view, extraCalls);
			option.optIn = optIn;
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
		Replace(ref spin.powerupSlotView, slot);
		BDPlayButtonPowerupSlot play = Child<BDPlayButtonPowerupSlot>(slot.gameObject, "PlayButton");
		Replace(ref play.powerupsSlotView, slot);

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

	// The older GameScene's content the bingo round reads: the call board's five columns; the power-up meter on its button,
	// given once the scene is awake (BingoTableMeter), when its placeholder fills the meter's references.
	public static void BingoTable(Component root)
	{
		root.gameObject.AddComponent<BingoTableMeter>();
		GameSceneController scene = (GameSceneController)root;
		scene.callBoard.GridColumn = new UnityEngine.UI.VerticalLayoutGroup[5];
		for (int i = 0; i < 5; i++)
		{
			GameObject column = new GameObject("Column" + i, typeof(RectTransform));
			column.transform.SetParent(scene.callBoard.transform, false);
			scene.callBoard.GridColumn[i] = column.AddComponent<UnityEngine.UI.VerticalLayoutGroup>();
		}
	}

	// A card select's buttons, one for each count of cards a stage allows (as the older card select's), with no standard card
	// select of their own.
	static T[] CardButtons<T>(GameObject window) where T : BDCardSelect
	{
		T[] buttons = new T[4];
		for (int i = 0; i < 4; i++)
		{
			buttons[i] = Child<T>(window, "CardsButton" + (i + 1));
			buttons[i].numberOfCards = i + 1;
			Object.DestroyImmediate(buttons[i].cardSelectView.gameObject);
		}
		return buttons;
	}
}

// The older GameScene's power-up meter on its button, given as the scene wakes.
public class BingoTableMeter : MonoBehaviour
{
	void Awake()
	{
		GetComponent<GameSceneController>().powerUpMeterButton.GetComponent<PowerUpMeterView>();
	}
}
