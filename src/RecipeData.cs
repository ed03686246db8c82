/*
 * A recipe's reagents and reward, with a check that the player holds enough of each reagent and a
 * conversion into a single inventory change map.
 */
using System.Collections.Generic;

public class RecipeData
{
	public Dictionary<string,int> reagents;
	public ContextualGameRewardData gameRewards;
	public string group;
	public string name;
	
	public RecipeData() {}

    public bool CanCookRecipe(int times = 1)
    {
        bool canCook = true;

        foreach (string inventoryName in reagents.Keys)
        {
            // Each reagent needs its count times the batch size: flour 2 with times 3 needs at
            // least 6. The first shortfall stops the check.
            if (BingoPop.Instance.userController.Inventory.QuantityOfItem(inventoryName) < (reagents[inventoryName] * times))
            {
                canCook = false;
                break;
            }
        }
        return canCook;
    }

    public Dictionary<string,int> ToInventoryTransaction() {
        Dictionary<string, int> transaction = new Dictionary<string, int>();

        foreach (KeyValuePair<string, int> entry in reagents) {
            int existingCount = 0;
            if (!transaction.TryGetValue(entry.Key, out existingCount)) {
                transaction[entry.Key] = -1 * entry.Value;
            } else {
                transaction[entry.Key] = existingCount - entry.Value;
            }
        }

        // Rewards are added to the same map, so an item both used and earned nets out: egg 2 used
        // and 5 earned gives +3.
        AddRewardToTransaction(gameRewards, ref transaction);

        return transaction;
    }

    void AddRewardToTransaction(ContextualGameRewardData gameRewardData, ref Dictionary<string, int> transaction)
    {
        // Merges each bundle element into the map, adding to the count when the item is already
        // present.
        foreach (ContextualGameRewardDataElement dataElement in gameRewardData.bundle)
        {
            int existingCount = 0;
            if (!transaction.TryGetValue(dataElement.item, out existingCount))
            {
                transaction[dataElement.item] = dataElement.quantity;
            }
            else
            {
                transaction[dataElement.item] = existingCount + dataElement.quantity;
            }
        }
    }
}
