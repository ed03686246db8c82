/*
 * One reward entry from server JSON: which item, a quantity range, a count range and a selection
 * weight. GetQuantity draws a random amount, and ParseJson fills the fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class RewardData
{
    public string ItemName;                 // Asset name of the reward
    public int QuantityMin = 0;             // Minimum quantity of the reward
    public int QuantityMax = 0;             // Maximum quantity of the reward
    public int NumRewardsMin = 0;           // Number of rewards to choose from 'n'
    public int NumRewardsMax = 0;           // Maximum number of rewards to choose from 'n'
    public float Weight = 0.0f;             // The weight of the likelihood of this reward being selected (0 - 1)
    private bool IsScalable = false;	    // Is this asset awarded in multiples
    private static readonly System.Random sharedRandom = new System.Random();

	public RewardData () {}

    public int GetQuantity()
    {
        System.Random rnd = sharedRandom;
        // The upper bound of Random.Next is exclusive, hence the +1: min 2 and max 5 yield 2 to 5,
        // and min 0 with max 0 always yields 0.
        return rnd.Next(QuantityMin, QuantityMax+1);
    }

    public bool isScalable()
    {
        return this.IsScalable;
    }

    public RewardData Clone()
    {
        return new RewardData() {
            ItemName = ItemName, 
            QuantityMin = QuantityMin, 
            QuantityMax = QuantityMax, 
            NumRewardsMin = NumRewardsMin, 
            NumRewardsMax = NumRewardsMax,
            Weight = Weight,
            IsScalable = IsScalable
        };
    }

    public bool ParseJson(Dictionary<string, object> data)
    {
        try
        {
            // Missing keys leave the defaults, which are zero and a null name.
            if (data.ContainsKey("item_name"))
            {
                this.ItemName = data["item_name"].ToString();

                // Any item whose name contains dauber is marked scalable.
                if (ItemName.Contains("dauber"))
                {
                    this.IsScalable = true;
                }
            }

            if (data.ContainsKey("quantity_min"))
            {
                // Values are parsed from their text, so 5 parses but 5.0 throws, and the whole
                // call then returns false.
                this.QuantityMin = Int32.Parse(data["quantity_min"].ToString());
            }

            if (data.ContainsKey("quantity_max"))
            {
                this.QuantityMax = Int32.Parse(data["quantity_max"].ToString());
            }

            if (data.ContainsKey("num_rewards_min"))
            {
                this.NumRewardsMin = Int32.Parse(data["num_rewards_min"].ToString());
            }

            if (data.ContainsKey("num_rewards_max"))
            {
                this.NumRewardsMax = Int32.Parse(data["num_rewards_max"].ToString());
            }

            if (data.ContainsKey("weight"))
            {
                this.Weight = Convert.ToSingle(data["weight"].ToString());
            }

            // DEPRECATED
            if (data.ContainsKey("is_scalable"))
            {
                // Read after the name check, so an explicit is_scalable value overrides it.
                this.IsScalable = Boolean.Parse(data ["is_scalable"].ToString ());
            }
        }
        catch (Exception e)
        {
            // Fields set before the failure keep their values; only the return value signals the
            // error.
            VelrilixDebug.LogError("Parsing Error on RewardData: " + ItemName + " : " + e.ToString());
            return false;
        }
        
        return true;
    }

}
