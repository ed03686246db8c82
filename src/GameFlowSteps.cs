/*
 * Defines the flow steps. Steps that finish at once call the flow controller's GoToNextStep from
 * OnStart: the event refresh always does, and the update check does when nothing blocks it. Scene
 * and window steps only start their transition or window and leave advancing to other code.
 */
using System;
using UnityEngine;
using System.Reflection;

public class RefreshEventsStep : IGameFlowStep
{
    public void OnStart(bool isForward = true)
    {
        Singleton<BingoPop>.Instance.lobbyController.lobbySceneController.CheckForLimitedOffers();
        // Advances immediately; as the last Standard step, it wraps that flow to step 0.
        Singleton<BingoPop>.Instance.gameFlowController.GoToNextStep();
    }
    public void OnEnd()
    {
    }
}

public class SceneTransitionGameFlowStep : IGameFlowStep
{
    private string _scene;
    private bool _animated;
    private bool _isGoBackTo;

    public SceneTransitionGameFlowStep(string scene, bool animated = true, bool isGoBackTo = false )
    {
        _scene = scene;
        _animated = animated;
        _isGoBackTo = isGoBackTo;
    }

    public void OnStart(bool isForward = true)
    {
        if(_isGoBackTo)
        {
            // isGoBackTo selects TransitionBackTo instead of TransitionTo.
            Singleton<BingoPop>.Instance.viewStackController.TransitionBackTo(_scene, _animated);
        }
        else
        {
            Singleton<BingoPop>.Instance.viewStackController.TransitionTo(_scene, _animated);
        }
    }
    public void OnEnd()
    {
    }
}

public class UpdateCheckGameFlowStep : IGameFlowStep
{
    public UpdateCheckGameFlowStep()
    {
    }
    public void OnStart(bool isForward = true)
    {
        UserController userController = Singleton<BingoPop>.Instance.userController;

        // The checks run in priority order: forced reload, then stale data while the network is
        // available, then a device-token violation. Only when none applies does the flow advance;
        // otherwise it stays on this step.
        if (userController.ForceContentUpdate)
        {
            UserController.ForceUserReload();
        }
        else if (userController.UserDataStale && Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable())
        {
            UserController.ShowContentUpdateNeeded();
        }
        else if (Singleton<BingoPop>.Instance.deviceMutexController.HasViolatedToken())
        {
            Singleton<BingoPop>.Instance.updatesController.ShowForcedLogout(LogNames.MutexViolation, UpdatesController.mutexViolationMessage);
        }
        else
        {
            Singleton<BingoPop>.Instance.gameFlowController.GoToNextStep();
        }
    }
    public void OnEnd()
    {
        // Clears the forced-update flag whenever this step is left.
        Singleton<BingoPop>.Instance.userController.ForceContentUpdate = false;
    }

}

public class WindowViewGameFlowStep : IGameFlowStep
{
    private Type _windowType;
    private string _queueKey;
    private object[] _args;

    public WindowViewGameFlowStep(Type windowType, string queueKey = null, object[] args = null)
    {
        _windowType = windowType;
        _queueKey = queueKey;
        _args = args;
    }

    public virtual void OnStart(bool isForward = true)
    {
        if (_windowType == typeof(CardSelectView) && !ABHelper.UseNewPostcards())
        {
            // This overwrites the field, so this step instance keeps Old_CardSelectView for all
            // later runs.
            _windowType = typeof(Old_CardSelectView);
        }

        // The window type must declare a public static InstantiateWindowView; it is invoked with
        // no target and with _args, where null means no arguments.
        MethodInfo instatiationMethod = _windowType.GetMethod("InstantiateWindowView");
        WindowController windowView = (WindowController)instatiationMethod.Invoke(null, _args);
        Debug.Log(windowView);
        if (windowView != null)
        {
            // With no queue key the window is shown at once; otherwise it waits in the dialog
            // queue under that key.
            if (StringExtensions.IsNullOrEmptyOrTextNull(_queueKey))
            {
                windowView.Show();
            }
            else
            {
                DialogController.ShowInQueue(windowView, _queueKey);
            }
        }
    }

    public void OnEnd()
    {
    }
}
