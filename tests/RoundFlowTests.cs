// From the start: a stage's high-stakes bet, the power cards, the deal, the summary,
// the postcard, the first-time tutorial and the help screens.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundFlowTests
{
	static BingoPop Game
	{
		get { return Singleton<BingoPop>.Instance; }
	}

	// From the lobby: a stage opens the high-stakes scene with its bet window.
	static HighStakesCardSelectView ToBet()
	{
		// A static of the last run in this process (a real start has a fresh one).
		StageView.lastStageClickTime = 0;
		Play.Tap("StageView");
		Assert.True(Play.Until(() => Play.View is HighStakesSceneController && Play.Find<HighStakesCardSelectView>() != null), "no bet window; view " + Play.View);
		return Play.Find<HighStakesCardSelectView>();
	}

	[Fact]
	public void BetPowerCardsAndDealChargeTheRoundOnce()
	{
		Play.ToLobby();
		ToBet();
		GameDataHighStakes data = (GameDataHighStakes)Game.gameController.data;
		int tokens = Game.userController.Inventory.Tokens;
		int min = data.currentBetPerCard;
		Play.Tap("BDBetPerCard");
		Play.Tap("BDBetPerCard");
		Assert.Equal(min + 2, data.currentBetPerCard);
		Play.Tap("BDBetPerCard#1");
		Assert.Equal(min + 1, data.currentBetPerCard);
		Assert.Equal(min + 1, Game.gameController.solitaireGameData.currentBetPerCard);
		int cost = data.TotalCherryCost(LobbyController.CurrentStage());

		Play.Tap("BDCardSelectPlayHighStakes");
		Assert.True(Play.Until(() => Play.Find<PowerCardsView>() != null), "no power cards");
		Assert.Equal(tokens - cost, Game.userController.Inventory.Tokens);
		// No redraw before a card is drawn.
		Play.Tap("ClickCall");
		Assert.Null(Play.Find<BDResetPowerups>());
		Play.Tap("BDPowerupCardSpin");
		Play.Tap("BDPowerupCardSpin#2");
		PowerCardsView cards = Play.Find<PowerCardsView>();
		Assert.NotNull(cards.powerupCardReels[0].powerupData);
		Assert.Null(cards.powerupCardReels[1].powerupData);
		Assert.NotNull(cards.powerupCardReels[2].powerupData);
		Assert.False(cards.spinButtons[0].interactable);
		int price = (int)Mathf.Floor(data.currentBetPerCard * SolitaireConfigValues.resetPowerupsMultiplier);
		Play.Tap("ClickCall");
		Play.Tap("BDResetPowerups");
		Assert.Equal(tokens - cost - price, Game.userController.Inventory.Tokens);
		Assert.True(cards.spinButtons[0].interactable);
		Play.Tap("BDPowerupCardSpin");
		Assert.False(cards.spinButtons[0].interactable);
		Play.Tap("BDPlayButtonPowerupCard");

		Assert.True(Play.Until(() => Play.View is SolitaireGameSceneController), "no game scene; view " + Play.View);
		Play.Until(() => false, 60);
		Assert.Equal(tokens - cost - price, Game.userController.Inventory.Tokens);
		SolitaireGameController game = ((SolitaireGameSceneController)Play.View).controller;
		List<SolitairePlayingCard> dealt = game.cardsController.controller.cardPilesDict.Values.SelectMany(piles => piles).SelectMany(pile => pile.cards).ToList();
		Assert.Equal(52, dealt.Count);
		// The drawn reward sits on the four cards of its rank (a wild makes them wild).
		SolitaireCardRewardData drawn = cards.powerupCardReels[0].powerupData;
		Assert.All(dealt.Where(card => card.rank == drawn.rank), card => Assert.True(drawn.rewardType == SolitaireCardRewardType.wild ? card.WildSuit : card.rewardData.rewardType == drawn.rewardType));
	}

	[Fact]
	public void TooFewCherriesForTheBetOpenTheCherryStore()
	{
		Play.ToLobby("no-cherries");
		ToBet();
		Play.Tap("BDCardSelectPlayHighStakes");
		Assert.Null(Play.Find<PowerCardsView>());
		Play.Tap("BDShowStore");
		Assert.True(Play.Until(() => Play.Find<CurrencyStoreView>() != null), "no store");
		Assert.Equal(0, Game.userController.Inventory.Tokens);
	}

	// From the bet window: the bet as it stands, no power card, then the round.
	static SolitaireGameController ToRound()
	{
		Play.Tap("BDCardSelectPlayHighStakes");
		Play.Tap("BDPlayButtonPowerupCard");
		Assert.True(Play.Until(() => Play.View is SolitaireGameSceneController), "no game scene; view " + Play.View);
		EngineHost.Frames(30);
		return ((SolitaireGameSceneController)Play.View).controller;
	}

	// Ends the round at once through its end button and the end window's confirm.
	static void EndRound()
	{
		Play.Tap("BDSolitaireEndGame");
		// The confirm without the host's settling frames: the summary's count is then still to come.
		EngineHost.Tap("BDSolitaireEndGameConfirm");
		Assert.True(Play.Until(() => Play.View is HighStakesSceneController && Play.Find<GameSummaryViewDefault>() != null), "no summary; view " + Play.View);
	}

	[Fact]
	public void SummaryCountsTheWinningsSkipsAndGoesOnToThePostcard()
	{
		Play.ToLobby();
		ToBet();
		ToRound();
		EndRound();
		GameSummaryViewDefault summary = Play.Find<GameSummaryViewDefault>();
		Assert.True(Play.Until(() => summary.isAnimating), "no count");
		Assert.True(summary.skipButton.gameObject.activeSelf);
		Assert.Equal(Game.gameController.solitaireGameData.earnedToken.value.ToString(), summary.totalEarnedBar.totalTokens.GetTextComponent().text);
		Play.Tap("BDGameSummarySkip");
		Assert.False(summary.isAnimating);
		Assert.True(summary.continueButton.gameObject.activeSelf);
		Assert.False(summary.skipButton.gameObject.activeSelf);
		Play.Tap("BDGameSummaryContinue");
		Assert.Null(Play.Find<GameSummaryViewDefault>());
		// No puzzle piece was won: the postcard step passes, and the flow comes round to the bet again.
		Assert.True(Play.Until(() => Play.Find<HighStakesCardSelectView>() != null), "no bet window");
		Assert.Equal(2, Game.gameFlowController.currentStepIndex);
	}

	[Fact]
	public void LevelUpThatUnlocksAStageLeavesTheSummaryForTheLobby()
	{
		Play.ToLobby("near-level-up");
		ToBet();
		ToRound();
		EndRound();
		GameSummaryViewDefault summary = Play.Find<GameSummaryViewDefault>();
		Assert.True(Play.Until(() => summary.isAnimating), "no count");
		Assert.True(Play.Until(() => summary.didLevelUp), "no level-up");
		// The level-up animation's touch, then its reward window's confirm.
		Play.Tap("ClickCall");
		Play.Tap("BDConfirmLevelUp");
		Assert.True(Play.Until(() => summary.continueButton.gameObject.activeSelf), "no continue");
		Play.Tap("BDGameSummaryContinue");
		Assert.True(Play.Until(() => Play.View is LobbySceneController), "no lobby; view " + Play.View);
		Assert.False(Game.gameFlowController.CurrentGameFlowExists());
		Assert.Equal("stage2", Game.lobbyController.currentStageKey);
	}

	[Fact]
	public void PostcardShowsItsMeterAndAFullOneIsRedeemed()
	{
		Play.ToLobby("postcard-one-piece-left");
		ToBet();
		ToRound();
		EndRound();
		Play.Tap("BDGameSummarySkip");
		Play.Tap("BDGameSummaryContinue");
		HighStakesPostcardView postcard = Play.Find<HighStakesPostcardView>();
		Assert.NotNull(postcard);
		InventoryController inventory = Game.userController.Inventory;
		int tokens = inventory.Tokens;
		Play.Tap("BDAddPieces");
		Assert.Equal(6, inventory.QuantityOfItem("puzzle_stage1_merged"));
		Assert.Equal(0, inventory.QuantityOfItem("puzzle_stage1_unmerged"));
		Assert.NotNull(Play.Find<PostcardRedeemWindowView>());
		Play.Tap("BDPostcardRedeemWindowView");
		Assert.Equal(1, inventory.QuantityOfItem("puzzle_stage1_complete"));
		Assert.True(inventory.Tokens > tokens, "no reward");
		Play.Tap("BDCloseButton");
		Assert.True(Play.Until(() => Play.Find<HighStakesCardSelectView>() != null), "no bet window after the postcard");
	}

	[Fact]
	public void AWholeRoundFromAStageToAWonGameBackToTheLobby()
	{
		Play.ToLobby();
		ToBet();
		InventoryController inventory = Game.userController.Inventory;
		int tokens = inventory.Tokens;
		int cost = Game.gameController.data.TotalCherryCost(LobbyController.CurrentStage());
		Play.Tap("BDCardSelectPlayHighStakes");
		Play.Tap("BDPowerupCardSpin");
		int cycles = SolitaireConfigValues.maxDeckCycles;
		// The game's debug settings: the cards dealt in order, the deck turned as often as needed.
		SolitaireConfigValues.ShuffleCards = false;
		SolitaireConfigValues.maxDeckCycles = SolitaireConfigValues.infiniteDeckFlipCount;
		try
		{
			Play.Tap("BDPlayButtonPowerupCard");
			Assert.True(Play.Until(() => Play.View is SolitaireGameSceneController), "no game scene; view " + Play.View);
			EngineHost.Frames(30);
			Win((KlondikeCardsController)((SolitaireGameSceneController)Play.View).controller.cardsController.controller);
		}
		finally
		{
			SolitaireConfigValues.ShuffleCards = true;
			SolitaireConfigValues.maxDeckCycles = cycles;
		}
		SolitaireGameData round = Game.gameController.solitaireGameData;
		// The win's end animation, ended by a touch after its shortest time.
		Assert.True(Play.Until(() => Play.Find<CascadeClassic>() != null), "no end animation");
		EngineHost.Frames(90);
		Play.Tap("CascadeClassicEndAnimation");
		Assert.NotNull(Play.Find<BDSolitaireEndGameConfirm>());
		Play.Tap("BDSolitaireEndGameConfirm");
		// At the bet of 1, each cherry card collected adds one cherry.
		int expectedTokens = tokens - cost + round.earnedToken.value + round.collectedCollectibles.Count(c => c == "tokens");
		Assert.Equal(expectedTokens, inventory.Tokens);

		GameSummaryViewDefault summary = null;
		Assert.True(Play.Until(() => (summary = Play.Find<GameSummaryViewDefault>()) != null && summary.continueButton.gameObject.activeSelf), "no summary");
		// The coin and cherry reward cards reached the foundations, and the summary counted the round.
		Assert.Contains("cash", round.collectedCollectibles);
		Assert.Contains("tokens", round.collectedCollectibles);
		Assert.Equal(round.earnedToken.value.ToString(), summary.totalEarnedBar.totalTokens.GetTextComponent().text);
		Play.Tap("BDGameSummaryContinue");
		Assert.True(round.earnedPuzzles.value > 0, "no puzzle piece");
		Assert.True(Play.Until(() => Play.Find<HighStakesPostcardView>() != null), "no postcard");
		Play.Tap("BDCloseButton");
		Assert.True(Play.Until(() => Play.Find<HighStakesCardSelectView>() != null), "no bet window");
		Play.Tap("BDCloseButton");
		Assert.True(Play.Until(() => Play.View is LobbySceneController), "no lobby; view " + Play.View);
		Assert.False(Game.gameFlowController.CurrentGameFlowExists());
		Assert.Equal(expectedTokens, inventory.Tokens);
	}

	[Fact]
	public void HelpButtonsShowTheirHelpWindows()
	{
		Play.ToLobby();
		ToBet();
		Play.Tap("BDHelpBet");
		Assert.Equal("SOLITAIRE-WILD_cardselect_help", LastHelp());
		Play.Tap("BDCardSelectPlayHighStakes");
		Play.Tap("BDPowerCardsHelp");
		Assert.Equal("SOLITAIRE-WILD_powerup_help", LastHelp());
		Play.Tap("BDPlayButtonPowerupCard");
		Assert.True(Play.Until(() => Play.View is SolitaireGameSceneController), "no game scene");
		Play.Tap("BDHelp");
		Assert.Equal("SOLITAIRE-WILD_gamescene_help", LastHelp());
	}

	// The picture of the help window opened last.
	static string LastHelp()
	{
		return EngineHost.FindAll<PowerCardsHelpView>().Last(v => v.gameObject.activeInHierarchy).image.sprite.name;
	}

	// Plays the round to its end: a card onto a foundation where one goes, else a tableau move that turns a card
	// or takes the discard pile's, else a draw.
	static void Win(KlondikeCardsController k)
	{
		for (int step = 0; step < 600 && !k.IsGameComplete(); step++)
		{
			List<SolitairePlayingCard> tops = k.TableauPiles.Where(p => p.cards.Count > 0).Select(p => p.cards.Last()).Concat(k.DiscardPile.cards.Skip(k.DiscardPile.cards.Count - 1)).ToList();
			SolitairePlayingCard card = tops.FirstOrDefault(c => k.FoundationCardPiles.Any(p => p.IsMoveValidForCard(c)));
			if (card != null)
			{
				Drag(card, k.FoundationCardPiles.First(p => p.IsMoveValidForCard(card)));
				continue;
			}
			List<SolitairePlayingCard> useful = k.TableauPiles.Select(p => p.cards.FirstOrDefault(c => c.faceUp)).Where(c => c != null && c.cardPile.cards.IndexOf(c) > 0)
				.Concat(k.DiscardPile.cards.Skip(k.DiscardPile.cards.Count - 1)).ToList();
			card = useful.FirstOrDefault(c => k.TableauPiles.Any(p => p.IsMoveValidForCard(c)));
			if (card != null)
			{
				Drag(card, k.TableauPiles.First(p => p.IsMoveValidForCard(card)));
				continue;
			}
			EngineHost.Tap("UnityKlondikeDrawPile");
			EngineHost.Frames(5);
		}
		Assert.True(k.IsGameComplete(), "the round was not won");
	}

	// Drags the card onto the pile's last card, or onto the empty pile, through the host's drag.
	static void Drag(SolitairePlayingCard card, SolitaireCardPile pile)
	{
		Component onto = pile.cards.Count > 0 ? (Component)(UnitySolitairePlayingCard)pile.cards.Last().behaviour : (UnitySolitaireCardPile)pile.behaviour;
		Component from = (UnitySolitairePlayingCard)card.behaviour;
		EngineHost.Drag(from.GetType().Name, Index(from), onto.GetType().Name, Index(onto));
		EngineHost.Frames(5);
	}

	// The object's number among the active ones of its class, as the host counts them.
	static int Index(Component c)
	{
		return EngineHost.FindAll<Component>().Where(x => x.GetType() == c.GetType() && x.gameObject.activeInHierarchy).ToList().IndexOf(c);
	}

	[Fact]
	public void NewPlayerIsGuidedThroughATutorialRoundToTheLobby()
	{
		Facebook.Unity.FB.LogOut();
		Play.Start();
		EngineHost.Frames(Commands.SettleFrames);
		Play.Tap("BDSplashScreen");
		Assert.True(Play.Until(() => Play.Find<HighStakesIntroView>() != null), "no intro; view " + Play.View);
		Assert.Equal("HighStakesTutorial", Game.gameFlowController.getCurrentFlow());
		Play.Tap("BDCloseButton");
		Assert.True(Play.Until(() => Play.View is SolitaireGameSceneController), "no round; view " + Play.View);
		SolitaireGameController game = ((SolitaireGameSceneController)Play.View).controller;
		UnityKlondikeCardsController cards = (UnityKlondikeCardsController)game.cardsController;
		KlondikeCardsController k = (KlondikeCardsController)cards.controller;
		Assert.Equal(1896438916, game.gameData.cardGenerationSeed);

		// The blocker leaves free only the card each hint shows; the player moves it where it goes.
		KlondikeTutorialTouchBlocker blocker = Play.Find<KlondikeTutorialTouchBlocker>();
		Assert.NotNull(blocker);
		Assert.True(Play.Until(() => cards.hintsController.currentHint != null && cards.hintsController.currentHint.card != null), "no hint");
		EngineHost.Frames(2);
		Assert.False(blocker.fullscreenTouchBlock.activeSelf);
		Assert.True(blocker.touchBlockLeft.gameObject.activeSelf);
		SolitairePlayingCard card = cards.hintsController.currentHint.card;
		Drag(card, k.FoundationCardPiles.Concat(k.TableauPiles).First(p => p != card.cardPile && p.IsMoveValidForCard(card)));
		Assert.True(blocker.fullscreenTouchBlock.activeSelf);

		Play.Tap("BDSolitaireEndGame");
		Play.Tap("BDSolitaireEndGameConfirm");
		GameSummaryViewDefault summary = null;
		Assert.True(Play.Until(() => (summary = Play.Find<GameSummaryViewDefault>()) != null && summary.continueButton.gameObject.activeSelf), "no summary; view " + Play.View);
		Assert.True(summary.didJustFinishTutorial);
		Assert.Contains("\"playedRiggedGame\":true", System.IO.File.ReadAllText(System.IO.Path.Combine(Play.DataPath, "private", "tutorial.json")).Replace(" ", ""));
		string log = Play.Log(() =>
		{
			Play.Tap("BDGameSummaryContinue");
			Assert.True(Play.Until(() => Play.View is LobbySceneController), "no lobby; view " + Play.View);
		});
		Assert.DoesNotMatch("(?m)^Exception: ", log);
		Assert.Single(EngineHost.FindAll<StagesController>());
		Assert.False(Game.gameFlowController.CurrentGameFlowExists());

		// The first stage opened from the lobby completes the tutorial and reports it: a new start without the
		// steps saved here takes the server's word and goes to the lobby, not into the tutorial round.
		ToBet();
		System.IO.File.Delete(System.IO.Path.Combine(Play.DataPath, "private", "tutorial.json"));
		Play.Start(null, Play.DataPath);
		EngineHost.Frames(Commands.SettleFrames);
		Play.Tap("BDSplashScreen");
		Assert.True(Play.Until(() => Play.View is LobbySceneController || Play.View is SolitaireGameSceneController), "nowhere; view " + Play.View);
		Assert.True(Play.View is LobbySceneController, "back in the tutorial");
	}
}
