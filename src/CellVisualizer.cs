/*
 * Routes a cell reward to its visualizer by context: reward tile, collectible, hidden object or
 * thief. For a known context it first recolors the cell's label and then calls the visualizer,
 * while an unknown context does nothing. Free daubs have their own entry point, which passes no
 * reward.
 */
using UnityEngine;

public class CellVisualizer {
  public static void VisualizeReward(GameObject parent, CardCellData.State state, ContextualGameRewardDataElement reward)
  {
    System.Action<GameObject, ContextualGameRewardDataElement> visualizationMethod = null;
    switch (reward.context)
    {
      case RewardConstants.Context.RewardTile:
        visualizationMethod = CVRewardTile.Visualize;
      break;
      case RewardConstants.Context.Collectible:
        visualizationMethod = CVCollectible.Visualize;
      break;
      case RewardConstants.Context.HiddenObject:
        visualizationMethod = CVHiddenObject.Visualize;
      break;
      case RewardConstants.Context.HiddenObjectThief:
        visualizationMethod = CVThief.Visualize;
      break;
    }
    if (visualizationMethod != null)
    {
      // The label recolor runs before the visual is added.
      ApplyRewardTextStroke(parent, state, reward);
      visualizationMethod(parent, reward);
    }

  }

  public static void VisualizeFreeDaub(GameObject parent)
  { 
    CVFreeDaub.Visualize(parent, null);
  }

  static void ApplyRewardTextStroke(GameObject parent, CardCellData.State state, ContextualGameRewardDataElement reward){
    // A hidden object the stage has no finder for leaves the label color unchanged, just as
    // CVHiddenObject shows nothing in that case.
    if (reward.context == RewardConstants.Context.HiddenObject)
    {
      if (!GameController.CurrentStage().Mode().HasFinderForHiddenObject(reward.item))
      {
        return;
      }
    }
    if (parent == null)
    {
      return;
    }
    // Only cells that are not daubed get the stage's alternate font color. The label is read from
    // the CardCellView on the parent's parent, so the parent must sit directly under the cell.
    if ( state != CardCellData.State.Daub)
    {
      BPText textStroke = parent.transform.parent.GetComponent<CardCellView>().labelText;
      textStroke.SetColor(GameController.CurrentStage().style.alternateCardFontColor);
    }
  }
}
