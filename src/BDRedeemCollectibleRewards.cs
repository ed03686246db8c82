/*
 * Button delegate whose click asks the linked collection state to redeem the mountain tiers of the
 * current collection.
 */
using UnityEngine;

public class BDRedeemCollectibleRewards : ButtonDelegate
{
    const string MountainSuffix = "_mountain";
    public CollectionWindowState collectionState;
    public ThemeNotifier themeNotifier;
    public BPText valueText;
    
    string collection;

    void Start()
    {
    }

    void OnDestroy()
    {
    }

    void OnThemeChange(object sender, object key, string value, string oldValue)
    {
    }

	void OnCollectionChange(object sender, object key, int value, int oldValue)
	{
	}

    public override void OnClick()
    {
        // RedeemMountainTiers finds the collection by group name, or else by theme, and forwards
        // the call to it.
        collectionState.RedeemMountainTiers();
    }
}
