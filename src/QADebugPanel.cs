/*
 * QA debug panel. Start copies the environment's debug flags into the toggles, and each toggle
 * handler writes its flag back. The other methods grant currency, top up experience, seed
 * postcards, wipe local user data or mark the tutorial complete through the user's inventory and
 * controllers. Every inventory transaction here is tagged with a debug_panel source and a
 * per-action reason string. The level presets add only the missing experience, and they call
 * GetSomePostcards only when such a top-up happened.
 */
using UnityEngine;
using UnityEngine.UI;

public class QADebugPanel : MonoBehaviour {
	public UnityEngine.UI.Toggle FastCalls;
  public UnityEngine.UI.Toggle AutoDaubing;
  public UnityEngine.UI.Toggle Force70Calls;
  public UnityEngine.UI.Toggle FailedPayments;
  public UnityEngine.UI.Toggle SwapButton;

  static string crashButtonManagerPrefabPath = "Prefabs/LobbyView/CrashButtonHelper";

	void Start () {
		// The toggles start from the current environment flags, so the panel reflects values set
		// before it opened.
		FastCalls.isOn = VelrilixEnvironment<BingoEnvironment>.Instance.DebugUseForcedCallInterval;
    AutoDaubing.isOn = VelrilixEnvironment<BingoEnvironment>.Instance.DebugAutoDaubing;
    Force70Calls.isOn = VelrilixEnvironment<BingoEnvironment>.Instance.DebugOverrideNumberOfCalls;
    FailedPayments.isOn = VelrilixEnvironment<BingoEnvironment>.Instance.DebugFailedPayments;
    SwapButton.isOn = VelrilixEnvironment<BingoEnvironment>.Instance.DebugSwapButton;
	}

	public void Give10Tokens(){
		Singleton<BingoPop>.Instance.userController.Inventory.Transaction("tokens", 1000, "debug_panel", "give_10_tokens");
	}

	public void Give1kCoins(){
		Singleton<BingoPop>.Instance.userController.Inventory.Transaction("cash", 1000, "debug_panel", "give_1k_tokens");
	}

	public void WipeUserData(){
		// Every PlayerPrefs key, including DisableDebug, and the stored credential file are
		// removed before the reload, so the reload starts from empty local data.
		PlayerPrefs.DeleteAll();
		Velrilix.Framework.VelrilixFile.Delete(Velrilix.Framework.VelrilixCredential.FilePath());
		Singleton<BingoPop>.Instance.ReloadUserData();
	}

	public void DisableDebug(){
		// Any DisableDebug key makes OptionsWindowView skip the debug panel the next time it
		// opens, unless overrideDebugBuild is set.
		PlayerPrefs.SetString("DisableDebug", "true");
	}

	public void SkipTutorial(){
		Singleton<BingoPop>.Instance.tutorialController.SetHasCompletedTutorial(TutorialController.State.ClickedLobbySwitch);		
	}

	public void OnSwapButtonToggle(bool value) {
		// Each handler writes straight to its environment flag, which Start reads back the next
		// time the panel starts.
		VelrilixEnvironment<BingoEnvironment>.Instance.DebugSwapButton = value;
	}

  public void OnAutoDaubToggle(bool value) {
    VelrilixEnvironment<BingoEnvironment>.Instance.DebugAutoDaubing = value;
  }

  public void OnFastCallToggle(bool value) {
    VelrilixEnvironment<BingoEnvironment>.Instance.DebugUseForcedCallInterval = value;
  }

  public void On70CallToggle(bool value) {
    VelrilixEnvironment<BingoEnvironment>.Instance.DebugOverrideNumberOfCalls = value;
  }

  public void ShowCrashButton(bool value) {
      // The helper prefab is spawned only when no object tagged crashButton exists, so repeated
      // calls do not stack copies.
      if (GameObject.FindGameObjectWithTag("crashButton") == null) {
          GameObject crashButtonGlobal = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(crashButtonManagerPrefabPath));
      }
  }

  public void OnFailedPaymentsToggle(bool value) {
    VelrilixEnvironment<BingoEnvironment>.Instance.DebugFailedPayments = value;
  }

  public void SetToAlmostLevel5() {

    // Tops experience up to 1608 without lowering it. At 1000 xp the transaction adds 608; at 1608
    // or more, nothing happens.
    int xpToSet = 1608;
    int currentXp = Singleton<BingoPop>.Instance.userController.Inventory.GetItem("xp").Quantity;

    if (currentXp < xpToSet) {
      Singleton<BingoPop>.Instance.userController.Inventory.Transaction("xp", xpToSet-currentXp, "debug_panel", "set_to_almost_level_5");
    }
  }

  public void SetToMidLevelUser() {
    int xpToSet = 52000;
    int tokensToSet = 100;
    int cashToSet = 50000;

    // Experience and postcards are granted only below 52000 xp. Tokens (100) and cash (50000) are
    // added, not set, on every call, so repeated clicks keep adding.
    if (Singleton<BingoPop>.Instance.userController.Inventory.GetItem("xp").Quantity < xpToSet) {
      Singleton<BingoPop>.Instance.userController.Inventory.Transaction("xp", xpToSet - Singleton<BingoPop>.Instance.userController.Inventory.GetItem("xp").Quantity, "debug_panel", "set_to_mid_level_user");
      GetSomePostcards();
    }

    Singleton<BingoPop>.Instance.userController.Inventory.Transaction("tokens", tokensToSet, "debug_panel", "set_to_mid_level_user");
    Singleton<BingoPop>.Instance.userController.Inventory.Transaction("cash", cashToSet, "debug_panel", "set_to_mid_level_user");
  }

  public void SetToHighLevelUser() {
    int xpToSet = 1000000;
    int tokensToSet = 500;
    int cashToSet = 500000;

    // Same pattern with a 1000000 xp floor. The 500 tokens and 500000 cash are added on every
    // call.
    if (Singleton<BingoPop>.Instance.userController.Inventory.GetItem("xp").Quantity < xpToSet) {
      Singleton<BingoPop>.Instance.userController.Inventory.Transaction("xp", xpToSet - Singleton<BingoPop>.Instance.userController.Inventory.GetItem("xp").Quantity, "debug_panel", "set_to_high_level_user");
      GetSomePostcards();
    }

    Singleton<BingoPop>.Instance.userController.Inventory.Transaction("tokens", tokensToSet, "debug_panel", "set_to_high_level_user");
    Singleton<BingoPop>.Instance.userController.Inventory.Transaction("cash", cashToSet, "debug_panel", "set_to_high_level_user");
  }

  /// <summary>
  /// Grants complete postcards and merged pieces per stage, with merged counts scaled from each
  /// stage's totalPostcardPieces. For example, a stage with 12 pieces gets 36 merged pieces
  /// alongside 3 completes. Stage14 uses fixed counts, and stage14 and stage17 also get unmerged
  /// pieces.
  /// </summary>
  void GetSomePostcards() {
    // The totalPostcardPieces lookups used below (stages 1, 2, 3, 4, 15 and 17) depend on these
    // keys returning a stage.
    StageData stage1 = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey("stage1");
    StageData stage2 = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey("stage2");
    StageData stage3 = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey("stage3");
    StageData stage4 = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey("stage4");
    StageData stage17 = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey("stage17");
    StageData stage14 = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey("stage14");
    StageData stage15 = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey("stage15");



    Singleton<BingoPop>.Instance.userController.Inventory.Transaction(ItemConstants.Postcard.Complete("stage1"), 3, "debug_panel", "get_some_postcards");
    Singleton<BingoPop>.Instance.userController.Inventory.Transaction(ItemConstants.Postcard.Merged("stage1"), stage1.totalPostcardPieces * 3, "debug_panel", "get_some_postcards");

    Singleton<BingoPop>.Instance.userController.Inventory.Transaction(ItemConstants.Postcard.Complete("stage15"), 3, "debug_panel", "get_some_postcards");
    Singleton<BingoPop>.Instance.userController.Inventory.Transaction(ItemConstants.Postcard.Merged("stage15"), stage15.totalPostcardPieces * 3, "debug_panel", "get_some_postcards");

    Singleton<BingoPop>.Instance.userController.Inventory.Transaction(ItemConstants.Postcard.Complete("stage2"), 3, "debug_panel", "get_some_postcards");
    Singleton<BingoPop>.Instance.userController.Inventory.Transaction(ItemConstants.Postcard.Merged("stage2"), stage2.totalPostcardPieces * 3, "debug_panel", "get_some_postcards");

    Singleton<BingoPop>.Instance.userController.Inventory.Transaction(ItemConstants.Postcard.Complete("stage3"), 3, "debug_panel", "get_some_postcards");
    Singleton<BingoPop>.Instance.userController.Inventory.Transaction(ItemConstants.Postcard.Merged("stage3"), stage3.totalPostcardPieces * 3, "debug_panel", "get_some_postcards");

    Singleton<BingoPop>.Instance.userController.Inventory.Transaction(ItemConstants.Postcard.Complete("stage4"), 3, "debug_panel", "get_some_postcards");
    Singleton<BingoPop>.Instance.userController.Inventory.Transaction(ItemConstants.Postcard.Merged("stage4"), stage4.totalPostcardPieces * 3, "debug_panel", "get_some_postcards");

    Singleton<BingoPop>.Instance.userController.Inventory.Transaction(ItemConstants.Postcard.Complete("stage14"), 2, "debug_panel", "get_some_postcards");
    Singleton<BingoPop>.Instance.userController.Inventory.Transaction(ItemConstants.Postcard.Merged("stage14"), 315, "debug_panel", "get_some_postcards");
    Singleton<BingoPop>.Instance.userController.Inventory.Transaction(ItemConstants.Postcard.Unmerged("stage14"), 147, "debug_panel", "get_some_postcards");

    Singleton<BingoPop>.Instance.userController.Inventory.Transaction(ItemConstants.Postcard.Complete("stage17"), 2, "debug_panel", "get_some_postcards");
    Singleton<BingoPop>.Instance.userController.Inventory.Transaction(ItemConstants.Postcard.Merged("stage17"), stage17.totalPostcardPieces * 2, "debug_panel", "get_some_postcards");
    Singleton<BingoPop>.Instance.userController.Inventory.Transaction(ItemConstants.Postcard.Unmerged("stage17"), 240, "debug_panel", "get_some_postcards");
  }
}
