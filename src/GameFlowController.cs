/*
 * Builds the game's named flows once in Initialize and runs at most one of them at a time, passing
 * navigation calls to the current GameFlow. Each flow starts with the update check that GameFlow
 * adds itself. For example, the Standard flow runs: update check (0), card select (1), power cards
 * (2), game scene (3), back to the lobby (4), summary (5), update check (6) and event refresh (7).
 * Its last step advances itself and wraps to 0. GoneFishing, FreeRoundHighStakes and
 * NewHiddenObject have no flow built, so StartFlow ignores them. GoToPreviousStep, GoToStep and
 * currentStepIndex use current directly and require a flow started with StartFlow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class GameFlowController : BaseController
{
    public enum GameFlowType
    {
        Standard,
        HighStakes,
        GoneFishing,
        FreeRoundHighStakes,
        NewHiddenObject,
        HighStakesTutorial,
        Unset
    }
    public delegate void GameFlowStep();

    private GameFlow current;

    private GameFlowType currentFlowType = GameFlowType.Unset;

    public int currentStepIndex { get { return current.index; } }

    public Dictionary<GameFlowType, GameFlow> gameFlows = new Dictionary<GameFlowType, GameFlow>();

    public override void Initialize()
    {
        base.Initialize();
        // The dictionary is replaced, so a repeated Initialize builds fresh flows instead of
        // adding duplicate keys, which would throw.
        gameFlows = new Dictionary<GameFlowType, GameFlow>();

        //Creating Standard Flow
        GameFlow standardFlow = new GameFlow("Default");
        standardFlow.AddStep(new WindowViewGameFlowStep(typeof(CardSelectView)));
        standardFlow.AddStep(new WindowViewGameFlowStep(typeof(PowerCardsView)));
        standardFlow.AddStep(new SceneTransitionGameFlowStep("GameScene"));
        // Returns to the lobby with the go-back transition, not a forward one.
        standardFlow.AddStep(new SceneTransitionGameFlowStep(LobbySceneController.sceneName, true, true));
        standardFlow.AddStep(new WindowViewGameFlowStep(typeof(GameSummaryViewDefault)));
        standardFlow.AddStep(new UpdateCheckGameFlowStep());
        standardFlow.AddStep(new RefreshEventsStep());
        gameFlows.Add(GameFlowType.Standard, standardFlow);

        //Creating High Stakes Flow
        GameFlow highStakesFlow = new GameFlow("HighStakes");
        highStakesFlow.AddStep(new SceneTransitionGameFlowStep(HighStakesSceneController.sceneName));
        // This window is shown through the dialog queue under "high_stakes".
        highStakesFlow.AddStep(new WindowViewGameFlowStep(typeof(HighStakesCardSelectView), "high_stakes"));
        highStakesFlow.AddStep(new WindowViewGameFlowStep(typeof(PowerCardsView)));
        highStakesFlow.AddStep(new SceneTransitionGameFlowStep("GameScene"));
        highStakesFlow.AddStep(new SceneTransitionGameFlowStep(HighStakesSceneController.sceneName, true, true));
        highStakesFlow.AddStep(new WindowViewGameFlowStep(typeof(GameSummaryViewDefault)));
        // The array { true } is passed as the arguments of the postcard view's
        // InstantiateWindowView.
        highStakesFlow.AddStep(new WindowViewGameFlowStep(typeof(HighStakesPostcardView), null, new object[] { true }));
        highStakesFlow.AddStep(new UpdateCheckGameFlowStep());
        gameFlows.Add(GameFlowType.HighStakes, highStakesFlow);

        //Creating High Stakes Tutorial Flow
        GameFlow highStakesTutorialFlow = new GameFlow("HighStakes");
        highStakesTutorialFlow.AddStep(new SceneTransitionGameFlowStep(HighStakesSceneController.sceneName));
        highStakesTutorialFlow.AddStep(new WindowViewGameFlowStep(typeof(HighStakesIntroView)));
        highStakesTutorialFlow.AddStep(new SceneTransitionGameFlowStep("GameScene"));
        // The tutorial flow returns to the high-stakes scene with a forward transition.
        highStakesTutorialFlow.AddStep(new SceneTransitionGameFlowStep(HighStakesSceneController.sceneName));
		highStakesTutorialFlow.AddStep(new WindowViewGameFlowStep(typeof(GameSummaryViewDefault)));
        gameFlows.Add(GameFlowType.HighStakesTutorial, highStakesTutorialFlow);
    }

    public string getCurrentFlow()
    {
        if(currentFlowType == GameFlowType.Unset)
        {
            // ExitFlow does not reset currentFlowType, so the name of the last started flow is
            // still returned after an exit.
            return String.Empty;
        }
		return currentFlowType.ToString();
    }

    public bool CurrentGameFlowExists()
    {
        return current != null;
    }

    public string DefaultThemeForCurrentFlow()
    {
        if (current != null)
        {
            return current.windowTheme;
        }
        return null;
    }

    public void StartFlow(GameFlowType flowID)
    {
        // An unknown or unbuilt flow type is ignored, and whatever flow was current stays current.
        if (!gameFlows.ContainsKey(flowID))
        {
            return;
        }
        currentFlowType = flowID;
        current = gameFlows[flowID];
        // Each start begins at step 0, the update check.
        current.GoToStep(0);
    }

    public void ExitFlow()
    {
        if (current == null)
        {
            return;
        }
        current.EndFlow();
        current = null;
    }

    public void GoToNextStep()
    {
        if (current == null)
        {
            return;
        }
        current.GoToNextStep();
    }
    public void GoToPreviousStep()
    {
        current.GoToPreviousStep();
    }

    public void GoToStep(int stepIndex)
    {
        current.GoToStep(stepIndex);
    }

}
