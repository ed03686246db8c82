/*
 * Fills each power-up quantity view from the catalogue and shows the summed quantity as an "x"
 * count. The views are filled once at Start, and again whenever UpdatePowerUpQuantities is called.
 */
using UnityEngine;

public class PowerUpInventoryView : MonoBehaviour
{
    public BPText powerUpsOwnedQuantity;
    public PowerUpQuantityView[] powerUpQuantityViews;

    void Start()
    {
        UpdatePowerUpQuantities();
    }
    
    public void UpdatePowerUpQuantities()
    {
        int totalPowerUps = 0;
        var sortedPowerUps = Singleton<BingoPop>.Instance.itemCatalogue.PowerUpsIncludingZeroQuantity();
        int i = 0;

        // Views and catalogue entries are paired by position, so the catalogue list must have at
        // least as many entries as there are views. The total counts only entries that have a
        // view.
        foreach (PowerUpQuantityView powerUpQuantityView in powerUpQuantityViews)
        {
            PowerUpData powerUp = sortedPowerUps[i];
            powerUpQuantityView.UpdatePowerUpData(powerUp);
            totalPowerUps += powerUp.Quantity();
            i++;
        }

        powerUpsOwnedQuantity.SetText("x" + totalPowerUps);
    }

}
