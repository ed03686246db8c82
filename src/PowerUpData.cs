/*
 * Wraps a catalogue item as a power-up. Quantity is read live from the user's inventory by the
 * item's Ref, and display data comes from the item's keys. Debits and credits go through inventory
 * transactions.
 */
using System;
using UnityEngine;

public class PowerUpData
{
    private Item powerupItem;
    public PowerUpData(Item item)
    {
        powerupItem = item;
    }

    public PowerUpData(string powerupName)
    {
        // Looks the name up in the item catalogue, and every other member then reads that item.
        powerupItem = BingoPop.Instance.itemCatalogue.GetItem(powerupName);
    }

    #region Dynamic KV data
    public int Quantity()
    {
        return BingoPop.Instance.userController.Inventory.QuantityOfItem(powerupItem.Ref);
    }
    #endregion

    #region Static KV data
    public String InventoryKey()
    {
        return powerupItem.Ref;
    }

    public string Name(bool localized = true)
    {
        // Uses the localized key when present, otherwise the raw Ref rather than a name key.
        if (localized && powerupItem.ContainsKeyAndValueNotNull("name_localized"))
        {
            return LM.Text(powerupItem["name_localized"].ToString(), string.Empty);
        }
        else
        {
            return powerupItem.Ref;
        }
    }

    public string Image()
    {
        // An image value of bomb gives Assets/Bundles/Auto/Sprites/Global/Powerups/bomb.png.
        return "Assets/Bundles/Auto/Sprites/Global/Powerups/" + powerupItem["image"].ToString() + ".png";
    }

    public string Id()
    {
        return powerupItem["id"].ToString();
    }

    public string Description(bool localized = true)
    {
        if (localized && powerupItem.ContainsKeyAndValueNotNull("description_localized"))
        {
            return LM.Text(powerupItem["description_localized"].ToString(), string.Empty);
        }
        else
        {
            // Without the localized key, the plain description key is read instead.
            return powerupItem["description"].ToString();
        }

    }
    #endregion

    public void DebitPowerUp(int amount)
    {
        // Records the amount as given, with source powerup and the current stage's ref.
        BingoPop.Instance.userController.Inventory.Transaction(powerupItem.Ref, amount, "powerup", GameController.CurrentStage().stageRef);
    }

    public void CreditPowerUp(int amount)
    {
        BingoPop.Instance.userController.Inventory.Transaction(powerupItem.Ref, amount, "powerup", GameController.CurrentStage().stageRef);
    }
}
