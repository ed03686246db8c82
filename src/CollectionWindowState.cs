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
    }

    protected override void Start()
    {

    }

    public override void SetThemeNotifier(ThemeNotifier themeNotifier)
    {
    }

	public void RedeemMountainTiers()
	{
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
    }

    void LogCollectionEvent(string eventName, Action<AnalyticsEventLog> lambda = null)
    {
    }
}
