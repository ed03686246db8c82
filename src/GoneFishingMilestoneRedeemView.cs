/*
 * Alert shown for a fishing star milestone, with the star progress bar and localized reward text.
 * The factory and Start both run Configure, which refreshes the bar. Start also fills the texts
 * from the string fields through LM.Text and places the current reward level into the reward
 * string.
 */
using System;
using UnityEngine;

public class GoneFishingMilestoneRedeemView : WindowController
{
    const string PrefabPath = "Prefabs/LobbyView/Gone Fishing/FishingMilestoneAlert";
    
    public string TitleString;
    public string RewardString;
    public string RewardExtraTextString;
    public string ButtonString;
    public string PrizeValueString;

    public BPText TitleText;
    public BPText RewardText;
    public BPText RewardValueText;
    public BPText RewardExtraText;
    public BPText ButtonText;
    public GoneFishinStarProgressBar ProgressBarController;

    public static GoneFishingMilestoneRedeemView InstantiateWindowView(string stageKey, bool useGameFlow = false)
    {
        // Passes -1 as the sibling index, while the other fishing windows use the index below the
        // HUD.
        var window = (GoneFishingMilestoneRedeemView)WindowController.InstantiateWindowView(PrefabPath, ViewDescriptionHelper.GetView("GoneFishingRedeemView"), -1);
        window.Configure();
        return window;
    }

    public override void Start()
    {
        base.Start();
        Configure();

        int starCount = GoneFishinStarProgressBar.GetStarCount();
        int rewardLevel = GoneFishinStarProgressBar.GetRewardLevelForStarCount(starCount);

        TitleText.SetText(String.Format(LM.Text(TitleString, ""), new object[0]));
        // The reward string is formatted with three arguments: the tier index from
        // GetRewardLevelForStarCount, the amount 1 and the word Cherries.
        RewardText.SetText(String.Format(LM.Text(RewardString, ""), rewardLevel, 1, "Cherries"));
        RewardValueText.SetText("+1");
        RewardExtraText.SetText(String.Format(LM.Text(RewardExtraTextString, ""), new object[0]));
        ButtonText.SetText(String.Format(LM.Text(ButtonString, ""), new object[0]));
    }

    public void Configure() 
    {
        ProgressBarController.SetFishProgressBar();
    }

    /// <summary>
    /// Hides with no delay. The redeem button calls this after its daily bonus check.
    /// </summary>
    public void CloseWindow()
    {
        Hide(0);
    }

    public static GenericWindowView ShowErrorMessage()
    {
        GenericWindowView alert = GenericWindowView.InstantiateGenericWindowView("BP#Sorry, something went wrong,\\nplease try again.", ViewDescriptionHelper.GetView("ErrorView"),
                                                                                 "Sprites/Dialogs/Modals/somethingWentWrong", false, false,
                                                                                 "BP#Ok", null,
                                                                                 null, null);
        alert.SetAutoCloseOnConfirm(true);
        alert.Show();
        return alert;
    }    
}
