// The prefabs of the high-stakes round's windows: their root scripts (where the names differ) and the
// references and button calls that their prefab files would hold.
using UnityEngine;
using static PrefabContent;
using UnityEngine.UI;

public static class HighStakesPrefabs
{
	public static void Setup()
	{
		HighStakesCardSelectView select = Prefab<HighStakesCardSelectView>(HighStakesCardSelectView.HighStakesCardSelectPrefab);
		HighStakesBiddingController bidding = select.highStakesBiddingController;
		bidding.incrementButton.highStakesBiddingController = bidding;
		bidding.decrementButton.highStakesBiddingController = bidding;
		bidding.decrementButton.increment = false;
		Child<BDCardSelectPlayHighStakes>(select.gameObject, "PlayButton").highStakesCardSelectView = select;

		PowerCardsView cards = Prefab<PowerCardsView>(PowerCardsView.PowerCardsViewPrefab);
		cards.powerupCardReels = new PowerupCardReel[3];
		cards.spinButtons = new Button[3];
		for (int i = 0; i < 3; i++)
		{
			cards.powerupCardReels[i] = Child<PowerupCardReel>(cards.gameObject, "Reel" + (i + 1));
			BDPowerupCardSpin spin = Child<BDPowerupCardSpin>(cards.gameObject, "SpinButton" + (i + 1));
			spin.powerupCardView = cards;
			spin.cardReel = cards.powerupCardReels[i];
			spin.index = i;
			spin.powerupButton = spin.gameObject.AddComponent<BPUIButton>();
			cards.spinButtons[i] = spin.powerupButton;
			BDWatchVideoAdForPowerup ad = Child<BDWatchVideoAdForPowerup>(cards.gameObject, "AdButton" + (i + 1));
			ad.powerupCardView = cards;
			ad.cardReel = cards.powerupCardReels[i];
			ad.index = i;
		}
		ClickCall.Add(cards.resetPowerupsButton.gameObject, cards, "OnResetButtonClicked");
		cards.PlayButton.gameObject.AddComponent<BDPlayButtonPowerupCard>().powerupCardView = cards;
		cards.CardAnimationEventHandler = cards.CardAnimator.gameObject.AddComponent<PowerCardsAnimationEventHandler>();
		cards.CardAnimationEventHandler.powerCardsView = cards;
		AnimationClipEvent exit = cards.CardAnimator.gameObject.AddComponent<AnimationClipEvent>();
		exit.parameter = "EndWithCards";
		exit.eventName = "ExitComplete";

		// The power-up shop's buy button.
		HighStakesBuyPowerupsView buy = Prefab<HighStakesBuyPowerupsView>(HighStakesBuyPowerupsView.HighStakesBuyPowerupsViewPrefab);
		BDBuyPowerupsHighStakes buyButton = Child<BDBuyPowerupsHighStakes>(buy.gameObject, "BuyButton");
		Replace(ref buyButton.highStakesBuyPowerupsView, buy);

		GameSummaryViewDefault summary = Prefab<GameSummaryViewDefault>(GameSummaryViewDefault.GameSummaryViewDefaultPrefab);
		summary.skipButton.gameObject.AddComponent<BDGameSummarySkip>().view = summary;
		summary.continueButton.gameObject.AddComponent<BDGameSummaryContinue>().view = summary;
		LevelUpAnimation levelUp = Prefab<LevelUpAnimation>(LevelUpAnimation.LevelUpAnimationPrefab);
		ClickCall.Add(levelUp.gameObject, levelUp, "ClickOn");

		HighStakesPostcardView postcard = Prefab<HighStakesPostcardView>(HighStakesPostcardView.HighStakesPostcardViewPrefab);
		Child<BDAddPieces>(postcard.gameObject, "AddPiecesButton").postcard = postcard.postcardView;
		// The postcard's full-screen animator, its button, and its overlay (hidden until full screen) whose tap goes back.
		PostcardAnimator animator = postcard.gameObject.AddComponent<PostcardAnimator>();
		Object.DestroyImmediate(animator.postcard.gameObject);
		Object.DestroyImmediate(animator.PostcardParent);
		animator.postcard = postcard.postcardView;
		animator.PostcardParent = postcard.postcardView.transform.parent.gameObject;
		animator.fullscreenOverlay.SetActive(false);
		FullscreenButton(Child<BDFullscreenPostcard>(postcard.gameObject, "FullscreenButton"), animator, true);
		FullscreenButton(animator.fullscreenOverlay.AddComponent<BDFullscreenPostcard>(), animator, false);
	}

	// A full-screen button as the prefab holds it: pointing at the window's animator, opening or closing full screen.
	static void FullscreenButton(BDFullscreenPostcard button, PostcardAnimator animator, bool fullscreen)
	{
		Replace(ref button.postcardAnimator, animator);
		button.fullscreen = fullscreen;
	}

	// The script at the prefab's root (a placeholder adds it when asked).
	static T Prefab<T>(string path) where T : Component
	{
		return ((GameObject)Resources.Load(path)).GetComponent<T>();
	}
}
