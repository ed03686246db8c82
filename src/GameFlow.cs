/*
 * Runs an ordered list of flow steps with one active step at a time. The constructor always puts
 * an UpdateCheckGameFlowStep at index 0. GoToStep ends the active step and then starts the target
 * with a direction flag. Moving to the next step wraps to 0, while moving to the previous step
 * stops at 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameFlow
{
    private IGameFlowStep activeStep;
    private List<IGameFlowStep> gameFlowSteps;
    private int currentStepIndex;
    private string _windowTheme;

    public int index { get { return currentStepIndex; } }
    public string windowTheme
    {
        get
        {
            return _windowTheme;
        }
    }

    public GameFlow( string dialogTheme = "Default" )
    {
        gameFlowSteps = new List<IGameFlowStep>();
        currentStepIndex = 0;
        _windowTheme = dialogTheme;

        gameFlowSteps.Add(new UpdateCheckGameFlowStep());
    }

    public void AddStep(IGameFlowStep newStep)
    {
        gameFlowSteps.Add(newStep);
    }

    public void EndFlow()
    {
        if (activeStep != null)
        {
            activeStep.OnEnd();
        }
        // The index is reset, but no step is started.
        activeStep = null;
        currentStepIndex = 0;
    }

    public void GoToStep(int stepIndex)
    {
        // An out-of-range index is ignored, so the active step keeps running.
        if (stepIndex < 0 || stepIndex >= gameFlowSteps.Count)
        {
            return;
        }

        if (activeStep != null)
        {
            activeStep.OnEnd();
        }

        bool isForward = true; //by default, onSceneEnter is true - meaning, it's a Forward Scene Load
        // Only a lower target index counts as backward; re-entering the same index counts as
        // forward.
        if(currentStepIndex > stepIndex)
        {
            isForward = false; //Old Scene is further in history than the new Scene - this is a Backward Scene Load
        }

        currentStepIndex = stepIndex;
        activeStep = gameFlowSteps[currentStepIndex];
        gameFlowSteps[currentStepIndex].OnStart(isForward);
    }

    public void GoToNextStep()
    {
        int newStepIndex = currentStepIndex;
        newStepIndex++;
        // Going past the last step wraps to index 0, which runs the update check again.
        if (newStepIndex >= gameFlowSteps.Count)
        {
            newStepIndex = 0;
        }
        GoToStep(newStepIndex);
    }

    public void GoToPreviousStep()
    {
        int newStepIndex = currentStepIndex;
        newStepIndex--;
        // At step 0 nothing happens; newStepIndex is not used after this.
        if (newStepIndex < 0)
        {
            newStepIndex = 0; //clamp it at zero
            return;
        }

        GoToStep(newStepIndex);
    }
}
