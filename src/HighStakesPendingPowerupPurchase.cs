/*
 * An entry in the buy-powerups view's pending list; clicking it asks that view to remove it and
 * plays an optional clear sound.
 */
using UnityEngine;
using UnityEngine.UI;


public class HighStakesPendingPowerupPurchase : ButtonDelegate
{
	public static string HighStakesPendingPowerupPurchasePrefab = "Prefabs/LobbyView/HighStakes/HighStakesPendingPowerupPurchase";

    public BPDynamicImage productImage;
    public PowerUpData currentPowerupData;
    public PowerUpData newPowerupData;
    public AudioClip PowerupClearSound;
    
    private HighStakesBuyPowerupsView buyPowerupsView;

    
    public static HighStakesPendingPowerupPurchase InstantiateView( HighStakesBuyPowerupsView aBuyPowerupsView)
    {

        // Loaded from Resources and instantiated without a parent; the caller places it.
        var listItemObj = Instantiate(Resources.Load<GameObject>(HighStakesPendingPowerupPurchase.HighStakesPendingPowerupPurchasePrefab));

        var component = listItemObj.GetComponent<HighStakesPendingPowerupPurchase>();

        component.buyPowerupsView = aBuyPowerupsView;


        return component;
    }

    public override void OnClick()
    {
        // An entry with no powerup assigned ignores clicks entirely.
        if (currentPowerupData != null)
        {
            buyPowerupsView.RemovePowerupToPendingList(this);

            if (PowerupClearSound != null)
                BingoPop.Instance.audioManager.PlaySound(PowerupClearSound, "sound_effects", null);
     
        }
    }
   
}
