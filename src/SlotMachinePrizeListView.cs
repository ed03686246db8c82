/*
 * List view of the current stage's slot-machine prizes, one row per prize built from the
 * SlotMachinePrizeListItem prefab.
 */
using System.Collections.Generic;

public class SlotMachinePrizeListView : ListView
{

    public float touchScrollSize;

    public override List<object> GetList()
    {
        return ListHelper.CastToObjectList(Singleton<BingoPop>.Instance.userController.slotMachines.GetSlotMachineDataForStage(GameController.CurrentStage().id).prizes);
    }

    public override string PrefabPath()
    {
        return "Prefabs/SlotMachine/SlotMachinePrizeListItem";
    }
}
