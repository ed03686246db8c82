/*
 * Entry points for power-up visuals, which forward to PVRewardTile and PVFreeDaub, plus the FlyIn
 * motion both of them use.
 */
using System;
using UnityEngine;

public class PowerUpVisualizer
{
    private const float FlyInDuration = 0.5f;
    private const float FlyInRotationMin = -70.0f;
    private const float FlyInRotationMax = -120.0f;

    protected GameObject parent;
    protected ContextualGameRewardDataElement reward;
    protected CardCellData.State state;
    protected Action completion;

    public static void VisualizePowerUpRewardTile(GameObject parent, CardCellData.State state, ContextualGameRewardDataElement reward)
    {
        PVRewardTile.Visualize(parent, state, reward);
    }
        
    public static void VisualizePowerUpFreeDaub(GameObject parent, Action completion = null)
    {
        PVFreeDaub.Visualize(parent, completion);
    }

    public static void FlyIn(GameObject parent, GameObject icon, Action completion)
    {
        // The icon is first placed at the origin of the power-up meter anchor's parent, with a
        // random tilt between -70 and -120 degrees about z.
        icon.transform.SetParent(Singleton<BingoPop>.Instance.gameController.gameSceneController.powerUpMeterAnchor.transform.parent, false);
        icon.transform.localPosition = Vector3.zero;
        icon.transform.localRotation = RotationHelper.zRotation(UnityEngine.Random.Range(FlyInRotationMin, FlyInRotationMax));
        // Reparenting with worldPositionStays true keeps the icon where the meter is. Its local
        // position under parent then becomes the offset that the tweens run down to zero over 0.5
        // seconds.
        icon.transform.SetParent(parent.transform, true);

        icon.transform.localEularAnglesTo(FlyInDuration, Vector3.zero);
        // completion runs only when the position tween ends, and it is called without a null
        // check, so callers must pass one.
        icon.transform.localPositionTo(FlyInDuration, Vector3.zero).setOnCompleteHandler(_ => completion());
    }
}
