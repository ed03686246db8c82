// Events and jackpots: the lobby's event HUD with its timers, the booster event's stage icon,
// and the stages' jackpot timers.
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class EventAndJackpotTests
{
	static GenericHudView Hud(string identifier)
	{
		EventHudController hud = Singleton<BingoPop>.Instance.lobbyController.lobbySceneController.eventHudController;
		return (GenericHudView)hud.hudViews.Find(h => h.identifier == identifier);
	}

	static string Text(BPText text)
	{
		return text.GetTextComponent().text;
	}

	// The server's offer (half an hour left) and its timed events show on the lobby's HUD, the offer's timer
	// counting down the seconds, an event's showing its days and hours; an event without a lobby timer shows none.
	// The booster event marks its boosted stage with its icon, and no other.
	[Fact]
	public void LobbyHudCountsDownTheOffersAndEventsAndTheBoosterMarksItsStage()
	{
		Play.Start("event-hud");
		EngineHost.Frames(Commands.SettleFrames);
		Play.Tap("BDSplashScreen");
		Assert.True(Play.Until(() => Play.View is LobbySceneController && Hud("cherry_bonanza1") != null, 600), "no offer button");
		GenericHudView offer = Hud("cherry_bonanza1");
		EngineHost.Frames(40);
		string before = Text(offer.text);
		Assert.Matches("^29m [0-9]+s$", before);
		Thread.Sleep(1100);
		EngineHost.Frames(40);
		Assert.NotEqual(before, Text(offer.text));

		GenericHudView weekend = Hud("weekend_offer");
		Assert.True(weekend.text.gameObject.activeSelf);
		EventData weekendEvent = Singleton<BingoPop>.Instance.userController.events.GetEvent("weekend_offer");
		Assert.Equal(BingoPop.Instance.time.TimeSpanToDaysHoursString(weekendEvent.endDate - BingoPop.Instance.time.UtcNow()), Text(weekend.text));
		Assert.False(Hud("beach_booster").text.gameObject.activeSelf);

		foreach (StageView stage in EngineHost.FindAll<StageView>().Where(v => v.gameObject.activeInHierarchy))
		{
			Assert.Equal(stage.stageKey == "stage1", stage.stageBoosterIcon.gameObject.activeSelf);
		}
		Assert.Equal("beachBooster", EngineHost.FindAll<StageView>().First(v => v.stageKey == "stage1").stageBoosterIcon.image.sprite.name);
	}

	// A stage with a jackpot shows it on its lobby button while the server's data is fresh, the pot growing
	// with time from the last win (a bot's may just have reset it to its base) up to the stage's top payout; a stage without one shows none.
	[Fact]
	public void LobbyJackpotTimerShowsThePotGrowing()
	{
		Play.ToLobby();
		StageView stage = EngineHost.FindAll<StageView>().First(v => v.gameObject.activeInHierarchy && v.stageKey == "stage1");
		JackpotTimerView timer = stage.jackpotTimerController.timerView;
		Assert.True(Play.Until(() => timer.gameObject.activeSelf, 400), "no jackpot timer");
		EngineHost.Frames(30);
		int before = int.Parse(Text(timer.JackpotAmount).Replace(",", ""));
		Assert.InRange(before, timer.jackpotEvent.basePayout, timer.jackpotEvent.maxPayout - 1);
		Thread.Sleep(1100);
		EngineHost.Frames(30);
		Assert.InRange(int.Parse(Text(timer.JackpotAmount).Replace(",", "")), before + 1, before + 10);
		Assert.False(EngineHost.FindAll<StageView>().First(v => v.gameObject.activeInHierarchy && v.stageKey == "stage2").jackpotTimerController.timerView.gameObject.activeSelf);
	}

	// A high-stakes bingo round at the top bet on four cards (the stage's data: quadruple bingos from that bet, every
	// line a bingo, all balls but one called, slow bots), its jackpot fresh from the server: a quadruple bingo on the first
	// card wins the pot, shown by the jackpot window; the pot starts again from its base, the round pays the amount won
	// in cherries, and the server takes the player as the last winner.
	[Fact]
	public void QuadrupleBingoOnTheFirstCardWinsTheJackpot()
	{
		Play.ToLobby("jackpot");
		EngineHost.RegisterScene("GameScene", typeof(GameSceneController), RoundPrefabs.BingoTable);
		Play.Tap("StageView");
		Assert.True(Play.Until(() => Play.Find<HighStakesCardSelectView>() != null), "no bet window");
		// The number of cards the bet window's prefab would hold for a bingo round.
		Play.Find<HighStakesCardSelectView>().highStakesBiddingController.numberOfCards = 4;
		for (int i = 0; i < 8; i++)
		{
			Play.Tap("BDBetPerCard");
		}
		Play.Tap("BDCardSelectPlayHighStakes");
		Play.Tap("BDPlayButtonPowerupCard");
		Steps.InBingoRound();
		GameDataHighStakes data = (GameDataHighStakes)Singleton<BingoPop>.Instance.gameController.data;
		Assert.True(data.jackpotAvailable);
		JackpotEventData jackpot = Singleton<BingoPop>.Instance.userController.jackpotEvents.GetJackpotEventDataByStageKey("stage1");
		CardData first = data.GetCardData(0);
		while (first.numBingos < 4 && data.state == GameData.State.InProgress)
		{
			EngineHost.Frames(15);
			foreach (CardCellData cell in first.AllCells().Where(c => c.state == CardCellData.State.Blank && data.NumberCalled(c.number)).ToList())
			{
				Steps.Daub(0, cell);
			}
		}
		Assert.True(Play.Until(() => Play.Find<JackpotWinningView>() != null, 300), "no jackpot window");
		int won = PlayerPrefs.GetInt("last_jackpot_win_amount_1");
		Assert.InRange(won, jackpot.basePayout + 1, jackpot.maxPayout);
		Assert.InRange(jackpot.GetCurrentJackpotValueAndUpdateJackpotBotWinner(), jackpot.basePayout, jackpot.basePayout + 100);

		Assert.True(Play.Until(() => data.state == GameData.State.RoundOver, 3000), "no round end");
		Steps.TapWhere<BDFinishRoundOver>();
		Assert.Contains(first.gameRewards.SelectMany(r => r.bundle), e => e.context == RewardConstants.Context.Jackpot && e.item == "tokens" && e.quantity == won);
		Assert.True(Play.Until(() => Round.Get("/users/" + Singleton<BingoPop>.Instance.userController.id + "/jackpots/human").Contains("\"last_win_name\":\"Guest " + Singleton<BingoPop>.Instance.userController.id + "\""), 100), "win not reported");
	}
}
