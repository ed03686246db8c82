/*
 * Each time the controller is enabled, it looks up the jackpot event for the stage returned by
 * GetStageData and gives it to the timer view, or hides the view when there is no stage.
 * Subclasses supply the stage and the visibility rules through the virtual hooks.
 */
using UnityEngine;

public class JackpotTimerController : MonoBehaviour
{
    public JackpotTimerView timerView;

    public virtual StageData GetStageData()
    {
        return null;
    }

    public void InitializeTimer()
    {
        StageData stage = GetStageData();

        if (stage == null)
        {
            timerView.gameObject.SetActive(false);
            return;
        }

        timerView.jackpotEvent = Singleton<BingoPop>.Instance.userController.jackpotEvents.GetJackpotEventDataByStageKey(GetStageData().stageRef);

        HandleTimerEnabledState();
    }

    protected virtual void HandleTimerEnabledState()
    { }

    void OnEnable()
    {
        InitializeTimer();
    }

    public virtual void SetTimerEnabled(bool enabled)
    {
    }
}
