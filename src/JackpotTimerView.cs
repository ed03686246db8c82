/*
 * Refreshes the displayed jackpot amount from the assigned event, throttled by the event's
 * updateInterval and paused while isJackpotDisabled is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class JackpotTimerView : MonoBehaviour
{
    public BPText JackpotAmount;
    public BPText JackpotWinner;
    public JackpotEventData jackpotEvent;
    public bool FullTitle;

    private float lastSetTextTime;
    public bool includeJackpotTitle = false;
    public bool isJackpotDisabled = false;
    
    public void Update()
    {
        // lastSetTextTime starts at 0, so the first refresh comes once real time passes
        // updateInterval; after that, an interval of 2 updates the text roughly every 2 seconds.
        if (jackpotEvent != null && isJackpotDisabled == false && lastSetTextTime < Time.realtimeSinceStartup - jackpotEvent.updateInterval)
        {
            lastSetTextTime = Time.realtimeSinceStartup;
            var jackpotVal = jackpotEvent.GetFormattedJackpotValue();
            if (includeJackpotTitle)
            {
                JackpotAmount.SetText("JACKPOT: " + jackpotVal, false, false);
            }
            else
            {
                JackpotAmount.SetText(jackpotVal, false, false);
            }

            if (JackpotWinner != null)
            {
                JackpotWinner.SetText("Jackpot", true, false);
            }
        }


    }
}
