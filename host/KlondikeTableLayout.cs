// Stand-in for the GameScene scene file's content: the Klondike table (cards controller, 4 foundations, 7 tableau piles, draw and discard piles under its card piles' parent, undo button with its click call) wired to the scene's SolitaireGameController,
// the round's debug panel (its buttons, toggles and drop-downs calling its methods, three reward rows); and the content of its win animation's prefab.
// The scene table's setup (Setup) adds it to the scene's root and keeps the game controller asleep; its Awake builds the table from
// placeholders, then wakes the game controller before the cards controller, whose Awake needs the controller the game controller gives it.
using System.Collections.Generic;
using UnityEngine;
using static PrefabContent;
using UnityEngine.UI;

public class KlondikeTableLayout : MonoBehaviour
{
	const string TablePrefab = "Prefabs/Game/KlondikeTable";
	const string PilePrefab = "Prefabs/Game/CardPile";
	const string UndoButtonPrefab = "Prefabs/Game/UndoButton";
	const string DebugPanelPrefab = "Prefabs/Game/DebugPanelSolitaire";
	static readonly string[] debugButtons = { "NewGame", "RandomizePowerups", "ClearPowerups", "ToggleRightHandedMode" };

	// The scene table's setup for GameScene: puts the game controller to sleep until the table exists.
	public static void Setup(Component root)
	{
		SolitaireGameSceneController scene = (SolitaireGameSceneController)root;
		scene.controller.gameObject.SetActive(false);
		// The top bar's counters show their values in their texts.
		SolitaireTopBarController topBar = scene.controller.topBar;
		foreach (DisplayValueInt counter in new[] { topBar.tokensUI, topBar.puzzlesUI, topBar.xpUI })
		{
			counter.text = counter.GetComponent<Text>();
		}
		root.gameObject.AddComponent<KlondikeTableLayout>();
		CascadePrefab();
	}

	// The win animation's prefab: its script, the four foundation spots its cards bounce from, and the full-screen button that ends it.
	static void CascadePrefab()
	{
		GameObject prefab = Resources.Load<GameObject>(CascadeClassic.CascadeClassicPrefab);
		CascadeClassic cascade = prefab.GetComponent<CascadeClassic>();
		for (int i = cascade.foundationPiles.Count; i < 4; i++)
		{
			GameObject spot = Resources.Load<GameObject>(CascadeClassic.CascadeClassicPrefab + "/Foundation" + i);
			spot.transform.SetParent(prefab.transform, false);
			cascade.foundationPiles.Add(spot);
		}
		prefab.GetComponent<CascadeClassicEndAnimation>().animationController = cascade;
	}

	void Awake()
	{
		SolitaireGameController game = GetComponent<SolitaireGameSceneController>().controller;

		GameObject table = Object.Instantiate(Resources.Load<GameObject>(TablePrefab));
		table.name = "KlondikeTable";
		table.SetActive(false);
		table.transform.SetParent(transform, false);
		UnityKlondikeCardsController cards = table.GetComponent<UnityKlondikeCardsController>();
		Replace(ref cards.exitButton.endGame.gameController, game);

		cards.foundationCardPileBehaviours = new List<UnitySolitaireCardPile>();
		for (int i = 0; i < 4; i++)
		{
			UnityKlondikeFoundationPile foundation = Pile<UnityKlondikeFoundationPile>(table, "Foundation" + i, 0);
			Replace(ref foundation.gameController, game);
			Replace(ref foundation.comboController, cards.foundationComboController);
			cards.foundationCardPileBehaviours.Add(foundation);
		}
		cards.tableauPileBehaviours = new List<UnitySolitaireCardPile>();
		for (int i = 0; i < 7; i++)
		{
			cards.tableauPileBehaviours.Add(Pile<UnityKlondikeTableauPile>(table, "Tableau" + i, i + 1));
		}
		UnityKlondikeDiscardPile discard = Pile<UnityKlondikeDiscardPile>(table, "DiscardPile", 0);
		UnityKlondikeDrawPile draw = Pile<UnityKlondikeDrawPile>(table, "DrawPile", 24);
		Replace(ref draw.uDiscardPile, discard);
		Replace(ref draw.cardsController, cards);
		cards.discardPileBehaviour = discard;
		cards.drawPileBehaviour = draw;

		UndoButton undo = Object.Instantiate(Resources.Load<GameObject>(UndoButtonPrefab)).GetComponent<UndoButton>();
		undo.transform.SetParent(table.transform, false);
		Replace(ref undo.cardsController, cards);
		// The undo button's Button sits on its own object, its click calling OnClick.
		Replace(ref undo.button, undo.gameObject.AddComponent<Button>());
		ClickCall.Add(undo.gameObject, undo, "OnClick");

		Replace(ref game.cardsController, cards);
		DebugPanel(table, game, cards);
		game.gameObject.SetActive(true);
		table.SetActive(true);
	}

	// The round's debug panel, placed (as nothing in the game does) under the table while it sleeps.
	static void DebugPanel(GameObject table, SolitaireGameController game, UnityKlondikeCardsController cards)
	{
		DebugPanelSolitaire panel = Object.Instantiate(Resources.Load<DebugPanelSolitaire>(DebugPanelPrefab), table.transform);
		Replace(ref panel.gameController, game);
		Replace(ref panel.cardsController, cards);
		foreach (string method in debugButtons)
		{
			ClickCall.Add(Object.Instantiate(Resources.Load<GameObject>(DebugPanelPrefab + "/" + method), panel.transform), panel, method);
		}
		ValueChangedCall.Add(panel.validateCardDropToggle.gameObject, panel, "OnDebugNoValidate");
		ValueChangedCall.Add(panel.showCardAnimations.gameObject, panel, "OnShowCardAnimations");
		panel.cardsPerDrawDropdown.AddOptions(new List<string> { "1", "2", "3" });
		ValueChangedCall.Add(panel.cardsPerDrawDropdown.gameObject, panel, "SetDrawCount");
		panel.hintTimeDropdown.AddOptions(new List<string> { "5", "10", "20" });
		ValueChangedCall.Add(panel.hintTimeDropdown.gameObject, panel, "SetHintTime");
		for (int i = 0; i < 3; i++)
		{
			panel.rewardsForGame.Add(Object.Instantiate(Resources.Load<DebugPanelPowerupListView>(DebugPanelPrefab + "/Reward"), panel.transform));
		}
	}

	static T Pile<T>(GameObject table, string name, int startingCardsCount) where T : UnitySolitaireCardPile
	{
		GameObject pileObject = Object.Instantiate(Resources.Load<GameObject>(PilePrefab));
		pileObject.name = name;
		pileObject.transform.SetParent(table.GetComponent<UnityKlondikeCardsController>().cardPilesParent.transform, false);
		T pile = pileObject.GetComponent<T>();
		pile.startingCardsCount = startingCardsCount;
		return pile;
	}
}
