/*
 * Window state for a collection window. Configure stores the HUD views and an optional collection
 * group name, and takes the theme notifier from the window, passing it on to both button
 * delegates. The buttons call back into RedeemMountainTiers and AddCollectiblesToMountain, which
 * look up the active collection event and forward the call to it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CollectionWindowState : WindowState
{
    public CollectionMountainView mountainView;
    public CollectiblesListView collectibleListView;
    public BDAddCollectiblesToMountain addCollectiblesToMountainButton;
    public BDOpenCollectionHelp openCollectionHelpButton;
    public BDRedeemCollectibleRewards redeemCollectibleRewardsButton;
    public BPDynamicImage backgroundSprite;
    public string collectionGroupName;

    public HudItemView cherriesHud { get; set; }
    public HudItemView coinsHud { get; set; }

    public void Configure (HudItemView cherriesHud, HudItemView coinsHud, WindowController windowView, string aCollectionGroupName = null)
    {
        this.cherriesHud = cherriesHud;
        this.coinsHud = coinsHud;
        collectionGroupName = aCollectionGroupName;
        // The cast requires windowView to be a CollectionWindowView.
        SetThemeNotifier(((CollectionWindowView)windowView).themeNotifier);
    }

    // The window's collection: the one named, else the window's theme.
    CollectionData Collection()
    {
        // A null or empty group name falls back to the theme, so Configure without a name looks
        // the collection up by theme.
        string name = string.IsNullOrEmpty(collectionGroupName) ? externalThemeNotifier.theme : collectionGroupName;
        // Find returns the first active event with that name, or null if none matches.
        return Singleton<BingoPop>.Instance.userController.collections.GetActiveCollectionEvents().Find(c => c.name == name);
    }

    protected override void Start()
    {

    }

    public override void SetThemeNotifier(ThemeNotifier themeNotifier)
    {
        // The add button subscribes to its notifier in Start, so it must be assigned before that
        // Start runs.
        base.SetThemeNotifier(themeNotifier);
        addCollectiblesToMountainButton.themeNotifier = themeNotifier;
        redeemCollectibleRewardsButton.themeNotifier = themeNotifier;
    }

	public void RedeemMountainTiers()
	{
		Collection().RedeemPrizes();
	}

    void ShowReward(ContextualGameRewardData gameRewardData)
    {
	}

    public static GenericWindowView ShowDauberRewardMessage(String sprite, String name)
    {
        return null;
    }

    public void AddCollectiblesToMountain()
    {
        Collection().RedeemCollectibles();
    }

    void LogCollectionEvent(string eventName, Action<AnalyticsEventLog> lambda = null)
    {
    }
}
