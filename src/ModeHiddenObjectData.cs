/// <summary>
/// Describes one hidden-object reward that a mode can place on cards: how rare it is, its icon and
/// display name, its per-card chances with and without a finder item, and whether it is cell
/// exclusive. GetRewardData wraps it as a hidden-object reward bundle with an empty key, holding
/// one inventory element of this object's type with quantity 1 and carrying over the cellExclusive
/// flag, so existing reward display code can show it.
/// </summary>
public class ModeHiddenObjectData
{
    public string name;                     //the ID of the hidden object type
    public string type;                     //the inventory item name of the hidden object
    public float rarity;                    //the frequency that the hidden object will appear in packet
    public string imageName;                //the name of the icon to display next to the ball
    public bool cellExclusive;              //Whether we can have more than one copy of this item in the packet / grab bag
    public string displayName;              //the value to show to the user
    public float chancePerCard;			    // The percentage chance this reward will show on each card
    public float chancePerCardWithFinder;	// The percentage chance this reward will show on each card if the winner has the finder
    public string finderItem;				// The item the user needs to have selected to determine the chance percentage added by the effect of the hidden object finder

    /// <summary>
    /// Gives you a gameslist reward so that you can use existing display code
    /// </summary>
    /// <returns></returns>
    public ContextualGameRewardData GetRewardData()
    {
        // Set default reward
        ContextualGameRewardData theItem = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.HiddenObject, string.Empty);
        theItem.bundle.Add(new ContextualGameRewardDataElement(RewardConstants.Context.HiddenObject, "inventory", type, 1));
        theItem.cellExclusive = cellExclusive;
        return theItem;
    }
}
