/*
 * One purchasable powerup row in the buy-powerups view. InstantiateView loads the prefab, builds
 * PowerUpData from the id, and fills in the image, the name, the cost from the view's
 * CalculatePowerupCost and the currency icon for the current stage. Clicking adds the powerup to
 * the view's pending list.
 */
using UnityEngine;
using UnityEngine.UI;


public class HighStakesPowerupListViewItem : ButtonDelegate
{
	public static string HighStakesPowerupListViewItemPrefab = "Prefabs/LobbyView/HighStakes/HighStakesPowerupListViewItem";

    public HighStakesBuyPowerupsView buyPowerupView;
    public PowerUpData powerupData;
    public BPDynamicImage iconCurrency;
    public BPDynamicImage powerupImage;
    public BPText costLabel;
    public BPText nameLabel;
    
    public static HighStakesPowerupListViewItem InstantiateView(HighStakesBuyPowerupsView aBuyPowerupsView, string powerupID)
    {

        var listItemObj = Instantiate(Resources.Load<GameObject>(HighStakesPowerupListViewItem.HighStakesPowerupListViewItemPrefab));

        var component = listItemObj.GetComponent<HighStakesPowerupListViewItem>();
        component.buyPowerupView = aBuyPowerupsView;

        component.powerupData = new PowerUpData(powerupID);

        component.powerupImage.SetBaseSprite(component.powerupData.Image(), false, false);
        
		// The cost is computed once at creation; the label changes only if the row is rebuilt.
		component.costLabel.SetText(aBuyPowerupsView.CalculatePowerupCost(powerupID).ToString(), false, false);
	    component.nameLabel.SetText(component.powerupData.Name(false), false, false);
        component.iconCurrency.SetBaseSprite(HighStakesBuyPowerupsView.GetIconFromPowerupCostType(GameController.CurrentStage()), false, false);

        return component;
    }



    public override void OnClick()
    {
        
        buyPowerupView.AddPowerupToPendingList(powerupData);
        
    }
   
}
