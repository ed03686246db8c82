/*
 * Shows the treasure chest window, spends one completed treasure map for the stage and grants the
 * reward for the reached tier. InstantiateWindowView builds the window from its prefab and calls
 * Configure, which stores the stage data every later step reads. Start defers the landing sound
 * and appear animation by one frame. RedeemMap runs two inventory transactions in turn, fills the
 * reward sprite and texts, optionally posts cash to the leaderboard, then a two second timer hides
 * the window and fires OnWindowClosed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Treasure chest window logic. 
public class TreasureChestRedeemWindow : WindowController
{
	// Load prefabs
	private const string PrefabPath = "Prefabs/LobbyView/Pirates/TreasureChestWindow";
	/// <summary>
	/// useGameFlow only sets the public inGameFlow flag; nothing here reads it.
	/// </summary>
	public static TreasureChestRedeemWindow InstantiateWindowView (StageData data, bool useGameFlow = false) 
	{
        TreasureChestRedeemWindow window = (TreasureChestRedeemWindow)InstantiateWindowView (PrefabPath, ViewDescriptionHelper.GetView("TreasureChestView"));
        window.Configure (data);

        window.inGameFlow = useGameFlow;

		return window;
	}

	// Declare vars
	public GameObject image, pulseContainer, spinner;
	public BDTreasureChestRedeem confirmButton;
	public Animator treasureChest;
	public BPDynamicImage treasureGameObject;
	public BPText TreasureText, TreasureDescriptionText;
	public Animator ChestRewardAnim;
    public bool inGameFlow;
    private StageData stageData;
    private PostcardLogger postcardLogger;

	int completions;
    int earnedTokens;

	// on start play the landing sound then toggle the appear animation
	public override void Start () 
	{
        base.Start();

		StartCoroutine (WaitThenTrigger());
    }

    private IEnumerator WaitThenTrigger()
    {
        // Waits one frame so the sound and appear trigger come after Start has returned.
        yield return null;
        Singleton<BingoPop>.Instance.audioManager.PlaySound("Audio/Menu/MapChestSequence/pirates_chest_landing", "sound_effects");
		treasureChest.SetBool ("shouldAppear", true);
	}

	public void Configure (StageData _data)
	{
		confirmButton.SetUpButton (this);
        stageData = _data;
	}

    // this can be executed straight from the button's onClick event
    public void RedeemMap()
    {
        // Hiding the button first keeps a second click from starting another redemption.
        confirmButton.gameObject.SetActive(false);
        TriggerRedeem();
    }

    // triggers the transaction. Not much else to see here.
    private void TriggerRedeem()
	{
		Singleton<BingoPop>.Instance.audioManager.PlaySound ("Audio/Menu/MapChestSequence/pirates_chest_open", "sound_effects");
		Dictionary<string, int> transaction = new Dictionary<string, int> ();
		// Adds one of the stage's map completion item.
		transaction.Add (ItemConstants.TreasureMap.Complete (stageData.stageRef), 1);

        Singleton<BingoPop>.Instance.userController.Inventory.Transaction(transaction, "treasureMap", stageData.stageRef);

        OnMapRedeemComplete ();
    }

    // after rewards are given to the user, this animates the chest, shows rewards (if any), then hides itself
    private void OnMapRedeemComplete()
    {
        treasureChest.SetBool("shouldAppear", false);

        int cashGiven = 0;

        // The quantity read after the completion transaction selects the tier; whatever tier that
        // data reports, the reward transaction uses tier minus one.
        int nextTreasureMapTier = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.TreasureMap.Complete(stageData.stageRef));
        MapTierData currentTierData = stageData.GetMapTierData(nextTreasureMapTier);
        Dictionary<string, int> rewardTransaction = stageData.GetMapRewardTransaction(currentTierData.tier - 1);

        Singleton<BingoPop>.Instance.userController.Inventory.Transaction(rewardTransaction, "treasureMap", stageData.stageRef);
        // Always reported as success here, so the chest opens and the hide timer is scheduled.
        OnRewardTransactionSuccessful(true);

        string rewardText = string.Empty;
        string rewardDescription = string.Empty;
        string spritePath = string.Empty;

        // Each item overwrites the sprite and texts, so only the last item in the dictionary's
        // enumeration shows; map_tier keys show a daily bonus, dauber keys a label, others their
        // quantity.
        foreach (KeyValuePair<string, int> _item in rewardTransaction)
        {
            if (_item.Key.Contains("map_tier"))
            {
                spritePath = InventoryHelper.GetInventoryItemSpritePath("dailybonus");
                rewardDescription = "+1 Daily Bonus";
                rewardText = string.Empty;
            }
            else if (_item.Key.Contains("dauber"))
            {
                spritePath = InventoryHelper.GetInventoryItemSpritePath(_item.Key);
                rewardText = string.Empty;
                rewardDescription = "Dauber";
            }
            else
            {
                spritePath = InventoryHelper.GetInventoryItemSpritePath(_item.Key);

                if (_item.Key == "cash")
                {
                    cashGiven += _item.Value;
                }

                rewardText = _item.Value.ToString();
                rewardDescription = string.Empty;
            }
        }

        ResourceHelper.LoadSprite(spritePath, TreasureSpriteLoaded);
        TreasureText.SetText(rewardText);
        TreasureDescriptionText.SetText(rewardDescription);

        // Cash is posted only when positive and both leaderboard fields of the stage are
        // non-empty.
        if (cashGiven > 0 && !string.IsNullOrEmpty(stageData.leaderboardCategory) && !string.IsNullOrEmpty(stageData.leaderboard))
        {
            Singleton<BingoPop>.Instance.userController.leaderboards.PostLeaderboardUpdate(cashGiven, null, stageData.stageRef);
        }
    }

    void TreasureSpriteLoaded(bool success, Sprite sprite)
    {
        // On a failed load the image keeps whatever sprite it had.
        if (success)
        {
            treasureGameObject.SetSprite(sprite);
        }
    }

	// trigger animation for open lid, show error messages, then close the window
	private void OnRewardTransactionSuccessful(bool success)
	{
		if (success) 
		{
			treasureChest.SetBool ("shouldOpen", true);
            ChestRewardAnim.SetBool("ShowChest", true);
		} 
		else 
		{
			ShowErrorMessage ();
		}

        // Both branches schedule the window to hide two seconds later.
        BPTimerController.ScheduleTimer(2f, HideWindow);
	}

    public static GenericWindowView ShowErrorMessage()
    {
        GenericWindowView window = GenericWindowView.InstantiateGenericWindowView("BP#Sorry, something went wrong,\\nplease try again.", ViewDescriptionHelper.GetView("ErrorView"), "Sprites/Dialogs/Modals/somethingWentWrong");
        // The error window closes itself when confirmed.
        window.SetAutoCloseOnConfirm(true);
        window.Show();
        return window;
    }

    public UnityEngine.Events.UnityEvent OnWindowClosed = new UnityEngine.Events.UnityEvent();

    private void HideWindow()
	{
        // Listeners are removed right after invoking, so each subscriber is called at most once
        // per subscription.
        OnWindowClosed.Invoke();
        OnWindowClosed.RemoveAllListeners();
        Hide(0f);
    }
}
