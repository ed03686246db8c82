/*
 * Collection window listing every fish of the current stage. The factory fills each card row in
 * order from the stage's collection items. Caught fish get their reward size range, and uncaught
 * ones become placeholders. It then updates the star meter. Closing the window reopens the card
 * select view through the GoneFishing dialog queue.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoneFishingCollectionView : WindowController
{
    public ThemeNotifier themeNotifier;

    public GoneFishinStarProgressBar StarMeter;

    public GoneFishingCardRow[] CardRows;

    public static string CollectionViewPrefab = "Prefabs/CollectionView/GoneFishin/GoneFishinCollectionView";

    public static new GoneFishingCollectionView InstantiateWindowView()
    {
        var window = (GoneFishingCollectionView)WindowController.InstantiateWindowView(CollectionViewPrefab, ViewDescriptionHelper.GetView("GoneFishingCollectionView"), Singleton<BingoPop>.Instance.lobbyController.GetSiblingIndexBelowHud());

        window.hideObservers += window.HideComplete;
        window.SetTheme(LobbyController.CurrentStage().style.theme);


        var controller = window.GetComponent<WindowController>();
        var view = (WindowView)controller.view;

        StageData stageData = LobbyController.CurrentStage();
        window.title = stageData.genericGameSummaryName + " Collection";
        // The back button gets a game flow back handler bound to this window.
        view.backButton.AddComponent<GoneFishingBackButtonGameFlow>().SetCollectionView(window);

        List<Item> fishItems = Singleton<BingoPop>.Instance.itemCatalogue.GetItemsOfCategory(stageData.collectionGroupName);
        // Maps each fish's item name to its reward data, which supplies the size range for caught
        // cards.
        Dictionary<string, RewardData> fishAndWeightRange = GetDictionaryOfAllFish(stageData.goneFishinStageData.standardRewardGroup);

        for (int i = 0; i < window.CardRows.Length; i++)
        {
            window.CardRows[i].PopulateSelf();
            for (int j = 0; j < window.CardRows[i].cardsInRow.Length; j++)
            {
                // Items are read in row order using the current row's length; with 4 cards per
                // row, row 1 card 2 reads item 6. The catalogue list must hold at least as many
                // items as there are cards.
                Item fishItem = fishItems[i * window.CardRows[i].cardsInRow.Length + j];
                if (Singleton<BingoPop>.Instance.userController.Inventory.HasItem(fishItem.Ref))
                {
                    window.CardRows[i].cardsInRow[j].SetFish(stageData, fishItem, fishItem.Ref, fishAndWeightRange[fishItem.Ref]);
                }
                else
                {
                    window.CardRows[i].cardsInRow[j].SetFish(stageData, fishItem, "", null);
                }
            }
        }

        window.StarMeter.SetFishProgressBar();

        return window;
    }

    public static Dictionary<string, RewardData> GetDictionaryOfAllFish(string fishRewardGroup)
    {
        // The stage's reward group lists sub-group names as item names, and every reward of each
        // sub-group is gathered into one list.
        RewardGroupData rewardData = Singleton<BingoPop>.Instance.userController.rewardGroups.GetRewardGroup(fishRewardGroup);
        List<RewardData> rewards = new List<RewardData>();
        foreach (var reward in rewardData.Rewards)
        {
            rewards.AddRange(Singleton<BingoPop>.Instance.userController.rewardGroups.GetRewardGroup(reward.ItemName).Rewards);
        }

        Dictionary<string, RewardData> dictionary = new Dictionary<string, RewardData>();

        foreach (var reward in rewards)
        {
            // Dictionary.Add throws on a duplicate key, so a fish name may appear in only one
            // sub-group.
            dictionary.Add(reward.ItemName, reward);
        }

        return dictionary;
    }

    public void SetTheme(string theme)
    {
        themeNotifier.theme = theme;
    }

    public override void Show(float delay = 0)
    {
        base.Show(delay);
    }

    public void HideComplete(DialogView dialog)
    {
        GoneFishingCardSelectView instantiatedCardSelectView = GoneFishingCardSelectView.InstantiateWindowView();
        DialogController.ShowInQueue(instantiatedCardSelectView, "GoneFishing");
        DialogController.SwapToNextInQueue("GoneFishing", true);
    }
}
