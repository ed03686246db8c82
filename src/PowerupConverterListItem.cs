/*
 * Greys out a powerup's icon when the player holds none of that item. It does this by assigning a
 * copy of desaturationMaterial with _DesatAmount set to 1. It never restores the icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpConverterListItem : MonoBehaviour {

    public Material desaturationMaterial;
    public Image powerupIcon;
    public BPItemLabel itemLabel;

    private void Start()
    {
        SetSaturationOfIcon();
    }

    public void SetSaturationOfIcon()
    {
        if (Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(itemLabel.itemKey) <= 0)
        {
            // A copy is made so the shared material asset is left as it is.
            Material newMaterial = new Material(desaturationMaterial);
            newMaterial.SetFloat("_DesatAmount", 1.0f);
            powerupIcon.material = newMaterial;
        }
    }
}
