/*
 * Shows one power-up's image and quantity, and stores the data so that GetPowerUpData returns the
 * last value passed in.
 */
using UnityEngine;

public class PowerUpQuantityView : MonoBehaviour
{

    protected PowerUpData powerUpData;
    public BPDynamicImage icon;
    public BPText quantityText;

    public void UpdatePowerUpData(PowerUpData powerUpData)
    {
        this.powerUpData = powerUpData;
        this.icon.SetBaseSprite(powerUpData.Image());
        quantityText.SetText(powerUpData.Quantity().ToString());
    }

    public PowerUpData GetPowerUpData()
    {
        return powerUpData;
    }
}
