/*
 * Shows the reward confirmation after a video ad and reports the reward to the server straight
 * away. InstantiateWindowView gives the collect button a currency name for the reward type and
 * picks the icon and message for cherries or coins. It also moves the window background onto the
 * icon, then sends the player's xp and currency counts with an event name. Only Cherries counts as
 * cherries; every other reward type is treated as coins.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class VideoAdConfirmationWindowView : WindowController
{
    const string PrefabPath = "Prefabs/LobbyView/Store/VideoAdConfirmationWindowView";

    public BPDynamicImage image;
    public BPText text;
    public BDCollectVideoAdReward confirmButton;

    public static VideoAdConfirmationWindowView InstantiateWindowView(AdsController.CurrencyReward lastRequestedVideoAdCurrency)
    {
        VideoAdConfirmationWindowView popupController = (VideoAdConfirmationWindowView)WindowController.InstantiateWindowView(PrefabPath, ViewDescriptionHelper.GetView("VideoAdConfirmation"));

        // The name defaults to "tokens" and becomes "cash" for any reward other than Cherries.
        popupController.confirmButton.lastRequestedVideoAdCurrencyName = "tokens";
        if(lastRequestedVideoAdCurrency != AdsController.CurrencyReward.Cherries)
        {
            popupController.confirmButton.lastRequestedVideoAdCurrencyName = "cash";
        }

        string text;
        string imagePath;

        if (lastRequestedVideoAdCurrency == AdsController.CurrencyReward.Cherries)
        {
            imagePath = "Sprites/Icons/iconGiantCherry";
            // The cherry view counter goes up when this window is built, before the player presses
            // collect.
            Singleton<BingoPop>.Instance.userController.store.data.videoAdViewsCherry += 1;
            int cherries = NDGameSettings.GetCherryVideoAdViewReward();
            // The singular label is used only for a reward of 1 or less, so 5 gives the plural.
            text = string.Format(LM.Text("BP#Collect your reward of {0} {1}", ""), cherries, LM.Text(cherries <= 1 ? "BP#Cherry" : "BP#Cherries", ""));
        }
        else
        {
            imagePath = "Sprites/Icons/iconGiantCash";
            text = string.Format(LM.Text("BP#Collect your reward of {0} {1}", ""), NDGameSettings.GetCoinVideoAdViewReward(), LM.Text("BP#Coins", ""));
        }

        if (popupController.view.background != null)
        {
            // Get the background's original parent transform, so we can put it back as-is
            var originalParent = popupController.view.background.transform.parent;

            // Set the window view's background image as the image's child transform (so it animates as the image does)...
            popupController.view.background.transform.SetParent(popupController.image.transform, false);
            // Zeroing the local position while the background is parented to the icon puts it at
            // the icon's origin. The SetParent call below leaves out the false argument, so Unity
            // keeps that world position.
            popupController.view.background.transform.localPosition = Vector3.zero;

            // ... and then set it back to its original parent so we can clean it up later
            popupController.view.background.transform.SetParent(originalParent);
        }

        popupController.image.SetBaseSprite(imagePath);
        popupController.text.SetText(text);

        popupController.SendRewardToServer(lastRequestedVideoAdCurrency);

        return popupController;
    }

    void SendRewardToServer(AdsController.CurrencyReward type)
    {
        string whichType = "video_ad_reward_cherry_event";
        if (type != AdsController.CurrencyReward.Cherries)
        {
            whichType = "video_ad_reward_coins_event";
        }

        // The payload holds a "user" snapshot of xp, cash, tokens and slot_tokens next to the
        // event name.
        Dictionary<string, object> rewardData = new Dictionary<string, object>()
            { {"user", new Dictionary<string, object>() { {"xp", Singleton<BingoPop>.Instance.userController.Xp},
                                                          {"cash", Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem("cash")},
                                                          {"tokens", Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem("tokens")},
                                                          {"slot_tokens", Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem("slot_tokens") } } },
              {"event", whichType } };

        VelrilixWeb.MakeRequest(Singleton<BingoPop>.Instance.userController.Endpoints.logRewards, VelrilixRequestType.PUT, rewardData);
    }
}
