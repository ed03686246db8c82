/*
 * Loads crafting recipes from a reply whose keys are recipe names and whose values give each
 * recipe's group, required reagents and rewards, and lets the player cook them. Parsing resolves
 * every reward to an inventory item name through the item catalogue and packs them into a
 * Recipe-context reward bundle. Cooking checks that the recipe can be made the requested number of
 * times, removes the reagents from the inventory, then grants a multiplied copy of the rewards.
 */
using System;
using System.Collections.Generic;

public class NDRecipesStore : NetworkDataStore
{
    public Dictionary<string, RecipeData> recipes = new Dictionary<string, RecipeData>();
}

public class NDRecipes : NetworkData
{
    public NDRecipes(string dataTag, string urlPath)
        : base("NDRecipes", dataTag, urlPath, QueryInterval.Default, true, "NDRecipesStore")
    {
        requestType = VelrilixRequestType.GET;
    }

    public static void Configure(ref NDRecipes networkData, string dataTag, string urlPath)
    {
        if (networkData == null)
        {
            networkData = new NDRecipes(dataTag, urlPath);
        }
        else
        {
            networkData.Configure(dataTag, urlPath);
        }
    }

    /// <summary>
    /// Only requires a JSON object; every top-level key is treated as a recipe name, so there is no
    /// wrapping "data" key to look for.
    /// </summary>
    protected override bool ValidateResponse(ref object response)
    {
        Dictionary<string, object> inKeys = response as Dictionary<string, object>;
        if (inKeys == null) // Something went wrong, we were expecting a JSON object not a list
        {
            return false;
        }

        return true;
    }

    public override void ProcessResponse(ref object response)
    {
        // The store is replaced on every download, so a recipe removed on the server disappears
        // locally.
        data = new NDRecipesStore();
        NDRecipesStore store = data as NDRecipesStore;

        base.ProcessResponse(ref response);

        Dictionary<string, object> recipesInfo = response as Dictionary<string, object>;

        foreach (KeyValuePair<string, object> kvp in recipesInfo)
        {
            RecipeData aData = ParseRecipeData(kvp.Value as Dictionary<string, object>, kvp.Key);
            store.recipes.Add(kvp.Key, aData);
        }
    }

    #region Parser Methods
    /// <summary>
    /// The recipe name comes from the reply key, not from the node. Reagents map an item key to a
    /// required count: an entry such as {"flour": 2} becomes reagents["flour"] = 2.
    /// </summary>
    private RecipeData ParseRecipeData(Dictionary<string, object> node, string name)
    {
        RecipeData parsedData = DefaultEventData();

        parsedData.name = name;

        if (node.ContainsKeyAndValueNotNull("group"))
        {
            parsedData.group = node["group"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("reagents_type"))
        {
            Dictionary<string, object> reagentsDict = node["reagents_type"] as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> kvp in reagentsDict)
            {
                parsedData.reagents.Add(kvp.Key, Convert.ToInt32(kvp.Value));
            }
        }

        if (node.ContainsKeyAndValueNotNull("rewards"))
        {
            // The default bundle has Context.None; it is replaced by a Recipe-context bundle only
            // when the node lists rewards.
            parsedData.gameRewards = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.Recipe, string.Empty);
            List<object> rewardsList = node["rewards"] as List<object>;
            foreach (Dictionary<string, object> reward in rewardsList)
            {
                string uniqueInventoryRefItemName = null;

                // Currency values "1" to "7" are treated as Powerup item ids rather than item
                // names.
                List<string> possibleLocationList = new List<string>() { "1", "2", "3", "4", "5", "6", "7" };

                string rewardCurrency = string.Empty;
                if (reward.ContainsKeyAndValueNotNull("currency"))
                {
                    rewardCurrency = reward["currency"].ToString();
                }

                // Resolution order: currency as a catalogue item, then currency as a Powerup id,
                // then type as a catalogue item, then type with an "inventory_" prefix removed,
                // then type as given. Example: with no currency and a type of "inventory_gem" that
                // is not in the catalogue, the name resolves to "gem".
                if (BingoPop.Instance.itemCatalogue.ItemExists(rewardCurrency))
                {
                    uniqueInventoryRefItemName = rewardCurrency;
                }
                else if (possibleLocationList.Contains(rewardCurrency))
                {
                    foreach (Item item in BingoPop.Instance.itemCatalogue.GetItemsOfType("Powerup"))
                    {
                        // Compares each Powerup's "id", as text, with the currency; if none
                        // matches, the name stays null and the reward is skipped with a warning.
                        if (Convert.ToString(item["id"]) == rewardCurrency)
                        {
                            uniqueInventoryRefItemName = item.Ref;
                            break;
                        }
                    }
                }
                else if (reward.ContainsKeyAndValueNotNull("type"))
                {
                    string rewardTypeName = reward["type"].ToString();
                    if (BingoPop.Instance.itemCatalogue.ItemExists(rewardTypeName))
                    {
                        uniqueInventoryRefItemName = rewardTypeName;
                    }
                    else
                    {
                        string inventoryPrefix = "inventory_";
                        if (rewardTypeName.StartsWith(inventoryPrefix))
                        {
                            uniqueInventoryRefItemName = rewardTypeName.Substring(inventoryPrefix.Length, rewardTypeName.Length - inventoryPrefix.Length);
                        }
                        else
                        {
                            uniqueInventoryRefItemName = rewardTypeName;
                        }
                    }
                }

                // Every resolved reward becomes an "inventory" element carrying the reward's
                // "quantity" converted to an integer.
                if (uniqueInventoryRefItemName != null)
                {
                    // Being unique we might as well use it for our context
                    parsedData.gameRewards.bundle.Add(new ContextualGameRewardDataElement
                                                        (
                                                            RewardConstants.Context.Recipe,
                                                            "inventory",
                                                            uniqueInventoryRefItemName,
                                                            Convert.ToInt32(reward["quantity"])
                                                        ));
                }
                else
                {
                    string rewardCurency = string.Empty;
                    if (reward.ContainsKeyAndValueNotNull("currency"))
                    {
                        rewardCurency = reward["currency"].ToString();
                    }

                    string rewardType = string.Empty;
                    if (reward.ContainsKeyAndValueNotNull("type"))
                    {
                        rewardType = reward["type"].ToString();
                    }

                    VelrilixDebug.LogWarning(string.Format("Could not find the inventory key (currency: {0}, type: {1}) to go with recipe reward called {2}", rewardCurency, rewardType, name));
                }
            }
        }

        return parsedData;
    }
    #endregion

    protected override NetworkDataStore GenerateEmptyData()
    {
        return new NDRecipesStore();
    }

    /// <summary>
    /// Gives each recipe its own empty reagent dictionary and an empty group, so
    /// GetRecipesOfGroup(string.Empty) matches recipes sent without a group.
    /// </summary>
    private RecipeData DefaultEventData()
    {
        RecipeData defaultRecipeData = new RecipeData()
        {
            reagents = new Dictionary<string, int>(),
            gameRewards = new ContextualGameRewardData(RewardConstants.Context.None, string.Empty),
            group = string.Empty,
        };

        return defaultRecipeData;
    }

    #region Helper methods
    /// <summary>
    /// Returns recipe names, not RecipeData, in store enumeration order; a group with no recipes
    /// gives an empty list.
    /// </summary>
    public List<string> GetRecipesOfGroup(string aGroup)
    {
        List<string> recipesToReturn = new List<string>();
        NDRecipesStore store = data as NDRecipesStore;

        foreach (string recipeKey in store.recipes.Keys)
        {
            RecipeData aData = store.recipes[recipeKey];
            if (aData.group == aGroup)
            {
                recipesToReturn.Add(recipeKey);
            }
        }

        return recipesToReturn;
    }

    public RecipeData GetRecipe(string name)
    {
        NDRecipesStore store = data as NDRecipesStore;

        if (store.recipes.ContainsKey(name))
        {
            return store.recipes[name];
        }

        return null;
    }

    public bool CookRecipe(string name, int times = 1)
    {
        return CookRecipe(GetRecipe(name), times);
    }

    /// <summary>
    /// Nothing changes when the recipe is missing or CanCookRecipe fails, so a false return means the
    /// inventory and rewards were left untouched.
    /// </summary>
    public bool CookRecipe(RecipeData recipe, int times = 1)
    {
        if (recipe == null || !recipe.CanCookRecipe(times))
        {
            return false;
        }

        // We can now take the ingredients, give us our rewards and then save the inventory and task
        string generatedReason = string.Format("recipe|{0}", recipe.name);
        // Each reagent is taken once per cook: a recipe needing 2 of an item, cooked 3 times,
        // passes -6 to Transaction. Reagents are removed before the rewards are granted, and both
        // use the same "recipe|name" reason.
        foreach (KeyValuePair<string, int> reagent in recipe.reagents)
        {
            BingoPop.Instance.userController.Inventory.Transaction(reagent.Key, -reagent.Value * times, generatedReason, "cook_recipe");
        }

        // Multiplies a clone so the stored recipe rewards stay at their single-cook amounts.
        ContextualGameRewardData rewards = recipe.gameRewards.CreateMultipliedClone(times);
        BingoPop.Instance.userController.ApplyReward(rewards, generatedReason, "cook_recipe");
        return true;
    }
    #endregion
}
