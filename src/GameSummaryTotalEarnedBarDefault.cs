/*
 * Shows the hidden-object modes' per-round total on the end-of-round summary bar. After the base
 * bar is set up, it checks the current stage's rule set and loads a matching icon asynchronously.
 * It also writes that mode's count from the totals dictionary. Other rule sets keep only the base
 * behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameSummaryTotalEarnedBarDefault : GameSummaryTotalEarnedBar
{
    private const string PiratesIconPath = "Assets/Bundles/Auto/Sprites/Collectibles/PirateTreasure/pirate_CollectItem4.png";
    private const string TempleIconPath = "Assets/Bundles/Auto/Sprites/Icons/iconGameSummaryGemCommon.png";

    public Image postcardIcon;

    public override void Initialize(GameSummaryView gameSummaryView, Dictionary<string, int> totals)
    {
        base.Initialize(gameSummaryView, totals);

        if (GameController.CurrentStage().Mode().ruleSet == "hidden_object_new")
        {
            // The sprite arrives in a callback that may run after this method returns, so it
            // checks that the icon still exists before assigning.
            ResourceHelper.LoadSprite(PiratesIconPath, (bool success, Sprite sprite) =>
            {
                if (success && sprite != null && postcardIcon != null)
                {
                    postcardIcon.sprite = sprite;
                }
            });

            // The totals dictionary must contain this key, or its indexer throws before the label
            // is set.
            totalPostcards.SetText(totals["stage26_map_unmerged"].ToString(), true);
        }
        else if (GameController.CurrentStage().Mode().ruleSet == "hidden_object")
        {
            ResourceHelper.LoadSprite(TempleIconPath, (bool success, Sprite sprite) =>
            {
                if (success && sprite != null && postcardIcon != null)
                {
                    postcardIcon.sprite = sprite;
                }
            });

            totalPostcards.SetText(totals["gems"].ToString(), true);
        }
    }
}
