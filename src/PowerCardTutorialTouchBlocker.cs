/*
 * Leads a tutorial through three power card spin buttons once the power cards view has finished
 * showing. Each frame it opens touch to the current step's button until the tutorial controller
 * marks that step complete, then advances. After the third step it shows the power card help and
 * ends touch blocking.
 */
using UnityEngine;

public class PowerCardTutorialTouchBlocker : TutorialTouchBlocker
{
    public static string tutorialTouchBlockPrefabPath = "Prefabs/Game/TutorialTouchBlockerPowerCard";

    private int currentStep = 0;
    /// <summary>
    /// Trails currentStep so AllowTouchToTransform is called once per step instead of every frame.
    /// </summary>
    private int lastStep = -1;

    public RectTransform powerupSpinButton1;
    public RectTransform powerupSpinButton2;
    public RectTransform powerupSpinButton3;

    public PowerCardsView powerCardsView;

    private void Update()
    {
        //Nothing to do if cards haven't been shown yet.
        if (!powerCardsView.showComplete)
        {
            return;
        }

        // These are separate checks, not else-ifs, so a step that completes in this frame lets the
        // next step be handled in the same Update.
        if (currentStep == 0)
        {
            HandleTutorialState(TutorialController.TutorialStep.ClickedPowerupCard1, powerupSpinButton1);
        }

        if (currentStep == 1)
        {
            HandleTutorialState(TutorialController.TutorialStep.ClickedPowerupCard2, powerupSpinButton2);
        }

        if (currentStep == 2)
        {
            HandleTutorialState(TutorialController.TutorialStep.ClickedPowerupCard3, powerupSpinButton3);
        }

        if (currentStep == 3)
        {
            // Moving past 3 makes the help and EndTouchBlocking run once; later frames match no
            // step.
            currentStep++;
            BDPowerCardsHelp.ShowPowerCardHelp();
            EndTouchBlocking();
        }
    }

    private void HandleTutorialState(TutorialController.TutorialStep tutorialStep, RectTransform spinButton)
    {
        if(Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(tutorialStep))
        {
            currentStep++;
        }
        else
        {
            if(lastStep < currentStep)
            {
                lastStep = currentStep;
                AllowTouchToTransform(spinButton);
            }
        }
    }
}
