/*
 * Sets the rules button's help icon and the rules window state's content from the current stage.
 */
using UnityEngine;

public class CardSelectRulesSection : CardSelectSection
{
    public WindowState gameRulesState;
    public BPDynamicImage rulesSprite;

    /// <summary>
    /// Overrides without calling base.Start, so this section registers no theme observer; nothing
    /// happens when rulesSprite is unassigned.
    /// </summary>
    public override void Start()
    {
        if (rulesSprite != null)
        {
            var themeName = GameController.CurrentStage().stageRef;
            rulesSprite.SetBaseSprite("Assets/Bundles/Auto/Sprites/Stages/Themes/" + themeName + "/HelpIcon.png");
            this.gameRulesState.stateContentPrefab = GameController.CurrentStage().RulesScreenPrefab();    
        }
    }
}
