/*
 * Shows the current stage's rules screen inside a window and hides it automatically as the game
 * state advances. InstantiateWindowView registers GameStateChanged as an observer of the game
 * state key, applies the flow's default theme when one is set, and stretches the stage's rules
 * prefab to fill the window. Hide removes that observer before the base hide runs.
 */
using UnityEngine;

public class GameRulesView : WindowController
{
    /// <summary>
    /// When true, the window also hides once the state becomes InProgress; RoundOver, Slots and
    /// Summary hide it regardless of this flag.
    /// </summary>
    public bool hideOnGameStart;

    static string WindowPrefab = "Prefabs/GameView/GameRulesView";
    static public GameRulesView InstantiateWindowView()
    {
        StageData currentStage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(Singleton<BingoPop>.Instance.gameController.stageKey);
        GameRulesView win = (GameRulesView)WindowController.InstantiateWindowView(WindowPrefab, ViewDescriptionHelper.GetView(ViewDescriptionHelper.ViewName.GameRulesView));
        GameController.KV().AddValueObserver<GameData.State>(GameData.KV.State, win.GameStateChanged );

        string defaultTheme = Singleton<BingoPop>.Instance.gameFlowController.DefaultThemeForCurrentFlow();
        if ( string.IsNullOrEmpty( defaultTheme ) == false )
        {
            win.view.windowThemeNotifier.theme = defaultTheme;
        }

        GameObject rulesScreenObject = Instantiate(currentStage.RulesScreenPrefab());

        WindowState rulesState = rulesScreenObject.GetComponent<WindowState>();
        // The rules prefab may lack a WindowState. When it has one, its transition views are shown
        // in place without in/out positioning, and its back button is hidden.
        if ( rulesState )
        {
            foreach ( TransitionView tv in rulesState.transitionableViews )
            {
                tv.initializeInOutPosition = false;
                tv.gameObject.SetActive(true);
            }

            if ( rulesState.goBackButton != null )
            {
                rulesState.goBackButton.gameObject.SetActive(false);
            }
        }

        rulesScreenObject.GetRectTransform().SetParent(win.GetRectTransform());
        rulesScreenObject.GetRectTransform().localPosition = Vector3.zero;
        rulesScreenObject.GetRectTransform().localScale    = Vector3.one;

        // Anchors spanning 0 to 1 with zero offsets make the rules screen fill the window's rect
        // exactly.
        rulesScreenObject.GetRectTransform().anchorMax     = Vector2.one;
        rulesScreenObject.GetRectTransform().anchorMin     = Vector2.zero;
        rulesScreenObject.GetRectTransform().offsetMax     = Vector2.zero;
        rulesScreenObject.GetRectTransform().offsetMin     = Vector2.zero;




        return win;
    }

    private void GameStateChanged( System.Object sender , System.Object key , GameData.State state , GameData.State oldValue )
    {
        // Unity's overloaded equality makes a destroyed object compare equal to null, so a
        // notification arriving after destruction does nothing.
        if ( this != null )
        {
            bool shouldHide = false;
            if ( hideOnGameStart && state == GameData.State.InProgress )
            {
                shouldHide = true;
            }
            else if ( state == GameData.State.RoundOver || state == GameData.State.Slots || state == GameData.State.Summary )
            {
                shouldHide = true;
            }

            if ( shouldHide )
            {
                Hide();
            }
        }
    }

    public override void Hide(float delay = 0 )
    {
        // The observer is removed only while the game controller still exists.
        if ( Singleton<BingoPop>.Instance.gameController != null )
        {
            GameController.KV().RemoveValueObserver<GameData.State>(GameData.KV.State, GameStateChanged);
        }
        
        base.Hide(delay);
    }


}
