/*
 * Builds the pirates rules window on wake. One label is created per rule line, taken from the
 * current stage or, if the stage has none, from its mode. The labels and the fixed rule icons are
 * registered on the window state with staggered delays so they animate in alternation. Transition
 * times are sized to match, and the back button is either hidden during a running game or wired to
 * the window's state controller after a timer.
 */
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;

// set up the rule screen at the start of the game
public class GameRulesPirates : MonoBehaviour {
  public GameObject RuleLabelListViewItemPrefab;
  public GameObject RuleLabelListContainer;
  public RuleIconListViewItem[] ruleIcons;
  public WindowState windowState;
  public PiratesCardSelectBackButton BackButton;

  public float transitionInterval = 0.07f;

  // Use this for initialization
  void Awake() {
    var stageData = LobbyController.CurrentStage();
    InitializeView(stageData.Mode(), stageData);
  }

  /// <summary>
  /// The transitionable array holds the icons at indices 0 to n-1 and the labels after them, so its
  /// length must be the icon count plus the rule count.
  /// </summary>
  public void InitializeView(ModeData modeData, StageData stageData) {
    if (stageData.rulesText.Count > 0) {
      windowState.transitionableViews = new TransitionView[
        ruleIcons.Length + stageData.rulesText.Count
      ];
      for (var i = 0; i < stageData.rulesText.Count; i += 1) {
        var instance = Instantiate(RuleLabelListViewItemPrefab);
        var listViewItem = instance.GetComponent<RuleLabelListViewItem>();
        listViewItem.text.SetText(stageData.rulesText[i]);

        // transition settings
        listViewItem.transitionView.inDelay = (i + 1) * 2 * transitionInterval;
        listViewItem.transitionView.outDelay =
          (ruleIcons.Length - i) * 2 * transitionInterval -
          transitionInterval;

        instance.transform.SetParent(RuleLabelListContainer.transform, false);
        windowState.transitionableViews[ruleIcons.Length + i] =
          listViewItem.transitionView;
      }
    } else {
      windowState.transitionableViews = new TransitionView[
        ruleIcons.Length + modeData.rulesText.Count
      ];
      for (var i = 0; i < modeData.rulesText.Count; i += 1) {
        var instance = Instantiate(RuleLabelListViewItemPrefab);
        var listViewItem = instance.GetComponent<RuleLabelListViewItem>();
        listViewItem.text.SetText(modeData.rulesText[i]);

        // transition settings
        listViewItem.transitionView.inDelay = (i + 1) * 2 * transitionInterval;
        listViewItem.transitionView.outDelay =
          (ruleIcons.Length - i) * 2 * transitionInterval -
          transitionInterval;

        instance.transform.SetParent(RuleLabelListContainer.transform, false);
        windowState.transitionableViews[ruleIcons.Length + i] =
          listViewItem.transitionView;
      }
    }
    // Icons start on odd multiples, 0.07 and 0.21 for the first two, interleaving with the labels;
    // on exit, icon i leaves one interval after label i.
    for (var i = 0; i < ruleIcons.Length; i += 1) {
      ruleIcons[i].transitionView.inDelay =
        (i + 1) * 2 * transitionInterval - transitionInterval;
      ruleIcons[i].transitionView.outDelay =
        (ruleIcons.Length - i) * 2 * transitionInterval;

      windowState.transitionableViews[i] = ruleIcons[i].transitionView;
    }
    var rulesCount = stageData.rulesText.Count > 0
      ? stageData.rulesText.Count
      : modeData.rulesText.Count;
    // With 3 icons, 2 rules and 0.07 this gives 0.21 + 0.14 + 0.07 = 0.42 seconds, used for both
    // directions.
    windowState.transitionInTime = windowState.transitionOutTime =
      ruleIcons.Length * transitionInterval +
      (rulesCount * transitionInterval) + transitionInterval;
    if (//Moving back to InProgress was deemed as sloppy
      GameController.GetGameState() == GameData.State.Starting ||
      GameController.GetGameState() == GameData.State.ExtraCalls ||
      GameController.GetGameState() == GameData.State.InProgress ||
      GameController.GetGameState() == GameData.State.RoundOver
    ) {
      BackButton.gameObject.SetActive(false);
    } else {
      //On the lobby to game transitions, the back button needs to be delayed.
      BPTimerController.ScheduleTimer(0.5f, SetBackButton, 0, "_timer");
    }
  }

  /// <summary>
  /// Hands the window state controller to the back button so its click can return the window to its
  /// first state.
  /// </summary>
  void SetBackButton() {
    BackButton.setStateController(windowState.windowStateController);
  }
}
