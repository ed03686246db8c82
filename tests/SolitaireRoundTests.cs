// The solitaire round in GameScene, reached from the lobby through the high-stakes flow, played with the host's taps and drags.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test gets into a round through Round.Start and then drives it with the host's taps and
/// drags, reading the pile state and the game data to check what the round did.
/// </summary>
public class SolitaireRoundTests
{
	/// <summary>
	/// Drags a card onto a pile that refuses it and checks that it stays and snaps back, then makes
	/// a move the rules allow and checks that it lands.
	/// </summary>
	[Fact]
	public void LegalMoveIsMadeAndIllegalOneGoesBack()
	{
		Round.Start(true);
		KlondikeCardsController k = Round.Cards;

		SolitairePlayingCard top = k.TableauPiles[0].cards.Last();
		// Looks at every tableau and foundation pile except the card's own; First throws if each
		// of them would take the card.
		SolitaireCardPile refusing = k.TableauPiles.Concat(k.FoundationCardPiles).First(p => p != top.cardPile && !p.IsMoveValidForCard(top));
		Round.Drag(top, refusing);
		Assert.Same(k.TableauPiles[0], top.cardPile);
		UnitySolitairePlayingCard uTop = (UnitySolitairePlayingCard)top.behaviour;
		// The card counts as back in its slot when its local position is within 0.01 of the
		// position the pile gives it.
		Assert.True(Vector3.Distance(uTop.desiredLocalPosition, uTop.transform.localPosition) < 0.01f);

		Tuple<SolitairePlayingCard, SolitaireCardPile> move = null;
		// LegalMove runs in the condition before each draw, so a draw happens only while no move
		// is found; after the 30th draw the short-circuit skips the search.
		for (int i = 0; i < 30 && (move = Round.LegalMove()) == null; i++)
		{
			Round.DrawCard();
		}
		Assert.NotNull(move);
		// The target's count is taken before the drag, so the growth check shows that cards
		// arrived.
		int count = move.Item2.cards.Count;
		Round.Drag(move.Item1, move.Item2);
		Assert.Same(move.Item2, move.Item1.cardPile);
		Assert.True(move.Item2.cards.Count > count);
	}

	/// <summary>
	/// The deal leaves 24 cards in the draw pile, and one draw turns one card. With the limit at
	/// one cycle, the first draw on an empty pile recycles and a second one does not.
	/// </summary>
	[Fact]
	public void DrawPileTurnsCardsAndRecyclesUpToTheDeckCycleLimit()
	{
		Round.Start();
		// Set after Start, so it applies to this round's draws.
		SolitaireConfigValues.maxDeckCycles = 1;
		KlondikeCardsController k = Round.Cards;

		Round.DrawCard();
		Assert.Equal(23, k.DrawPile.cards.Count);
		Assert.True(k.DiscardPile.cards.Last().faceUp);
		while (k.DrawPile.cards.Count > 0)
		{
			Round.DrawCard();
		}
		Assert.Equal(24, k.DiscardPile.cards.Count);

		// A draw on the empty pile returns all 24 cards face down and counts one cycle.
		Round.DrawCard();
		Assert.Equal(24, k.DrawPile.cards.Count);
		Assert.Empty(k.DiscardPile.cards);
		Assert.Equal(1, k.deckCycleCount);
		Assert.All(k.DrawPile.cards, c => Assert.False(c.faceUp));

		while (k.DrawPile.cards.Count > 0)
		{
			Round.DrawCard();
		}
		// The cycle count has reached the limit, so this draw leaves all 24 cards in the discard
		// pile.
		Round.DrawCard();
		Assert.Empty(k.DrawPile.cards);
		Assert.Equal(24, k.DiscardPile.cards.Count);
	}

	/// <summary>
	/// The hint is either a card that some pile would accept, highlighted on screen, or the draw
	/// pile itself; any draw clears it.
	/// </summary>
	[Fact]
	public void HintShowsALegalMoveAfterTheHintTimeAndAMoveClearsIt()
	{
		Round.Start(true);
		UnityKlondikeHintsController hints = Round.Game.cardsController.hintsController;
		Assert.True(Play.Until(() => hints.currentHint != null, 600), "no hint");
		UnitySolitaireHint hint = hints.currentHint;
		if (hint.card != null)
		{
			// cardPilesDict holds groups of piles, which are flattened here so every pile is
			// asked.
			Assert.Contains(Round.Cards.cardPilesDict.Values.SelectMany(p => p), p => p.IsMoveValidForCard(hint.card));
			Assert.True(((UnitySolitairePlayingCard)hint.card.behaviour).highlight.activeSelf);
		}
		else
		{
			Assert.IsType<UnityKlondikeDrawPile>(hint.pile);
		}

		Round.DrawCard();
		Assert.Null(hints.currentHint);
	}

	[Fact]
	public void UndoButtonTakesBackTheLastMoveAndADraw()
	{
		Round.Start(true);
		KlondikeCardsController k = Round.Cards;

		// Undoing a draw puts the same card back on top of the draw pile, face down, restoring 24.
		Round.DrawCard();
		SolitairePlayingCard drawn = k.DiscardPile.cards.Last();
		Play.Tap("UndoButton");
		Assert.Equal(24, k.DrawPile.cards.Count);
		Assert.Empty(k.DiscardPile.cards);
		Assert.Same(drawn, k.DrawPile.cards.Last());
		Assert.False(drawn.faceUp);

		Tuple<SolitairePlayingCard, SolitaireCardPile> move = null;
		for (int i = 0; i < 30 && (move = Round.LegalMove()) == null; i++)
		{
			Round.DrawCard();
		}
		SolitaireCardPile from = move.Item1.cardPile;
		int fromCount = from.cards.Count;
		int at = from.cards.IndexOf(move.Item1);
		// A move off a tableau pile can turn the card beneath it, so its state is recorded for the
		// check after the undo; at 0 nothing lies beneath.
		bool belowFaceUp = at > 0 && from.cards[at - 1].faceUp;
		Round.Drag(move.Item1, move.Item2);
		Assert.Same(move.Item2, move.Item1.cardPile);
		Play.Tap("UndoButton");
		Assert.Same(from, move.Item1.cardPile);
		Assert.Equal(fromCount, from.cards.Count);
		Assert.True(move.Item1.faceUp);
		Assert.True(at == 0 || from.cards[at - 1].faceUp == belowFaceUp);

		// Past the undo limit the label shows 0, the button is off, and a tap undoes nothing.
		for (int i = 2; i < SolitaireConfigValues.UndoCount; i++)
		{
			Round.DrawCard();
			Play.Tap("UndoButton");
		}
		UndoButton undo = Play.Find<UndoButton>();
		Assert.Equal("0", undo.undoCountLabel.text);
		Assert.False(undo.button.interactable);
		Round.DrawCard();
		// The count is taken after a fresh draw, so an undo that worked would lower it.
		int discarded = k.DiscardPile.cards.Count;
		Play.Tap("UndoButton");
		Assert.Equal(discarded, k.DiscardPile.cards.Count);
	}

	/// <summary>
	/// Once every tableau card is face up, the auto-complete button appears; it must finish with
	/// all 52 cards on the foundations, then the end animation and the confirm dialog lead out of
	/// the round.
	/// </summary>
	[Fact]
	public void AutoCompleteFinishesTheGameWhenOnlyFaceUpCardsRemain()
	{
		Round.Start(true);
		Round.PlayUntil(() => Round.Cards.TableauPiles.All(p => p.cards.All(c => c.faceUp)));
		Assert.NotNull(Play.Find<BDSolitaireActivateAutoComplete>());
		Play.Tap("BDSolitaireActivateAutoComplete");
		Assert.True(Play.Until(() => Round.Cards.IsGameComplete(), 600), "not finished");
		Assert.Equal(52, Round.Cards.GetCardCountInFoundationPiles());

		Assert.NotNull(Play.Find<CascadeClassic>());
		// The cascade runs 90 frames before the tap that ends it.
		EngineHost.Frames(90);
		Play.Tap("CascadeClassicEndAnimation");
		Assert.NotNull(Play.Find<BDSolitaireEndGameConfirm>());
		Play.Tap("BDSolitaireEndGameConfirm");
		Assert.True(Play.Until(() => !(Play.View is SolitaireGameSceneController)), "still in the round");
	}

	/// <summary>
	/// The top bar starts at the round's XP and 0 cherries; once a reward card reaches a
	/// foundation, the earned values and the bar must match the counts.
	/// </summary>
	[Fact]
	public void RewardCardOnTheFoundationPaysAndTheTopBarCounts()
	{
		Round.Start(true);
		SolitaireGameData data = Round.Game.gameData;
		SolitaireTopBarController topBar = Round.Game.topBar;
		Assert.Equal(data.earnedXP.value.ToString(), topBar.xpUI.text.text);
		Assert.Equal("0", topBar.tokensUI.text.text);

		Round.PlayUntil(() => Round.Cards.FoundationCardPiles.Any(p => p.cards.Any(c => c.rewardData != null)));
		int onFoundation = Round.Cards.GetCardCountInFoundationPiles();
		List<SolitairePlayingCard> paid = Round.Cards.FoundationCardPiles.SelectMany(p => p.cards).Where(c => c.rewardData != null).ToList();
		Assert.NotEmpty(paid);
		Assert.All(paid, c => Assert.True(c.rewardData.claimed));
		int cherries = paid.Count(c => c.rewardData.rewardType == SolitaireCardRewardType.cherry);
		int pieces = paid.Count(c => c.rewardData.rewardType == SolitaireCardRewardType.puzzle);
		// Tokens come from cherry cards and from every card on the foundations. Say the amounts
		// were 10 and 1: one cherry card among 5 foundation cards gives 10 + 5 = 15.
		Assert.Equal(cherries * data.GetTokenAwardAmount() + onFoundation * data.GetCardOnFoundationAwardAmount(), data.earnedToken.value);
		Assert.Equal(pieces * data.GetPuzzleAwardAmount(), data.earnedPuzzles.value);
		// The bar's texts are read only after 60 frames, not on the frame the values change.
		EngineHost.Frames(60);
		Assert.Equal(data.earnedToken.value.ToString(), topBar.tokensUI.text.text);
		Assert.Equal(data.earnedPuzzles.value.ToString(), topBar.puzzlesUI.text.text);
	}

	/// <summary>
	/// Plays until a card is on a foundation so that some cherries are earned, then ends and
	/// confirms. The client must credit them and the XP, the flow must move past step 4, and the
	/// server must hold the same tokens and a leaderboard score.
	/// </summary>
	[Fact]
	public void EndGameConfirmedPaysTheRoundPostsItAndMovesTheFlowOn()
	{
		Round.Start(true);
		Round.PlayUntil(() => Round.Cards.GetCardCountInFoundationPiles() > 0);
		SolitaireGameData data = Round.Game.gameData;
		UserController user = Singleton<BingoPop>.Instance.userController;
		int tokens = user.Inventory.Tokens;
		int xp = user.Xp;
		Assert.True(data.earnedToken.value > 0);
		string stage = Round.Game.stageData.stageRef;

		Play.Tap("BDSolitaireEndGame");
		EndGameView end = Play.Find<EndGameView>();
		Assert.NotNull(end);
		Assert.Equal(data.earnedToken.value.ToString(), end.cherryText.text);
		Play.Tap("BDSolitaireEndGameConfirm");

		Assert.Equal(tokens + data.earnedToken.value, user.Inventory.Tokens);
		Assert.Equal(xp + data.earnedXP.value, user.Xp);
		Assert.True(Play.Until(() => !(Play.View is SolitaireGameSceneController)), "still in the round");
		Assert.True(Singleton<BingoPop>.Instance.gameFlowController.currentStepIndex >= 5);
		EngineHost.Frames(Commands.SettleFrames);
		// The inventory JSON has an items array whose entries carry ref and quantity.
		System.Text.Json.JsonElement items = System.Text.Json.JsonDocument.Parse(Round.Get("/users/" + user.id + "/inventory")).RootElement.GetProperty("items");
		Assert.Equal(user.Inventory.Tokens, items.EnumerateArray().First(i => i.GetProperty("ref").GetString() == "tokens").GetProperty("quantity").GetInt32());
		string board = Round.Get("/users/" + user.id + "/stage_leaderboards?leaderboard=" + stage);
		// A plain substring match on the raw JSON, so the key and value must appear with no space
		// between them.
		Assert.Contains("\"score\":" + data.earnedToken.value, board);
	}

	// The round's debug panel: a new game with the rewards chosen in its rows, its draw count, right-handed mode.
	[Fact]
	public void DebugPanelDealsWithItsRewardsDrawsItsCountAndMirrorsTheTable()
	{
		Round.Start();
		DebugPanelSolitaire panel = Play.Find<DebugPanelSolitaire>();
		UnityKlondikeCardsController table = (UnityKlondikeCardsController)Round.Game.cardsController;
		// Power-ups are cleared before dealing. The assertions tie type index 1 to cherry and rank
		// index 12 to king; a deck has four kings, hence four reward cards.
		Steps.TapWhere<ClickCall>(c => c.target == panel && c.method == "ClearPowerups");
		Steps.TapWhere<Dropdown>(d => d == panel.rewardsForGame[0].types, "value=1");
		Steps.TapWhere<Dropdown>(d => d == panel.rewardsForGame[0].ranks, "value=12");
		SolitairePlayingCard old = Round.Cards.DrawPile.cards[0];
		Steps.TapWhere<ClickCall>(c => c.target == panel && c.method == "NewGame");
		KlondikeCardsController k = Round.Cards;
		// NewGame builds new card objects, so the old draw pile's first card is no longer in it.
		Assert.DoesNotContain(old, k.DrawPile.cards);
		Assert.Equal(24, k.DrawPile.cards.Count);
		List<SolitairePlayingCard> rewarded = k.cardPilesDict.Values.SelectMany(piles => piles.SelectMany(p => p.cards)).Where(c => c.rewardData != null).ToList();
		Assert.Equal(4, rewarded.Count);
		Assert.All(rewarded, c => Assert.True(c.rank == Rank.king && c.rewardData.rewardType == SolitaireCardRewardType.cherry));

		// Dropdown index 2 sets three cards per draw, and index 0 sets one.
		Steps.TapWhere<Dropdown>(d => d == panel.cardsPerDrawDropdown, "value=2");
		Round.DrawCard();
		Assert.Equal(3, k.DiscardPile.cards.Count);
		Steps.TapWhere<Dropdown>(d => d == panel.cardsPerDrawDropdown, "value=0");
		Assert.Equal(1, SolitaireConfigValues.cardsPerDraw);

		Steps.TapWhere<ClickCall>(c => c.target == panel && c.method == "ToggleRightHandedMode");
		// Right-handed mode mirrors the table by a scale of -1 on x, and this applies to the draw
		// pile as well.
		Assert.Equal(-1f, table.cardPilesParent.transform.localScale.x);
		Assert.Equal(-1f, ((UnitySolitaireCardPile)k.DrawPile.behaviour).transform.localScale.x);
		Steps.TapWhere<ClickCall>(c => c.target == panel && c.method == "ToggleRightHandedMode");
		Assert.False(SolitaireConfigValues.rightHandedMode);
	}

	// The video ad of a power card shows an ad through the ad stand-in and draws that card's reward.
	[Fact]
	public void VideoAdForAPowerCardShowsAnAdAndDrawsItsReward()
	{
		Play.ToLobby();
		Play.Tap("StageView");
		Play.Tap("BDCardSelectPlayHighStakes");
		PowerCardsView view = Play.Find<PowerCardsView>();
		Assert.Null(view.powerupCardReels[2].powerupData);
		Play.Tap("BDWatchVideoAdForPowerup#2");
		// Only the reel of the watched ad gets a power card; reel 0 stays empty.
		Assert.NotNull(view.powerupCardReels[2].powerupData);
		Assert.Null(view.powerupCardReels[0].powerupData);
	}
}

// The round from the lobby: a stage opens the high-stakes flow, the bet and a power card, then GameScene; the player's taps
// and drags go through the host.
static class Round
{
	/// <summary>
	/// Looked up on each access, so it refers to the controller of the current scene.
	/// </summary>
	public static SolitaireGameController Game
	{
		get { return Play.Find<SolitaireGameController>(); }
	}

	public static KlondikeCardsController Cards
	{
		get { return (KlondikeCardsController)Game.cardsController.controller; }
	}

	// From the lobby to the round: a stage, the bet, a power card drawn, play. A known deal is the game's own unshuffled one.
	public static void Start(bool knownDeal = false)
	{
		Play.ToLobby();
		// Set before the taps so the deal made on entering GameScene uses it. The finally restores
		// shuffling even when the wait fails, so later rounds shuffle.
		SolitaireConfigValues.ShuffleCards = !knownDeal;
		try
		{
			Play.Tap("StageView");
			Play.Tap("BDCardSelectPlayHighStakes");
			Play.Tap("BDPowerupCardSpin");
			Play.Tap("BDPlayButtonPowerupCard");
			// Waits until the view is the game scene and both the controller and its data exist;
			// the message names the view reached instead.
			Assert.True(Play.Until(() => Play.View is SolitaireGameSceneController && Game != null && Game.gameData != null), "no GameScene; view " + Play.View);
		}
		finally
		{
			SolitaireConfigValues.ShuffleCards = true;
		}
		// Gives the deal 30 frames before the first tap or drag.
		EngineHost.Frames(30);
	}

	// The index the host's drag and tap give the object among the active ones of its class.
	static int Index(Component c)
	{
		// Compares exact types, so subclasses are not counted; the index is valid only if FindAll
		// lists objects in the order the host uses. The assert fails for an inactive or unfound
		// object.
		int index = EngineHost.FindAll<Component>().Where(x => x.GetType() == c.GetType() && x.gameObject.activeInHierarchy).ToList().IndexOf(c);
		Assert.True(index >= 0, c + " is not active");
		return index;
	}

	// Drags the card onto the pile's last card, or onto the empty pile.
	public static void Drag(SolitairePlayingCard card, SolitaireCardPile pile)
	{
		// The drop target's own type name goes to the host: a card for a filled pile, the pile's
		// behaviour for an empty one.
		Component onto = pile.cards.Count > 0 ? (Component)(UnitySolitairePlayingCard)pile.cards.Last().behaviour : (UnitySolitaireCardPile)pile.behaviour;
		EngineHost.Drag(typeof(UnitySolitairePlayingCard).Name, Index((UnitySolitairePlayingCard)card.behaviour), onto.GetType().Name, Index(onto));
		EngineHost.Frames(30);
	}

	// A GET from the server stand-in.
	public static string Get(string path)
	{
		using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
		{
			// GetStringAsync throws on a failed status, and Result blocks until the body arrives
			// and wraps any error.
			return http.GetStringAsync("http://127.0.0.1:" + Play.Port + path).Result;
		}
	}

	// Plays as a player would until done: cards onto the foundations first, then tableau moves that turn a card or
	// take the discard pile's card, else a draw (the deck cycles without limit).
	public static void PlayUntil(Func<bool> done, int maxSteps = 400)
	{
		// Unlimited cycles keep draws from running out before the goal is met.
		SolitaireConfigValues.maxDeckCycles = SolitaireConfigValues.infiniteDeckFlipCount;
		// The goal is checked before each step, with at most maxSteps actions, and is asserted at
		// the end.
		for (int step = 0; step < maxSteps && !done(); step++)
		{
			KlondikeCardsController k = Cards;
			List<SolitairePlayingCard> tops = k.TableauPiles.Where(p => p.cards.Count > 0).Select(p => p.cards.Last()).ToList();
			if (k.DiscardPile.cards.Count > 0)
			{
				tops.Add(k.DiscardPile.cards.Last());
			}
			// Tableau tops and the discard top are tried in that order; tapping a card is how it
			// is sent to a foundation.
			SolitairePlayingCard card = tops.FirstOrDefault(c => k.FoundationCardPiles.Any(p => p.IsMoveValidForCard(c)));
			if (card != null)
			{
				EngineHost.Tap(typeof(UnitySolitairePlayingCard).Name, Index((UnitySolitairePlayingCard)card.behaviour));
				EngineHost.Frames(2);
				continue;
			}
			// The first face-up card of a pile with cards beneath it starts a run whose move turns
			// a face-down card. Kings at index 0 are left out, so they do not shuttle between
			// empty piles.
			List<SolitairePlayingCard> useful = k.TableauPiles.Select(p => p.cards.FirstOrDefault(c => c.faceUp))
				.Where(c => c != null && c.cardPile.cards.IndexOf(c) > 0).ToList();
			if (k.DiscardPile.cards.Count > 0)
			{
				useful.Add(k.DiscardPile.cards.Last());
			}
			card = useful.FirstOrDefault(c => k.TableauPiles.Any(p => p.IsMoveValidForCard(c)));
			if (card != null)
			{
				Drag(card, k.TableauPiles.First(p => p.IsMoveValidForCard(card)));
				continue;
			}
			DrawCard();
		}
		Assert.True(done(), "the round did not get there");
	}

	public static void DrawCard()
	{
		// One draw, with 5 frames for the card to turn.
		EngineHost.Tap("UnityKlondikeDrawPile");
		EngineHost.Frames(5);
	}

	// A move the rules take: the discard pile's last card or a face-up tableau card onto another pile.
	public static Tuple<SolitairePlayingCard, SolitaireCardPile> LegalMove()
	{
		KlondikeCardsController k = Cards;
		// The discard top goes first, so it is tried before the tableau cards, and foundations are
		// tried before tableau piles for each card.
		List<SolitairePlayingCard> movable = k.TableauPiles.SelectMany(p => p.cards.Where(c => c.faceUp)).ToList();
		if (k.DiscardPile.cards.Count > 0)
		{
			movable.Insert(0, k.DiscardPile.cards.Last());
		}
		foreach (SolitairePlayingCard card in movable)
		{
			SolitaireCardPile to = k.FoundationCardPiles.Concat(k.TableauPiles).FirstOrDefault(p => p.IsMoveValidForCard(card));
			if (to != null)
			{
				return Tuple.Create(card, to);
			}
		}
		// No card has a pile that takes it.
		return null;
	}

}
