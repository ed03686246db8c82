/*
 * Runs the free-scratcher panel from the user's free scratcher data. Once a second it refreshes
 * the countdown label and the collect button, and it hides itself once the event is no longer
 * active. An inventory observer on the free scratcher item, added in Start and removed in
 * OnDestroy, updates the bonus label and resets the scratch card when the count rises from zero.
 * Claiming flies one icon per available reward from the countdown label to the bonus label. Only
 * the animation's completion callback actually claims the reward.
 */
using System;
using UnityEngine;

public class FreeScratchersView : MonoBehaviour
{
    public ScratchCard scratchCard;
    public PathAnimator pathAnimation;
    public GameObject scratchCardPrefab;

    public BPText FreeScratcherTime;
    public BPText FreeScratcherInfoText;
    public BPButton collectFreeScratchersButton;
    public BPText FreeScratcherCountText;
    private float lastUpdateTime = 0.0f;
    private bool timerRunning = true;
    private float updateInterval = 1.0f;

    void Start()
    {
        FreeScratchersData freeScratchersData = BingoPop.Instance.userController.freeScratchersData;
        if (freeScratchersData.IsActive())
        {
            ToggleScratcherAvailability(false);
            UpdateRewardDisplay();

            const int secondsPerHour = 3600;
            // The integer cast truncates, so 14400 seconds gives 4 hours and 5400 seconds gives 1.
            int hours = (int)(freeScratchersData.compoundTime / secondsPerHour);

            string freeScratcherName = freeScratchersData.rewardAmount == 1 ? "Free Scratcher" : "Free Scratchers";
            FreeScratcherInfoText.SetText(string.Format("Get {0} {1} every {2} hours", freeScratchersData.rewardAmount, freeScratcherName, hours), false, false);
        }
        else
        {
            HideFreeScratchersEvent();
        }

        BingoPop.Instance.userController.Inventory.AddQuantityObserverForItem("bingo_scratcher_free", OnFreeScratcherCountChange, true);
    }

    void OnDestroy()
    {
        if (BingoPop.Instance != null)
        {
            BingoPop.Instance.userController.Inventory.RemoveQuantityObserverForItem("bingo_scratcher_free", OnFreeScratcherCountChange);
        }
    }

    private void OnFreeScratcherCountChange(object sender, object key, int quantity, int oldQuantity)
    {
        // With maxRewardAmount 3, a quantity of 3 or more shows MAX. While the event is inactive,
        // the raw count is shown instead.
        if (BingoPop.Instance.userController.freeScratchersData.IsActive() && quantity >= BingoPop.Instance.userController.freeScratchersData.maxRewardAmount)
        {
            FreeScratcherCountText.SetText("Bonus: MAX", false, true);
        }
        else
        {
            FreeScratcherCountText.SetText("Bonus: " + quantity.ToString(), false, true);
        }

        UpdateRewardDisplay(); //need to refresh time display too.

        scratchCard.ToggleBuyOnEmptyButton();

        // Only the step from zero to some scratchers rebuilds the card, so a card built while none
        // were held gets a new seed and unlocks.
        if (oldQuantity == 0 && quantity > 0)
        {
            scratchCard.ResetCard();
        }
    }

    void Update()
    {
        FreeScratchersData freeScratchersData = BingoPop.Instance.userController.freeScratchersData;
        if (timerRunning)
        {
            // Throttles refreshes to one per updateInterval. lastUpdateTime only advances while
            // the event is active. The inactive branch hides the panel and clears timerRunning,
            // which ends these checks.
            if (lastUpdateTime < Time.time - updateInterval)
            {
                if (freeScratchersData.IsActive())
                {
                    lastUpdateTime = Time.time;
                    UpdateRewardDisplay();
                }
                else
                {
                    HideFreeScratchersEvent();
                }
            }
        }
    }

    public void ClaimFreeScratchers()
    {
        FreeScratchersData freeScratchersData = BingoPop.Instance.userController.freeScratchersData;
        // The checks run in order: inactive event, then connectivity, then unused free scratchers.
        // Unused free scratchers must be spent before more can be collected.
        if (!freeScratchersData.IsActive())
        {
            HideFreeScratchersEvent();
        }
        else if (!BingoPop.Instance.networkStatusCentre.IsOnlineAndTimeValid())
        {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!", true);
        }
        else if (BingoPop.Instance.userController.Inventory.QuantityOfItem("bingo_scratcher_free") > 0)
        {
            ShowTooManyFreeScratchersPopup();
        }
        else
        {
            PlayAnimatedScratchers(BingoPop.Instance.userController.freeScratchersData.GetNumberOfRewardsAvailable());
        }
    }

    private void AwardFreeScratchers()
    {
        // Runs from the path animation's completion callback, so the reward is claimed only after
        // the icons finish flying. The button is disabled right away to prevent a second claim
        // during the animation.
        BingoPop.Instance.userController.freeScratchersData.ClaimReward();
        ToggleScratcherAvailability(false);
    }

    private void ToggleScratcherAvailability(bool available)
    {
        if (available)
        {
            collectFreeScratchersButton.state = BPButton.State.Normal;
            collectFreeScratchersButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Green);
        }
        else
        {
            collectFreeScratchersButton.state = BPButton.State.Disabled;
            collectFreeScratchersButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Grey);
        }
    }

    private void UpdateRewardDisplay()
    {
        FreeScratchersData freeScratchersData = BingoPop.Instance.userController.freeScratchersData;
        int numberOfRewards = freeScratchersData.GetNumberOfRewards();
        // The collect button is enabled exactly when at least one reward is waiting.
        ToggleScratcherAvailability(numberOfRewards > 0);

        double secondsLeft = freeScratchersData.GetTimeLeftUntilNextReward();
        if (secondsLeft <= 0)
        {
            FreeScratcherTime.SetText(string.Empty, false, false);
        }
        else
        {
            // Shows the total after the next tick. For example, 2 waiting rewards and a
            // rewardAmount of 1 read as "+3 in" followed by the time left.
            int nextRewardAmount = freeScratchersData.GetNumberOfRewards() + freeScratchersData.rewardAmount;
            FreeScratcherTime.SetText("+" + nextRewardAmount + " in " + BingoPop.Instance.time.TimeSpanToHoursMinutesSecondsString(TimeSpan.FromSeconds(secondsLeft)), false, false);
        }

        // At the maximum, the refresh from Update stops. The inventory observer also calls this
        // method, which can switch the refresh back on.
        timerRunning = !freeScratchersData.AtMaxRewardAmount();
    }

    private void HideFreeScratchersEvent()
    {
        int bonusCount = BingoPop.Instance.userController.Inventory.QuantityOfItem("bingo_scratcher_free");
        // The bonus count label is only deactivated when the held count is zero.
        if (bonusCount == 0)
        {
            FreeScratcherCountText.gameObject.SetActive(false);
        }

        gameObject.SetActive(false);
        timerRunning = false;
    }

    private void ShowTooManyFreeScratchersPopup()
    {
        string xmlPath = "PromptView";
        string thumbnailImagePath = "Sprites/Dialogs/Modals/success";

        GenericWindowView window = GenericWindowView.InstantiateGenericWindowView("Use your remaining bonus scratchers before collecting.",
            ViewDescriptionHelper.GetView(xmlPath),
            thumbnailImagePath,
            false,
            false,
            "BP#Ok",
            null,
            null,
            null,
            "Prefabs/Dialogs/GenericWindowView",
            false);

        window.SetAutoCloseOnConfirm(true);
        window.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
        window.Show();
    }

    private void PlayAnimatedScratchers(int numberOfScratchers)
    {
        initAnimation();
        scratchCardPrefab.SetActive(true);
        pathAnimation.iconTemplate = scratchCardPrefab;
        pathAnimation.numberOfAnimations = numberOfScratchers;
        pathAnimation.StartAnimations(AwardFreeScratchers);
    }

    [ContextMenu("FillInValues")]
    public void initAnimation()
    {
        // The path starts at the countdown label, with z fixed at -9. Because relative is set, the
        // points are offsets from that start, ending at the bonus label, and the last point is
        // added twice. With a 0.1 second stagger and 1 second per icon, five icons finish about
        // 1.4 seconds after the first one starts.
        Vector3 startPoint = FreeScratcherTime.GetRectTransform().position;
        pathAnimation.startPoint = new Vector3(startPoint.x, startPoint.y, -9.0f);

        // The depth of the offset is zeroed so the icons keep the start point's z along the whole
        // path.
        Vector3 countPos = FreeScratcherCountText.GetRectTransform().position - startPoint;
        countPos.z = 0.0f;
        pathAnimation.points.Clear();
        pathAnimation.points.Add(new Vector3(0.0f, 0.0f, 0.0f));
        pathAnimation.points.Add(countPos);
        pathAnimation.points.Add(countPos);
        pathAnimation.durationBetweenStartOfAnimations = 0.1f;
        pathAnimation.durationOfEachAnimation = 1.0f;
        pathAnimation.easingType = GoEaseType.ExpoInOut;
        pathAnimation.relative = true;
    }
}
