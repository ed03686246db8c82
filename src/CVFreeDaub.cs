/*
 * Marks a card cell as a free daub. It hides the cell's number label, switches the daub view to
 * the FreeDaub state, pops and jiggles it, and makes it fit its parent. Callers may pass null for
 * the reward, as VisualizeFreeDaub does.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class CVFreeDaub {
  static float AnimationDuration = 0.3f;

  public static void Visualize(GameObject parent, ContextualGameRewardDataElement reward)
  {
    CardCellView cardCellView = parent.GetComponent<CardCellView>();

    // Hide the cell label.
    cardCellView.label.SetActive(false);

    // Show a daub on the cell
    if (cardCellView.daub != null)
    {
      GameObject freeDaub = cardCellView.daub.gameObject;
      cardCellView.daub.SetState(CardCellData.State.FreeDaub);

      Animated2D.PopAndJiggle(cardCellView.daub.gameObject, AnimationDuration, 0f);

      if (freeDaub != null){
        // The fitter keeps the daub inside the cell's bounds at its own aspect ratio.
        AspectRatioFitter ratioFitter = freeDaub.GetOrAddComponent<AspectRatioFitter>();
        ratioFitter.aspectMode = AspectRatioFitter.AspectMode.FitInParent;
      }
    }
  }
}
