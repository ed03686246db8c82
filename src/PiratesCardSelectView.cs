// The game's own: the pirates stage's card select: the player picks how many cards to play; the window's close button leaves the flow.
using UnityEngine;

public class PiratesCardSelectView : WindowController
{
	public static string CardSelectPrefab = "Prefabs/LobbyView/Pirates/PiratesCardSelectView";

	public ThemeNotifier themeNotifier;
	public WindowStateController windowStateController;

	public string stageKey { get; set; }

	/// <summary>
	/// True only after SelectNumberOfCards passed its checks, so HideComplete can tell a start from
	/// a plain close.
	/// </summary>
	private bool pendingStartGame;

	public static new PiratesCardSelectView InstantiateWindowView()
	{
		PiratesCardSelectView window = (PiratesCardSelectView)WindowController.InstantiateWindowView(CardSelectPrefab, ViewDescriptionHelper.GetView("CardSelectView"), Singleton<BingoPop>.Instance.lobbyController.GetSiblingIndexBelowHud());
		window.hideObservers += window.HideComplete;
		// The stage is fixed when the window opens; later selections read this key, not the
		// lobby's current stage.
		window.stageKey = Singleton<BingoPop>.Instance.lobbyController.currentStageKey;

		StageData stage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(window.stageKey);
		window.title = stage.name;
		// The game flow starts with the stage mode's rule set as soon as the window is made,
		// before any cards are chosen.
		Singleton<BingoPop>.Instance.gameController.OnGameFlowStart(stage.Mode().ruleSet);

		WindowView view = (WindowView)window.view;
		view.backButton.AddComponent<PiratesCardSelectBackButton>().setStateController(window.windowStateController);
		// The close button loses its BDCloseButton and, like the back button, gets a
		// PiratesCardSelectBackButton; the back one is tied to the state controller, the close one
		// to this window.
		Destroy(view.closeButton.GetComponent<BDCloseButton>());
		view.closeButton.AddComponent<BPButton>();
		view.closeButton.AddComponent<PiratesCardSelectBackButton>().SetCardSelect(window);

		window.themeNotifier.theme = stage.style.theme;
		// ShowCardSelect is sent with the lobby controller as sender, while HideCardSelect is sent
		// with this window.
		Singleton<BingoPop>.Instance.lobbyController.cardSelectNotifier.NotifyEventObservers(Singleton<BingoPop>.Instance.lobbyController, LobbyController.Event.ShowCardSelect);

		return window;
	}

	/// <summary>
	/// Starts the round with this many cards where the player has the cherries and the stage is downloaded.
	/// </summary>
	public void SelectNumberOfCards(int numberOfCards)
	{
		StageData stage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(stageKey);
		// Cost is checked before the download, so a player short of cherries sees that notice even
		// when the stage is also missing.
		if (stage.CostForGame(numberOfCards) > Singleton<BingoPop>.Instance.userController.Inventory.Tokens)
		{
			CardSelectView.ShowNotEnoughCherries();
			return;
		}

		if (!stage.IsPackageReady())
		{
			CardSelectView.ShowStageNotDownloaded();
			return;
		}

		// Set before Hide so that HideComplete, run through hideObservers, advances the game flow.
		pendingStartGame = true;
		Singleton<BingoPop>.Instance.gameController.data.numPlayerCards = numberOfCards;
		Hide();
	}

	public void HideComplete(DialogView dialog)
	{
		if (pendingStartGame)
		{
			// Cleared before GoToNextStep so a later hide cannot advance the flow a second time.
			pendingStartGame = false;
			Singleton<BingoPop>.Instance.gameFlowController.GoToNextStep();
		}

		Singleton<BingoPop>.Instance.lobbyController.cardSelectNotifier.NotifyEventObservers(this, LobbyController.Event.HideCardSelect);
	}
}
