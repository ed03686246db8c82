/*
 * Runs the slot-machine window: a pull is accepted only when no spin is running and the player
 * holds a slot token, then a prize is picked by weight (or forced by the first two tutorial
 * spins), one token is spent and the prize is added to the game's rewards. Setting currentPrize
 * and then raising SlotMachinePulled through kv lets SlotMachineReels animate that prize. The
 * spinningSlots flag blocks new pulls until a 3.6-second timer clears it, after which the window
 * exits if tokens are gone. Hiding the window hands control back to the game logic through
 * FinishSlotMachine.
 */
using UnityEngine;

public class SlotMachineController : WindowController
{
    /// <summary>
    /// Seconds the reels spin; SlotMachineReels also waits this long before the glow and win sound,
    /// and it is part of the lockout timer in PlaySlotMachine.
    /// </summary>
    public const float SlotSpinTime = 2f;

    private bool _spinningSlots;
    /// <summary>
    /// Scheduled in Start only while the SawSlotMachine step is incomplete; TryShowTutorialArrow
    /// cancels it when the arrow appears sooner.
    /// </summary>
    private BPTimer tutorialArrowTimer;

    public SlotMachineLever slotsLever;
    public SlotMachineReels slotReels;
    public GameObject prizeAnimationObject;
    public BPText scrollingText;
    /// <summary>
    /// Carries both the SpinningSlots value changes and the SlotMachinePulled event to observers
    /// such as SlotMachineReels.
    /// </summary>
    public KVNotifier kv = new KVNotifier();

    public static string SlotMachinePrefab = "Prefabs/GameView/SlotMachineView";

    public static SlotMachineController InstantiateWindowView()
    {
        SlotMachineController controller = (SlotMachineController)WindowController.InstantiateWindowView(SlotMachinePrefab, ViewDescriptionHelper.GetView("SlotMachineControllerView"), -1, WindowView.WindowTheme.Unset);
        // Hiding the window then runs HideComplete, which returns control to the game logic.
        controller.hideObservers += controller.HideComplete;
        return controller;
    }

    public enum Event
    {
        SlotMachinePulled
    }

    public enum KV
    {
        SpinningSlots
    }

    public SlotMachineData.Prize currentPrize { get; private set; }
    public int timesSpun { get; private set; }

    private void Awake()
    {
        _spinningSlots = false;
    }

    public override void Start()
    {
        base.Start();

        if (!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.SawSlotMachine))
        {
            // The arrow shows after 1.5 seconds unless a release on the lever has shown it sooner.
            this.tutorialArrowTimer = BPTimerController.ScheduleTimer(1.5f, TryShowTutorialArrow);
        }

        SlotMachineData machineData = GameController.CurrentStage().SlotMachineInfo();
        scrollingText.SetText(machineData.tickerText, machineData.tickerTextLocalized);
    }

    public bool spinningSlots
    {
        get { return _spinningSlots; }
        // Writes go through kv.UpdateKV with a ref to the backing field, so KV.SpinningSlots
        // observers can be told of the change.
        private set { kv.UpdateKV(this, KV.SpinningSlots, ref _spinningSlots, value); }
    }

    public bool canPlaySlots
    {
        get { return !spinningSlots && Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem("slot_tokens") > 0; }
    }

    public void PlaySlotMachine()
    {
        VelrilixDebug.Log("SlotMachineController::PlaySlotMachine() enter");
        if (!canPlaySlots)
            return;
        // Counts each accepted pull, including ones that fall back to DefaultPrize.
        this.timesSpun++;
        VelrilixDebug.Log("SlotMachineController::PlaySlotMachine() canPlaySlots");

        SlotMachineData.Prize prize;
        // Setup the prize we want to call
        if (ListHelper.TrySelectRandomWeighted<SlotMachineData.Prize>(GameController.CurrentStage().SlotMachineInfo().prizes, p => p.probability, out prize))
        {
            VelrilixDebug.Log("SlotMachineController::PlaySlotMachine() spinning slots");
            // The player's first pull is rigged: the step is marked done and TutorialSpin1Prize
            // replaces the random pick.
            if (!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.RiggedSlotSpin1))
            {
                Singleton<BingoPop>.Instance.tutorialController.UpdateTutorialStatus(TutorialController.TutorialStep.RiggedSlotSpin1, true);
                prize = SlotMachineData.Prize.TutorialSpin1Prize();
            }
            else if (!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.RiggedSlotSpin2) && 
                     GameController.CurrentStage().SlotMachineInfo().PrizeWithName("Postcard Piece") != null)
            {
                // The second rigged pull happens only on a stage whose machine offers a prize
                // named "Postcard Piece", and its prize depends on the stage key.
                Singleton<BingoPop>.Instance.tutorialController.UpdateTutorialStatus(TutorialController.TutorialStep.RiggedSlotSpin2, true);
                prize = SlotMachineData.Prize.TutorialSpin2Prize(Singleton<BingoPop>.Instance.gameController.stageKey);
            }
        }
        if (prize == null)
        {
            prize = SlotMachineData.Prize.DefaultPrize();
        }
        // Must be set before the event below, because SlotMachineReels reads currentPrize.reels
        // and currentPrize.image in its handler.
        this.currentPrize = prize;
        kv.NotifyEventObservers(this, Event.SlotMachinePulled);

        this.LogSlotWin(this.currentPrize.GetNameWitLocalization(false), this.currentPrize.gameRewardData);
        Singleton<BingoPop>.Instance.userController.Inventory.Transaction("slot_tokens", -1, "play_slot_machine", GameController.CurrentStage().stageRef);
        // The reward is added to the game data at once, before any spin animation plays.
        Singleton<BingoPop>.Instance.gameController.data.AddMiscReward(this.currentPrize.gameRewardData);

        // From here canPlaySlots is false, so lever releases cannot start another spin.
        this.spinningSlots = true;

        // With PopAnimationTime 1.6 and SlotSpinTime 2, the spin ends 3.6 seconds after the pull.
        BPTimerController.ScheduleTimer(SlotMachineReels.PopAnimationTime + SlotSpinTime, () => {
            spinningSlots = false;
            // With no tokens left the tutorial step is marked seen and the window closes;
            // otherwise the arrow may be shown again.
            if (Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem("slot_tokens") <= 0)
            {
                Singleton<BingoPop>.Instance.tutorialController.UpdateTutorialStatus(TutorialController.TutorialStep.SawSlotMachine, true);
                Exit();
            }
            else
            {
                TryShowTutorialArrow();
            }
            // Puts the prize animation back under the reels after SlotMachineReels raised it to
            // the canvas.
            this.ReparentPrizeView(false);
        });
    }

    public GameObject tutorialArrow { get; set; }

    public void Exit()
    {
        // The glow moves reel sprites onto the canvas, so they are returned to their containers
        // before hiding.
        slotReels.ReparentSlotMachineReels();
        this.Hide();
    }

    public void HideComplete(DialogView dialog)
    {
        Singleton<BingoPop>.Instance.gameController.logic.FinishSlotMachine();
    }

    public void TryShowTutorialArrow()
    {
        // Creates at most one arrow, and only while SawSlotMachine is incomplete; the lever clears
        // tutorialArrow when it removes the arrow, which lets a later call create it again.
        if (this.tutorialArrow == null && !Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.SawSlotMachine))
        {
            if (this.tutorialArrowTimer != null)
            {
                this.tutorialArrowTimer.Cancel();
            }
            this.tutorialArrow = Singleton<BingoPop>.Instance.tutorialController.InstantiateArrow(TutorialController.TutorialStep.SawSlotMachine, 0, 0, 0);
            this.tutorialArrow.transform.SetParent(this.slotsLever.transform.parent, false);
            // Shrinks the arrow by a factor of 1.2 (a scale of 1.2 becomes 1.0) and places it at x
            // 0, level with the lever.
            this.tutorialArrow.GetRectTransform().localScale = this.tutorialArrow.transform.localScale / 1.2f;
            this.tutorialArrow.GetRectTransform().anchoredPosition = new Vector2(0, this.slotsLever.GetRectTransform().anchoredPosition.y);
        }
    }

    public void ReparentPrizeView(bool foreground)
    {
        // True lifts the prize animation onto the canvas root so it draws over the window; world
        // position is kept in both cases so it does not jump.
        if (foreground)
        {
            this.prizeAnimationObject.GetRectTransform().SetParent(ViewStackController.GetCanvas().transform, true);
        }
        else
        {
            this.prizeAnimationObject.GetRectTransform().SetParent(this.slotReels.transform, true);
        }
    }

    /// <summary>
    /// Sends one "slot_win" event with the prize name and a counter per bundle entry: unmerged
    /// postcards add to earned_postcard, user items to earned_ plus the item id, powerups to
    /// earned_powerup with powerup_id set, and other types to plain earned_; for example, 5 of user
    /// item "x" adds 5 to earned_x.
    /// </summary>
    private void LogSlotWin(string prizeName, ContextualGameRewardData gameRewardData)
    {
        var e = AnalyticsLogger.Create("slots", "slot_win");
        e.EventData("name", prizeName);
        foreach (var r in gameRewardData.bundle)
        {
            string key = "earned_";
            switch(Singleton<BingoPop>.Instance.itemCatalogue.GetTypeForItem(r.item)) {
                case "postcard_unmerged":
                    key += "postcard";
                    break;
                case "user":
                    key += r.item;
                    break;
                case "powerup":
                    key += "powerup";
                    e.EventData("powerup_id", r.item);
                    break;
                default:
                    break;
            }
            e.IncrementEventData(key, r.quantity);
        }
        e.Send();
    }
}
