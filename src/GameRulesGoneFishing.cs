/*
 * Sets up the rules screen from icons already placed in ruleIcons and labels built from the
 * stage's rules text. Each gets a staggered transition, and the window state lists icons before
 * labels.
 */
using UnityEngine;

public class GameRulesGoneFishing : MonoBehaviour {
    public GameObject RuleLabelListViewItemPrefab;
    public GameObject RuleLabelListContainer;
    public RuleIconListViewItem[] ruleIcons;
    public WindowState windowState;
    public float transitionInterval = 0.07f;

    private void Awake () {
        StageData stageData = LobbyController.CurrentStage();
        this.InitializeView(stageData);
    }

    public void InitializeView(StageData stageData)
    {
        windowState.transitionableViews = new TransitionView[ruleIcons.Length + stageData.rulesText.Count];

        for(int i = 0; i < ruleIcons.Length; i++)
        {
            // Icons enter at odd multiples of the interval and labels at even ones, e.g. 0.07 for
            // icon 0 and 0.14 for label 0.
            ruleIcons[i].transitionView.inDelay = (i + 1) * 2 * transitionInterval - transitionInterval;
            ruleIcons[i].transitionView.outDelay = (ruleIcons.Length - i) * 2 * transitionInterval;

            windowState.transitionableViews[i] = ruleIcons[i].transitionView;
        }

        for(int i = 0; i < stageData.rulesText.Count; i++)
        {
            GameObject gameObject = Object.Instantiate(RuleLabelListViewItemPrefab);
            RuleLabelListViewItem ruleText = gameObject.GetComponent<RuleLabelListViewItem>();
            ruleText.text.SetText(stageData.rulesText[i], true);            
            ruleText.transitionView.inDelay = (i + 1) * 2 * transitionInterval;
            // Counted from the icon count, one interval before the matching icon leaves: with two
            // icons, label 0 leaves at 0.21.
            ruleText.transitionView.outDelay = (ruleIcons.Length - i) * 2 * transitionInterval - transitionInterval;            
            ruleText.transform.SetParent(RuleLabelListContainer.transform, false);
            windowState.transitionableViews[ruleIcons.Length + i] = ruleText.transitionView;
        }

        // E.g. three icons and two labels at 0.07 give 0.42 seconds each way.
        windowState.transitionInTime = windowState.transitionOutTime = ruleIcons.Length * transitionInterval + stageData.rulesText.Count * transitionInterval + transitionInterval;
    }
}
