// Stand-in for the GameScene scene file's content: the Klondike table (cards controller, 4 foundations, 7 tableau piles, draw and discard piles) wired to the scene's SolitaireGameController.
// The scene table's setup (Setup) adds it to the scene's root and keeps the game controller asleep; its Awake builds the table from
// placeholders, then wakes the game controller before the cards controller, whose Awake needs the controller the game controller gives it.
using System.Collections.Generic;
using UnityEngine;

public class KlondikeTableLayout : MonoBehaviour
{
	const string TablePrefab = "Prefabs/Game/KlondikeTable";
	const string PilePrefab = "Prefabs/Game/CardPile";

	// The scene table's setup for GameScene: puts the game controller to sleep until the table exists.
	public static void Setup(Component root)
	{
		SolitaireGameSceneController scene = (SolitaireGameSceneController)root;
		scene.controller.gameObject.SetActive(false);
		root.gameObject.AddComponent<KlondikeTableLayout>();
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

		Replace(ref game.cardsController, cards);
		game.gameObject.SetActive(true);
		table.SetActive(true);
	}

	static T Pile<T>(GameObject table, string name, int startingCardsCount) where T : UnitySolitaireCardPile
	{
		GameObject pileObject = Object.Instantiate(Resources.Load<GameObject>(PilePrefab));
		pileObject.name = name;
		pileObject.transform.SetParent(table.transform, false);
		T pile = pileObject.GetComponent<T>();
		pile.startingCardsCount = startingCardsCount;
		return pile;
	}

	// Swaps the placeholder made for a reference for the scene's own object.
	static void Replace<T>(ref T reference, T value) where T : Component
	{
		if (reference != null && reference != value)
		{
			DestroyImmediate(reference.gameObject);
		}
		reference = value;
	}
}
