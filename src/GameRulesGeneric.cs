/*
 * Builds the rules screen from the current stage's mode, creating one icon item per rules icon and
 * one label per rules text. Each item is tied into the window state's transitions with staggered
 * delays; icons fill transitionableViews first and labels follow from the index equal to the icon
 * count.
 */
using UnityEngine;

public class GameRulesGeneric : MonoBehaviour {
    public GameObject RuleIconListViewItemPrefab;
    public GameObject RuleLabelListViewItemPrefab;
    public GameObject RuleIconListContainer;
    public GameObject RuleLabelListContainer;
    public WindowState windowState;
    public float transitionInterval = 0.07f;

    private void Awake () {
        StageData stageData = LobbyController.CurrentStage();
        this.InitializeView(stageData.Mode());
    }

    public void InitializeView(ModeData modeData)
    {
        windowState.transitionableViews = new TransitionView[modeData.rulesIcons.Count + modeData.rulesText.Count];

        for(int i = 0; i < modeData.rulesIcons.Count; i++)
        {
            GameObject gameObject = Object.Instantiate(RuleIconListViewItemPrefab);
            RuleIconListViewItem ruleIcon = gameObject.GetComponent<RuleIconListViewItem>();
            ruleIcon.image.SetBaseSprite(modeData.rulesIcons[i]);
            // Icons and labels interleave: with interval 0.07, icons enter at 0.07, 0.21, and so
            // on, and labels at 0.14, 0.28, and so on.
            ruleIcon.transitionView.inDelay = (i + 1) * 2 * transitionInterval - transitionInterval;
            // Out delays run in reverse: with two icons, icon 0 leaves at 0.28 and icon 1 at 0.14.
            ruleIcon.transitionView.outDelay = (modeData.rulesIcons.Count - i) * 2 * transitionInterval;
            ruleIcon.transform.SetParent(RuleIconListContainer.transform, false);

            windowState.transitionableViews[i] = ruleIcon.transitionView;
        }

        for(int i = 0; i < modeData.rulesText.Count; i++)
        {
            GameObject gameObject = Object.Instantiate(RuleLabelListViewItemPrefab);
            RuleLabelListViewItem ruleText = gameObject.GetComponent<RuleLabelListViewItem>();
            ruleText.text.SetText(modeData.rulesText[i], true);            
            ruleText.transitionView.inDelay = (i + 1) * 2 * transitionInterval;
            // Label out delays also count from the icon count, one interval earlier than the
            // matching icon: with two icons, label 0 leaves at 0.21 and label 1 at 0.07.
            ruleText.transitionView.outDelay = (modeData.rulesIcons.Count - i) * 2 * transitionInterval - transitionInterval;            
            ruleText.transform.SetParent(RuleLabelListContainer.transform, false);
            windowState.transitionableViews[modeData.rulesIcons.Count + i] = ruleText.transitionView;
        }

        // Covers every item plus one interval: 2 icons and 2 labels at 0.07 give 0.35 seconds,
        // used for both in and out.
        windowState.transitionInTime = windowState.transitionOutTime = modeData.rulesIcons.Count * transitionInterval + modeData.rulesText.Count * transitionInterval + transitionInterval;
    }
}
