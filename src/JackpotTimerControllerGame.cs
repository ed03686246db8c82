/*
 * Jackpot timer for the in-game view: it uses the current stage and shows the timer only in
 * high-stakes games.
 */
using UnityEngine;

public class JackpotTimerControllerGame : JackpotTimerController
{
    public bool hideWhenDisabled = true;

    public override StageData GetStageData()
    {
        return GameController.CurrentStage();
    }

    protected override void HandleTimerEnabledState()
    {
        // Hide when not high stakes
        if (Singleton<BingoPop>.Instance.gameController.data as GameDataHighStakes == null)
        {
            timerView.gameObject.SetActive(false);
            return;
        }

        // When hideWhenDisabled is set, or there is no jackpot event, visibility simply follows
        // jackpotAvailable; otherwise the view stays visible and SetTimerEnabled puts it in its
        // disabled look.
        if (hideWhenDisabled || timerView.jackpotEvent == null)
        {
            timerView.gameObject.SetActive(((GameDataHighStakes)Singleton<BingoPop>.Instance.gameController.data).jackpotAvailable);
            return;
        }

        // Always show in-game so we can show the Jackpot as disabled.
        timerView.gameObject.SetActive(true);

        if (((GameDataHighStakes)Singleton<BingoPop>.Instance.gameController.data).jackpotAvailable == false)
        {
            SetTimerEnabled(false);
        }
        else
        {
            SetTimerEnabled(true);
        }
    }

    public override void SetTimerEnabled(bool enabled)
    {
        // The view's Update stops refreshing the amount while isJackpotDisabled is set, so
        // disabling also blanks the amount text here instead of leaving a stale value.
        timerView.isJackpotDisabled = enabled == false;

        if (timerView.JackpotWinner != null)
        {
            timerView.JackpotWinner.gameObject.SetActive(enabled);
        }

        if (enabled == false)
        {
            timerView.JackpotAmount.SetText(string.Empty, false, false);
        }
    }
}
