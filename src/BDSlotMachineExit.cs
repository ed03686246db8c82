/*
 * Enables the slot machine's exit button only when the reels are stopped and the player either has
 * no slot tokens left or has spun more than five times. Each change in spinning state recomputes
 * allowExit and sets the button state. The first time exiting becomes possible before the
 * LeftSlots tutorial step is done, it also attaches a tutorial arrow to the button. Clicking, or
 * pressing escape while the button is enabled, marks that step complete and exits the machine.
 */
using UnityEngine;

public class BDSlotMachineExit : ButtonDelegate
{

    public SlotMachineController slotMachine;
    private bool allowExit;
    private GameObject tutorialArrow;
    
    void Start()
    {
        slotMachine.kv.AddValueObserver(SlotMachineController.KV.SpinningSlots, OnSpinningSlotsChanged, true);
    }

    void OnDestroy()
    {
        if(slotMachine != null) {
            slotMachine.kv.RemoveValueObserver(SlotMachineController.KV.SpinningSlots, OnSpinningSlotsChanged);
        }
    }

    void Update()
    {
        if (InputHelper.isEscapedPressed() && button.state == BPButton.State.Enabled)
        {
            OnClick();
        }
    }

    void OnSpinningSlotsChanged(object sender, object key, bool spinning, bool lastSpinning)
    {
        // Example: with the reels stopped, 2 tokens and timesSpun 6 allows exit, but 2 tokens and
        // timesSpun 5 does not.
        allowExit = !spinning && (Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem("slot_tokens") <= 0 || slotMachine.timesSpun > 5);

        button.state = allowExit ? BPButton.State.Enabled : BPButton.State.Disabled;

        if (allowExit && tutorialArrow == null && !Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.LeftSlots))
        {
            GameObject arrow = Singleton<BingoPop>.Instance.tutorialController.InstantiateArrow(TutorialController.TutorialStep.LeftSlots, 0, 0, 90);
            tutorialArrow = arrow;
            arrow.transform.parent = this.transform;
            arrow.transform.localPosition = new Vector3(2.636f, -0.291f, -0.3f);
        }
    }
    
	public override void OnClick()
    {
        if (allowExit)
        {
            Singleton<BingoPop>.Instance.tutorialController.UpdateTutorialStatus(TutorialController.TutorialStep.LeftSlots, true);
            slotMachine.Exit();
        }
    }
}
