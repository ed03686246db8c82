/*
 * Stage-boost event data: the constructor sets the event type to booster, and boostsStage checks
 * for an exact key in boostedStages.
 */
using System.Collections.Generic;

public class BoosterEventData : EventInfo {
    public string boosterIcon;
    public List<string> boostedStages;
    public List<string> boostedStagesRewardGroups;
    public BoosterEventData(){
        eventType = EventTypeKey.BoosterEvent;
    }
    public bool boostsStage(string stageKey) {
        if (boostedStages.Contains(stageKey)) {
            return true;
        } else {
            return false;
        }
    }
}
