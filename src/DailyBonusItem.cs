/*
 * Wraps an Item and reads the optional keys max_quantity and reward_group at construction. A
 * missing or null key leaves 0 or null. Convert.ToInt32 throws on non-numeric text. Name returns
 * the item's Ref.
 */
using System;
using UnityEngine;
using fastJSON;


public class DailyBonusItem
{
    private Item Item = null;
    public string RewardGroupName = null;    
    public int MaximumQty = 0;

    public DailyBonusItem(Item iItem) 
    {
        this.Item = iItem;
        if (iItem.ContainsKeyAndValueNotNull("max_quantity")){
            this.MaximumQty = Convert.ToInt32(iItem["max_quantity"]);
        }
        if (iItem.ContainsKeyAndValueNotNull("reward_group")){
            this.RewardGroupName = iItem["reward_group"].ToString();
        }
    }

    public String Name
    {
        get {
            return this.Item.Ref;
        }
    }
}
