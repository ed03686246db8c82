/*
 * Fills a powerup row: the sprite loads asynchronously into the image, the title shows the name
 * with "Bonus " removed, and the description becomes the tooltip. GetRarityString maps inventory
 * names to display rarity labels.
 */
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class PowerupSimpleListItem : MonoBehaviour
{
    public static string commonPowerupText = "Common";
    public static string uncommonPowerupText = "Rare";
    public static string rarePowerupText = "EPIC!";
    
    public Image powerupImage;
    public BPText rarityTitle;
    public BPText toolTipText;

    public void Initialize(string powerupImagePath, string itemName,string description, string realName = "")
    {

        ResourceHelper.LoadSprite(powerupImagePath, delegate (bool success, Sprite sprite)
        {
            powerupImage.sprite = sprite;
        }, false);

        // With the default empty name, the title is empty; every "Bonus " in the name is removed.
        realName = realName.Replace("Bonus ", string.Empty);
       
       rarityTitle.SetText(realName, true,false);
        

        toolTipText.SetText(description, true, false);
    
    }

    public static string GetRarityString(string itemName)
    {
        string rarityString = PowerupSimpleListItem.commonPowerupText;
        // "uncommon" is tested before "common" because it contains "common". For example,
        // "x_uncommon" gives "Rare", "x_rare" gives "EPIC!", and any other name gives "Common".
        if (itemName.Contains("uncommon"))
        {
            rarityString = PowerupSimpleListItem.uncommonPowerupText;
        }
        else if (itemName.Contains("common"))
        {
            rarityString = PowerupSimpleListItem.commonPowerupText;
        }
		else if (itemName.Contains("rare"))
		{
			rarityString = PowerupSimpleListItem.rarePowerupText;
		}
		return rarityString;
    }
}
