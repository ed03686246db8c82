/*
 * Handles force_backend_inventory: it sets the inventory version to -1, refetches the inventory
 * without a callback, acknowledges the command directly, and continues to the next command through
 * DispatchRequest's callback.
 */
using UnityEngine;

public class ForceBackendInventoryCommandProcessor : CommandProcessorBase
{
    public ForceBackendInventoryCommandProcessor()
    {
    }
    
    public override void Process()
    {
        Singleton<BingoPop>.Instance.userController.Inventory.InventoryVersion = -1;
        Singleton<BingoPop>.Instance.userController.Inventory.FetchInventory(null);
        CommandQueue.AcknowledgeCommand(Command);

        Singleton<BingoPop>.Instance.atomicRouteController.DispatchRequest(() => { CommandQueue.ProcessNextCommand(); });
    }
}
