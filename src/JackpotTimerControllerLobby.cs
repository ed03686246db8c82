/*
 * Lobby jackpot timer for a stage assigned in the inspector. It fetches the jackpot event again
 * and re-checks whether it should be shown, at most once every five seconds.
 */
using UnityEngine;

public class JackpotTimerControllerLobby : JackpotTimerController
{
    public StageData assignedStageData;
    float lastCheck = 0f;
    float maxCheckInterval = 5f;

    public override StageData GetStageData()
    {
        return assignedStageData;
    }

    protected override void HandleTimerEnabledState()
    {
        timerView.jackpotEvent = Singleton<BingoPop>.Instance.userController.jackpotEvents.GetJackpotEventDataByStageKey(GetStageData().stageRef);
        timerView.gameObject.SetActive(Singleton<BingoPop>.Instance.userController.jackpotEvents.ShouldJackpotBeAvailable(timerView.jackpotEvent));
    }


    void Update()
    {
        // realtimeSinceStartup is not affected by Time.timeScale, so the periodic check keeps
        // running even if game time is paused.
        if (Time.realtimeSinceStartup >= lastCheck + maxCheckInterval)
        {
            lastCheck = Time.realtimeSinceStartup;

            HandleTimerEnabledState();
        }
    }
}
