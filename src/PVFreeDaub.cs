/*
 * Shows a free-daub marker in the current stage's dauber style and flies it onto parent, then
 * destroys it and runs completion. If no view was built, completion runs at once.
 */
using System;
using UnityEngine;

public class PVFreeDaub
{
    public static void Visualize(GameObject parent, Action completion)
    {
        DaubView daubView = DaubView.InstantiateView(GameController.CurrentStage().GetDauberStyle(), String.Empty);
        daubView.SetState(CardCellData.State.FreeDaub);

        if (daubView != null)
        {
            PowerUpVisualizer.FlyIn(parent, daubView.gameObject, () =>
                {
                    NotifyAndDestroy.Object(daubView.gameObject);
                    if (completion != null)
                    {
                        completion();
                    }
                }
            );
        }
        else if (completion != null)
        {
            completion();
        }
    }
}
