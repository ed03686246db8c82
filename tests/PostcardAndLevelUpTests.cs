// From the start: the postcard redeemed from the lobby's stage and its share window, shown full screen; a level-up.
using System.Linq;
using UnityEngine;
using Xunit;

public class PostcardAndLevelUpTests
{
	static BingoPop Game
	{
		get { return Singleton<BingoPop>.Instance; }
	}

	[Fact]
	public void APostcardFilledFromTheStagesBetWindowIsRedeemedAndShared()
	{
		Play.ToLobby("postcard-one-piece-left-2");
		Play.Tap("StageView");
		Assert.True(Play.Until(() => Play.Find<HighStakesCardSelectView>() != null), "no bet window; view " + Play.View);
		Play.Tap("BDViewPostcardHighStakes");
		Assert.NotNull(Play.Find<HighStakesPostcardView>());
		InventoryController inventory = Game.userController.Inventory;
		int tokens = inventory.Tokens;
		Play.Tap("BDAddPieces");
		Assert.Equal(6, inventory.QuantityOfItem("puzzle_stage1_merged"));
		Assert.True(Play.Until(() => Play.Find<PostcardRedeemWindowView>() != null), "no redeem window");
		Play.Tap("BDPostcardRedeemWindowView");
		Assert.Equal(1, inventory.QuantityOfItem("puzzle_stage1_complete"));
		Assert.True(inventory.Tokens > tokens, "no reward");
		// One share window, the postcard's, with its share button.
		ShareWindowView share = Assert.Single(EngineHost.FindAll<ShareWindowView>());
		Assert.True(share.pixel.activeSelf, "the share window's postcard frame not shown");
		Assert.Same(share, Play.Find<BDShare>().shareWindowView);
	}

	// The postcard window's full-screen button moves the redeemed postcard onto the screen over an overlay;
	// a tap on the overlay puts it back in the window.
	[Fact]
	public void ARedeemedPostcardIsShownFullScreenAndBack()
	{
		Play.ToLobby("postcard-complete");
		Play.Tap("StageView");
		Assert.True(Play.Until(() => Play.Find<HighStakesCardSelectView>() != null), "no bet window; view " + Play.View);
		Play.Tap("BDViewPostcardHighStakes");
		HighStakesPostcardView window = Play.Find<HighStakesPostcardView>();
		GameObject overlay = window.GetComponent<PostcardAnimator>().fullscreenOverlay;
		Transform place = window.postcardView.transform.parent;
		Play.Tap("BDFullscreenPostcard");
		Assert.Same(WindowController.GetCanvas(), window.postcardView.transform.parent);
		Assert.True(overlay.activeInHierarchy, "no full-screen overlay");
		var buttons = EngineHost.FindAll<BDFullscreenPostcard>().Where(b => b.gameObject.activeInHierarchy).ToList();
		Play.Tap("BDFullscreenPostcard#" + buttons.FindIndex(b => b.gameObject == overlay));
		Assert.Same(place, window.postcardView.transform.parent);
		Assert.False(overlay.activeSelf, "the overlay stays");
	}

	[Fact]
	public void APlayerStartingWithXpHasItsLevelAndALevelUpGrantsOnlyTheNewLevelsBonus()
	{
		Play.ToLobby("near-level-up-2");
		InventoryController inventory = Game.userController.Inventory;
		// 249 XP: the lobby's XP bar shows level 2 (100 XP) from the start, not level 1.
		Assert.Equal("2", Play.Find<XPProgressBar>().xpLabel.GetTextComponent().text);
		Play.Tap("StageView");
		Assert.True(Play.Until(() => Play.Find<HighStakesCardSelectView>() != null), "no bet window; view " + Play.View);
		Play.Tap("BDCardSelectPlayHighStakes");
		Play.Tap("BDPlayButtonPowerupCard");
		Assert.True(Play.Until(() => Play.View is SolitaireGameSceneController), "no game scene; view " + Play.View);
		EngineHost.Frames(30);
		Play.Tap("BDSolitaireEndGame");
		EngineHost.Tap("BDSolitaireEndGameConfirm");
		Assert.True(Play.Until(() => Play.Find<GameSummaryViewDefault>() != null && Play.Find<GameSummaryViewDefault>().didLevelUp), "no level-up");
		Assert.Equal(3, inventory.Level);
		// Level 3's bonus alone (the small group: 5 cherries, 500 coins).
		LevelUpAnimation levelUp = Play.Find<LevelUpAnimation>();
		Assert.Equal(5, levelUp.totalTokens);
		Assert.Equal(500, levelUp.totalCoins);
		Play.Tap("ClickCall");
		Play.Tap("BDConfirmLevelUp");
		Assert.True(Play.Until(() => Play.Find<LevelUpAnimation>() == null), "the level-up stays");
	}
}
